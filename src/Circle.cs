/*
 * Builds one ring of slices and runs its end-of-ring effects. Start finds the Manager and
 * schedules LateStart, which places pre-fitted slices at distinct, evenly spaced angles and then
 * samples colors from the first slice, so those two steps must keep that order. CallANewSlice
 * spawns a loose slice at a random angle with a signed rotation speed and an outward offset. Every
 * slice is parented here and recorded in slicesList, whose count gates the slow-motion effect and
 * whose order sets each wedge's final angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Circle : MonoBehaviour
{
    public GameObject slicePrefab;

    public int totalSlicesOnCircle;
    public int numberOfInitialSlices;

    public float speedOfRotation;
    public float distanceOfRotation;
    /// <summary>
    /// Its sign multiplies speedOfRotation and so sets the spin direction. When
    /// randomDirectionOfMovement is set, it is replaced by -1 or 1 before each slice is made.
    /// </summary>
    public int directionOfMovement;
    public bool randomDirectionOfMovement;


    private Manager manager;

    public List<GameObject> slicesList;
    /// <summary>
    /// Angles in degrees already taken by initial slices. CreateANewSlice reads the last entry as
    /// the angle for a placed slice.
    /// </summary>
    private List<int> initialPositionOfSlices;

    public GameObject finishParticles;

    private GameObject firstSlice;
    public Texture sliceTexture;
    public Color neutralColorOfSlice;
    public Color primaryColorOfSlice;
    public Color secondaryColorOfSlice;

    void Start()
    {
        manager = FindObjectOfType<Manager>();
        initialPositionOfSlices = new List<int>();

        StartCoroutine(LateStart());
    }

    IEnumerator LateStart()
    {
        yield return new WaitForSeconds(0.3f);
        AddInitialSlices();
        GetTheColorsOfSlice();
    }

    void Update()
    {

    }

    /// <summary>
    /// Does nothing once the game has ended. A placed slice takes the angle AddInitialSlices
    /// appended just before the call, sits at the centre and is flagged thrown and fitted. A loose
    /// slice gets a random angle from 0 to 359, a signed speed, and its child pushed along local y
    /// by distanceOfRotation.
    /// </summary>
    public void CreateANewSlice(float speedOfRotation, float distanceOfRotation, int directionOfMovement, bool isAlreadyPlaced)
    {
        if (!manager.gameHasEnded)
        {
            int position = 0;


            if (isAlreadyPlaced)
            {
                position = initialPositionOfSlices[initialPositionOfSlices.Count - 1]; //choose the last position in the list
            }
            else
            {
                position = Random.Range(0, 360);
            }

            GameObject slice = Instantiate(slicePrefab, Vector3.zero, Quaternion.Euler(0, 0, position), transform);
            slice.transform.localPosition = Vector3.zero;


            slice.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = sliceTexture;

            if (isAlreadyPlaced)
            {
                slice.transform.GetChild(0).localPosition = Vector3.zero;
                slice.GetComponent<SliceMovement>().hasBeenThrown = true;
                slice.GetComponent<SliceMovement>().sliceHasFitted = true;
            }
            else
            {
                slice.GetComponent<SliceMovement>().rotationSpeed = speedOfRotation * directionOfMovement;
                slice.transform.GetChild(0).localPosition = new Vector3(0, distanceOfRotation, 0);
            }

            if (!firstSlice)
            {
                firstSlice = slice;
            }

            slicesList.Add(slice);

        }
    }

    /// <summary>
    /// Redraws until numberOfInitialSlices distinct angles exist, so that count must not exceed
    /// totalSlicesOnCircle. A slot from 1 to total is scaled by the integer step 360/total. With 8
    /// slices the step is 45 and slot 3 gives 135; with 11 slices the step is 32, so slot 11 gives
    /// 352.
    /// </summary>
    public void AddInitialSlices()
    {
        while (initialPositionOfSlices.Count < numberOfInitialSlices)
        {
            bool isSlotFree = true;
            int position = Random.Range(1, totalSlicesOnCircle + 1);

            position *= 360 / totalSlicesOnCircle;

            if (initialPositionOfSlices.Count > 0)
            {
                for (int i = 0; i < initialPositionOfSlices.Count; i++)
                {
                    if (position == initialPositionOfSlices[i])
                    {
                        isSlotFree = false;
                    }
                }
            }

            if (isSlotFree)
            {
                initialPositionOfSlices.Add(position);

                if (randomDirectionOfMovement)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        directionOfMovement = -1;
                    }
                    else
                    {
                        directionOfMovement = 1;
                    }
                }

                CreateANewSlice(speedOfRotation, distanceOfRotation, directionOfMovement, true);
            }
        }
    }

    public void CallANewSlice()
    {
        if (randomDirectionOfMovement)
        {
            if (Random.Range(0, 2) == 0)
            {
                directionOfMovement = -1;
            }
            else
            {
                directionOfMovement = 1;
            }
        }

        CreateANewSlice(speedOfRotation, distanceOfRotation, directionOfMovement, false);
    }

    public void CreateFinishParticles()
    {
        ParticleSystem.MainModule main = Instantiate(finishParticles, Vector3.zero, Quaternion.Euler(0, 0, 0)).GetComponent<ParticleSystem>().main;
        main.startColor = new ParticleSystem.MinMaxGradient(primaryColorOfSlice, secondaryColorOfSlice);
    }

    /// <summary>
    /// The cast gives null unless the texture is a readable Texture2D. Neutral and primary both
    /// take the middle pixel, so a 128 by 128 texture gives index 8192. The fixed secondary index
    /// needs more than 14000 pixels.
    /// </summary>
    private void GetTheColorsOfSlice()
    {
        if (firstSlice)
        {
            sliceTexture = firstSlice.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.mainTexture;

            var tex = sliceTexture as Texture2D;
            Color[] pix = tex.GetPixels(0, 0, tex.width, tex.height);
            neutralColorOfSlice = pix[pix.Length / 2];
            Debug.Log((pix.Length / 2).ToString());
            primaryColorOfSlice = pix[pix.Length / 2];
            secondaryColorOfSlice = pix[14000];
        }
    }

    /// <summary>
    /// Slice i gets angle i*360/total, multiplied before dividing. With 11 slices, slice 3 gets
    /// 1080/11 = 98 degrees.
    /// </summary>
    public void StraightenUpCircle()
    {
        for (int i = 0; i < slicesList.Count; i++)
        {
            slicesList[i].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = true;
            slicesList[i].transform.GetChild(0).localRotation = Quaternion.Euler(0, 0, 0);
            slicesList[i].transform.GetChild(0).GetChild(0).GetComponent<MeshCollider>().enabled = false;
            slicesList[i].transform.rotation = Quaternion.Euler(0, 0, i * 360 / totalSlicesOnCircle);
        }
    }
    public void CheckIfSlowMo()
    {
        if (slicesList.Count == totalSlicesOnCircle)
        {
            StartCoroutine(GoSlowMo());
        }
    }
    IEnumerator GoSlowMo()
    {
        manager.flashImage.SetActive(true);
        manager.flashImage.GetComponent<Animation>().Play();
        // WaitForSeconds counts scaled time, so 0.02 seconds at a time scale of 0.02 lasts about
        // one real second before normal speed returns.
        Time.timeScale = 0.02f;
        yield return new WaitForSeconds(0.02f);
        Time.timeScale = 1;
    }
}
