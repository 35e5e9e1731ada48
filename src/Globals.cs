/*
 * Keeps level settings alive across scene loads. One persistent instance records the setup of a
 * level's three circles and can rebuild the same circles into another Level. Level.Start calls
 * SaveParameters after generating a random level. CreateTheCirclesWithParameters replays the
 * stored values in circle order 0, 1, 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class Globals : MonoBehaviour
{
    /// <summary>
    /// Starts with three null slots, so indices 0 to 2 exist before any texture is stored.
    /// </summary>
    public List<Texture> circlesTextureList;
    public bool isNewLevel;
    
    public Color colorOfBG;
    public Sprite spriteOfBG;

    public GameObject levelCreated;

    public GameObject slicePrefab1;
    public int totalSlices1;
    public int initialSlices1;

    public float rotationSpeed1;
    public float distance1;
    public int direction1;
    /// <summary>
    /// Private, so within this class only SaveParameters sets the random flags that
    /// CreateTheCirclesWithParameters passes on.
    /// </summary>
    private bool random1;

    public GameObject slicePrefab2;
    public int totalSlices2;
    public int initialSlices2;

    public float rotationSpeed2;
    public float distance2;
    public int direction2;
    private bool random2;

    public GameObject slicePrefab3;
    public int totalSlices3;
    public int initialSlices3;

    public float rotationSpeed3;
    public float distance3;
    public int direction3;
    private bool random3;
    
    void Start()
    {

    }

    void Update()
    {

    }

    public void Awake()
    {
        isNewLevel = true;
        circlesTextureList = new List<Texture>();
        circlesTextureList.Add(null);
        circlesTextureList.Add(null);
        circlesTextureList.Add(null);

        // The count check below makes any newer copy destroy its own GameObject. The first
        // instance, whose Awake found only itself, is the one that persists.
        DontDestroyOnLoad(this);

        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reads circles 0, 1 and 2, so circlesList needs at least three entries, each carrying a
    /// Circle component.
    /// </summary>
    public void SaveParameters(Level level)
    {
        slicePrefab1 = level.circlesList[0].GetComponent<Circle>().slicePrefab;
        totalSlices1 = level.circlesList[0].GetComponent<Circle>().totalSlicesOnCircle;
        initialSlices1 = level.circlesList[0].GetComponent<Circle>().numberOfInitialSlices;
        rotationSpeed1 = level.circlesList[0].GetComponent<Circle>().speedOfRotation;
        distance1 = level.circlesList[0].GetComponent<Circle>().distanceOfRotation;
        direction1 = level.circlesList[0].GetComponent<Circle>().directionOfMovement;
        random1 = level.circlesList[0].GetComponent<Circle>().randomDirectionOfMovement;

        slicePrefab2 = level.circlesList[1].GetComponent<Circle>().slicePrefab;
        totalSlices2 = level.circlesList[1].GetComponent<Circle>().totalSlicesOnCircle;
        initialSlices2 = level.circlesList[1].GetComponent<Circle>().numberOfInitialSlices;
        rotationSpeed2 = level.circlesList[1].GetComponent<Circle>().speedOfRotation;
        distance2 = level.circlesList[1].GetComponent<Circle>().distanceOfRotation;
        direction2 = level.circlesList[1].GetComponent<Circle>().directionOfMovement;
        random2 = level.circlesList[1].GetComponent<Circle>().randomDirectionOfMovement;

        slicePrefab3 = level.circlesList[2].GetComponent<Circle>().slicePrefab;
        totalSlices3 = level.circlesList[2].GetComponent<Circle>().totalSlicesOnCircle;
        initialSlices3 = level.circlesList[2].GetComponent<Circle>().numberOfInitialSlices;
        rotationSpeed3 = level.circlesList[2].GetComponent<Circle>().speedOfRotation;
        distance3 = level.circlesList[2].GetComponent<Circle>().distanceOfRotation;
        direction3 = level.circlesList[2].GetComponent<Circle>().directionOfMovement;
        random3 = level.circlesList[2].GetComponent<Circle>().randomDirectionOfMovement;
    }

    /// <summary>
    /// Each call appends to level.circlesList. List positions match the numbers passed here only if
    /// the list starts empty.
    /// </summary>
    public void CreateTheCirclesWithParameters(Level level)
    {
        level.CreateCircleWithParameters(0, slicePrefab1, totalSlices1, initialSlices1, rotationSpeed1, distance1, direction1, random1);
        level.CreateCircleWithParameters(1, slicePrefab2, totalSlices2, initialSlices2, rotationSpeed2, distance2, direction2, random2);
        level.CreateCircleWithParameters(2, slicePrefab3, totalSlices3, initialSlices3, rotationSpeed3, distance3, direction3, random3);
    }
}
