// Stand-in for the Unity engine's physics (namespace UnityEngine): bodies neither fall nor collide
// by themselves; the host reports contacts through Engine.Contact, and raycasts test each enabled
// collider as an axis-aligned box of its size around its transform.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        // Nearest box first; a box that holds the ray's origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            // The default layerMask of -1 includes the Ignore Raycast layer, which Unity's default
            // mask leaves out.
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (GameObject go in Engine.objects)
            {
                Collider c = go.GetComponent<Collider>();
                if (c == null || !c.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                Vector3 half = Vector3.Scale(c.size, go.transform.lossyScale) * 0.5f, center = go.transform.position;
                float near = 0, far = best;
                bool inside = true;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis];
                    float lo = center[axis] - Math.Abs(half[axis]), hi = center[axis] + Math.Abs(half[axis]);
                    inside &= o >= lo && o <= hi;
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (o < lo || o > hi) far = -1;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (inside || near > far) continue;
                best = near;
                found = true;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, collider = c };
            }
            return found;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class LayerMask
    {
        internal static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        internal Collision(Collider collider) { this.collider = collider; }

        public Collider collider { get; }

        public GameObject gameObject { get { return collider.gameObject; } }

        public Transform transform { get { return collider.transform; } }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotation = 112
    }

    // Mass 1; velocity is kept but nothing integrates it.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        /// <summary>
        /// Moves the transform at once; Unity's MovePosition takes effect in the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }

        /// <summary>
        /// Changes velocity at once; Unity applies the force during the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
    }
}
