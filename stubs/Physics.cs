// Stand-in for Unity's physics components: a collider is a sphere whose radius the host sets in
// place of the mesh; Host.Step tests the enabled ones pair by pair. Rigidbody.isKinematic is a plain field.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius;
    }

    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }
}
