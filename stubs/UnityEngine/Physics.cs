// Stand-in for Unity's physics, renderer and camera components: data only; the host moves things and makes contacts.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing moves a body by its velocity here; positions change only when code sets them.
        /// </summary>
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;

        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += force * Time.fixedDeltaTime;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float massScale = 1;
        public float connectedMassScale = 1;
    }

    public class FixedJoint : Joint
    {
    }

    public class TrailRenderer : Component
    {
        public bool emitting = true;
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main => Object.FindObjectOfType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 screenPoint)
        {
            // The screen is fixed, centred at (540, 960) with 960 pixels per orthographicSize,
            // unlike Unity's real screen size.
            return transform.position + new Vector3((screenPoint.x - 540) / 960 * orthographicSize, (screenPoint.y - 960) / 960 * orthographicSize, screenPoint.z);
        }

        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            return new Ray { origin = ScreenToWorldPoint(screenPoint) };
        }
    }
}
