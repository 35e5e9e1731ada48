/*
 * Spins each waiting slice around its pivot until a click throws it. A thrown slice's first child
 * slides to the local origin, and arriving there counts as a fit: Manager is told, particles play,
 * the trail is hidden and the circle is asked for the next slice.
 */
using UnityEngine;

public class SliceMovement : MonoBehaviour
{
    public float rotationSpeed = 3;
    public float movementSpeed = 5;
    public bool hasBeenThrown;
    public bool sliceHasFitted;

    Circle circle;
    Manager manager;

    TrailRenderer trail;

    public GameObject sliceFitParticle;

    void Start()
    {
        circle = GetComponentInParent<Circle>();
        manager = FindObjectOfType<Manager>();
        trail = GetComponentInChildren<TrailRenderer>();

        if (sliceHasFitted)
        {
            trail.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // hasBeenThrown limits each slice to one throw.
        if (Input.GetMouseButtonDown(0) && sliceHasFitted == false && manager.gameHasStarted == true && hasBeenThrown == false)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);

            hasBeenThrown = true;
            circle.CheckIfSlowMo();
        }

        if (hasBeenThrown == true && sliceHasFitted == false && manager.gameHasEnded == false)
        {
            // At movementSpeed 5 and a 0.02 s frame, the child moves 0.1 units. MoveTowards
            // returns the target exactly once it is within one step, so the equality test below is
            // reached.
            transform.GetChild(0).localPosition = Vector3.MoveTowards(transform.GetChild(0).localPosition, Vector3.zero, movementSpeed * Time.deltaTime);

            if (transform.GetChild(0).localPosition == Vector3.zero)
            {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);

                manager.AddSlice();
                Time.timeScale = 1;
                var go = Instantiate(sliceFitParticle, transform);
                go.transform.localPosition = new Vector3(0, -0.5f, 0);
                var main = go.GetComponent<ParticleSystem>().main;
                main.startColor = new ParticleSystem.MinMaxGradient(circle.primaryColorOfSlice, circle.secondaryColorOfSlice);
                trail.gameObject.SetActive(false);
                sliceHasFitted = true;

                circle.CallANewSlice();
                transform.GetChild(0).GetComponent<Animation>().Play();
            }
        }

        if (hasBeenThrown == false && manager.gameHasEnded == false)
        {
            // This is rotationSpeed degrees per second about z, which swings the offset child
            // around the pivot.
            transform.Rotate(new Vector3(0f, 0f, rotationSpeed * Time.deltaTime));

        }

        if (sliceHasFitted)
        {
            // A fitted child is pinned at the origin every frame.
            transform.GetChild(0).localPosition = Vector3.zero;
        }
    }
}
