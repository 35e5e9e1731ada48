/*
 * Lays out a level of three circles spaced 20 units apart along x and slides the level so a chosen
 * circle's offset is cancelled. When createARandomLevel is set, Start picks difficulty ranges from
 * the Manager's level number, builds three circles with random settings and stores them in
 * Globals. It then leaves only the first circle active and calls into the Manager. MoveTheLevel
 * sets a target that Update approaches each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour
{
    private Manager manager;
    private Globals globals;

    public List<GameObject> circlesList;

    private bool moveTheLevel;
    private int positionToMoveAt;

    public bool createARandomLevel;

    /// <summary>
    /// Indexed by the prefab number drawn in CreateTheLevel. The switch there pairs indices 0 to 5
    /// with 5, 8, 10, 11, 13 and 15 slices, so this list's order must match.
    /// </summary>
    public List<GameObject> slicesPrefabsList;

    /// <summary>
    /// These defaults are overwritten by SetParameters whenever CreateTheLevel runs.
    /// </summary>
    public int minPrefab = 0;
    public int maxPrefab;
    public int minInitialSlices = 1;

    public int minRotationSpeed = 40;
    public int maxRotationSpeed = 200;
    /// <summary>
    /// Distances are negative because they become a loose slice's local y offset, placing it on the
    /// negative y side of the circle's centre.
    /// </summary>
    public float minDistance = -2.2f;
    public float maxDistance = -3.5f;
    public int maxInitialSlices;
    public int directionOfMovement;

    public GameObject circlePrefab;

    void Start()
    {
        manager = FindObjectOfType<Manager>();
        globals = FindObjectOfType<Globals>();

        if (createARandomLevel)
        {
            CreateTheLevel();
            globals.SaveParameters(this);
        }

        // Needs at least three circles, whether built above or assigned beforehand.
        circlesList[0].SetActive(true);
        circlesList[1].SetActive(false);
        circlesList[2].SetActive(false);

        manager.FindTheCircle();

        StartCoroutine(LateStart());
    }

    IEnumerator LateStart()
    {
        yield return new WaitForSeconds(0.2f);
        manager.GetTheTextureOfEachCircle();
    }

    void Update()
    {
        if (moveTheLevel)
        {
            // MoveTowards lands exactly on the target, so the equality test ends the move. At 20
            // units per second, going from x 0 to -40 takes two seconds.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(positionToMoveAt, 0, 0), 20 * Time.deltaTime);
            if (transform.position.x == positionToMoveAt)
            {
                moveTheLevel = false;
            }
        }
    }

    /// <summary>
    /// The target is -20 times the circle number, which cancels that circle's local x offset of 20
    /// times its number. For an unscaled level, circle 2 ends at world x 0.
    /// </summary>
    public void MoveTheLevel(int numberOfCircle)
    {
        positionToMoveAt = numberOfCircle * -20;
        moveTheLevel = true;
    }

    /// <summary>
    /// Appends to circlesList, so circles must be created in number order to keep each list index
    /// equal to numberOfCircle.
    /// </summary>
    public void CreateCircleWithParameters(int numberOfCircle, GameObject slicePrefab, int totalSlices, int initialSlices, float speedRotation, float distance, int direction, bool random)
    {
        GameObject circle = Instantiate(circlePrefab, transform);
        circle.transform.localPosition = new Vector3(numberOfCircle * 20, 0, 0);
        circlesList.Add(circle);

        circle.GetComponent<Circle>().slicePrefab = slicePrefab;
        circle.GetComponent<Circle>().totalSlicesOnCircle = totalSlices;
        circle.GetComponent<Circle>().numberOfInitialSlices = initialSlices;
        circle.GetComponent<Circle>().speedOfRotation = speedRotation;
        circle.GetComponent<Circle>().distanceOfRotation = distance;
        circle.GetComponent<Circle>().directionOfMovement = direction;
        circle.GetComponent<Circle>().randomDirectionOfMovement = random;
    }

    /// <summary>
    /// SetParameters must run first because every random draw below reads the ranges it sets.
    /// </summary>
    public void CreateTheLevel()
    {
        int levelNumber = manager.numberOfLevel;

        SetParameters(levelNumber);

        for (int i = 0; i < 3; i++)
        {
            GameObject circle = Instantiate(circlePrefab, transform);
            circle.transform.localPosition = new Vector3(i * 20, 0, 0);
            circlesList.Add(circle);

            int slicePrefab = Random.Range(minPrefab, maxPrefab);

            int totalSlices = 0;

            switch (slicePrefab)
            {
                case 0:
                    totalSlices = 5;
                    break;
                case 1:
                    totalSlices = 8;
                    break;
                case 2:
                    totalSlices = 10;
                    break;
                case 3:
                    totalSlices = 11;
                    break;
                case 4:
                    totalSlices = 13;
                    break;
                case 5:
                    totalSlices = 15;
                    break;
                default:
                    break;
            }

            // An integer draw, so the speed is a whole number from minRotationSpeed up to one
            // below maxRotationSpeed.
            int speedRotation = Random.Range(minRotationSpeed, maxRotationSpeed);
            float distance = Random.Range(minDistance, maxDistance);
            // Runs from 1 to totalSlices - 2. With 8 slices that is 1 to 6, which always leaves at
            // least two open slots.
            int initialSlices = Random.Range(1, totalSlices - 1);
            // Draws -1, 0 or 1. A 0 is stored as the direction but switches on
            // randomDirectionOfMovement, and Circle replaces it with -1 or 1 before each slice.
            int direction = Random.Range(-1, 2);


            circle.GetComponent<Circle>().slicePrefab = slicesPrefabsList[slicePrefab];
            circle.GetComponent<Circle>().totalSlicesOnCircle = totalSlices;
            circle.GetComponent<Circle>().numberOfInitialSlices = initialSlices;
            circle.GetComponent<Circle>().speedOfRotation = speedRotation;
            circle.GetComponent<Circle>().distanceOfRotation = distance;
            circle.GetComponent<Circle>().directionOfMovement = direction;

            if (direction == 0)
            {
                circle.GetComponent<Circle>().randomDirectionOfMovement = true;
            }
        }
    }

    /// <summary>
    /// Bands are checked top down, and the first matching upper limit wins. Level 45 fails the
    /// checks for 20, 30 and 40 and lands in the below-50 band: prefabs from index 1, speeds 90 to
    /// 180, distances -2.7 to -3.3. Each band raises the speed ceiling by 10, and prefab 0 drops
    /// out from level 20 and prefab 1 from level 100.
    /// </summary>
    private void SetParameters(int level)
    {
        if (level < 20)
        {
            minPrefab = 0;
            maxPrefab = 5;
            minRotationSpeed = 70;
            maxRotationSpeed = 150;
            minDistance = -2.5f;
            maxDistance = -3.2f;
        }
        else if (level < 30)
        {
            minPrefab = 1;
            maxPrefab = 5;
            minRotationSpeed = 70;
            maxRotationSpeed = 160;
            minDistance = -2.6f;
            maxDistance = -3.2f;
        }
        else if (level < 40)
        {
            minPrefab = 1;
            maxPrefab = 5;
            minRotationSpeed = 80;
            maxRotationSpeed = 170;
            minDistance = -2.6f;
            maxDistance = -3.3f;
        }
        else if (level < 50)
        {
            minPrefab = 1;
            maxPrefab = 5;
            minRotationSpeed = 90;
            maxRotationSpeed = 180;
            minDistance = -2.7f;
            maxDistance = -3.3f;
        }
        else if (level < 60)
        {
            minPrefab = 1;
            maxPrefab = 5;
            minRotationSpeed = 100;
            maxRotationSpeed = 190;
            minDistance = -2.8f;
            maxDistance = -3.4f;
        }
        else if (level < 70)
        {
            minPrefab = 1;
            maxPrefab = 5;
            minRotationSpeed = 110;
            maxRotationSpeed = 200;
            minDistance = -2.8f;
            maxDistance = -3.5f;
        }
        else if (level < 80)
        {
            minPrefab = 1;
            maxPrefab = 5;
            minRotationSpeed = 120;
            maxRotationSpeed = 210;
            minDistance = -2.9f;
            maxDistance = -3.5f;
        }
        else if (level < 90)
        {
            minPrefab = 1;
            maxPrefab = 5;
            minRotationSpeed = 120;
            maxRotationSpeed = 220;
            minDistance = -3f;
            maxDistance = -3.5f;
        }
        else if (level < 100)
        {
            minPrefab = 1;
            maxPrefab = 5;
            minRotationSpeed = 120;
            maxRotationSpeed = 230;
            minDistance = -3f;
            maxDistance = -3.6f;
        }
        else if (level < 120)
        {
            minPrefab = 2;
            maxPrefab = 5;
            minRotationSpeed = 120;
            maxRotationSpeed = 240;
            minDistance = -3f;
            maxDistance = -3.7f;
        }
        else if (level < 140)
        {
            minPrefab = 2;
            maxPrefab = 5;
            minRotationSpeed = 120;
            maxRotationSpeed = 250;
            minDistance = -3f;
            maxDistance = -3.7f;
        }
        else if (level < 160)
        {
            minPrefab = 2;
            maxPrefab = 5;
            minRotationSpeed = 120;
            maxRotationSpeed = 260;
            minDistance = -3f;
            maxDistance = -3.75f;
        }
        else if (level < 180)
        {
            minPrefab = 2;
            maxPrefab = 5;
            minRotationSpeed = 120;
            maxRotationSpeed = 270;
            minDistance = -3f;
            maxDistance = -3.75f;
        }
        else
        {
            minPrefab = 2;
            maxPrefab = 5;
            minRotationSpeed = 120;
            maxRotationSpeed = 280;
            minDistance = -3f;
            maxDistance = -3.75f;
        }
    }
}
