/*
 * Ends the game when an object tagged "slice" enters this trigger. It spawns particles coloured
 * like the circle and removes the slice.
 */
using UnityEngine;

public class SliceCollider : MonoBehaviour
{
    Manager manager;
    public GameObject destroyParticlesPrefab;

    public Circle circle;
    void Start()
    {
        manager = FindObjectOfType<Manager>();
        // This requires the Circle to sit exactly three parents above this object.
        circle = transform.parent.parent.parent.GetComponent<Circle>();
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "slice")
        {
            manager.GameOver();
            Time.timeScale = 1;
            var main = Instantiate(destroyParticlesPrefab, transform.parent.position, Quaternion.Euler(0, 0, 0)).GetComponent<ParticleSystem>().main;
            main.startColor = new ParticleSystem.MinMaxGradient(circle.primaryColorOfSlice, circle.secondaryColorOfSlice);
            Destroy(transform.parent.parent.gameObject);
        }
    }
}
