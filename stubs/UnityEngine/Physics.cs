// Stand-in for the Unity engine (4.x API): a plain physics with only the members that the game
// calls. Floors are boxes to stand on, fighters and props are upright circles in the XZ plane,
// rigidbodies keep a velocity. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        CollidedBelow = 4
    }

    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject;
        public Vector3 moveDirection;
    }

    public struct RaycastHit
    {
        public Rigidbody rigidbody;
    }

    public class CapsuleCollider : Component
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// A box centred on its object's position.
    /// </summary>
    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
        }
    }

    public class CharacterController : Component
    {
        public float radius = 0.5f;

        /// <summary>
        /// Stops where it would run into another controller or capsule and tells the mover's
        /// behaviours by OnControllerColliderHit; lands on the top of a box below it.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 from = transform.position;
            Vector3 to = from + motion;
            List<GameObject> hits = new List<GameObject>();
            foreach (GameObject other in Engine.objects.Where(g => g != gameObject && g.activeInHierarchy))
            {
                CharacterController controller = other.GetComponent<CharacterController>();
                CapsuleCollider capsule = other.GetComponent<CapsuleCollider>();
                if (controller == null && capsule == null)
                {
                    continue;
                }
                float reach = radius + (controller != null ? controller.radius : capsule.radius);
                float before = Flat(other.transform.position - from).sqrMagnitude;
                float after = Flat(other.transform.position - to).sqrMagnitude;
                if (after < reach * reach && after < before)
                {
                    to.x = from.x;
                    to.z = from.z;
                    hits.Add(other);
                }
            }

            CollisionFlags flags = CollisionFlags.None;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 centre = box.transform.position;
                Vector3 half = box.size / 2;
                if (Math.Abs(to.x - centre.x) <= half.x && Math.Abs(to.z - centre.z) <= half.z
                    && to.y < centre.y + half.y && from.y >= centre.y - half.y)
                {
                    to.y = centre.y + half.y;
                    flags |= CollisionFlags.CollidedBelow;
                }
            }
            transform.position = to;

            foreach (GameObject other in hits)
            {
                ControllerColliderHit hit = new ControllerColliderHit { gameObject = other, moveDirection = motion.normalized };
                gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            }
            return flags;
        }

        private static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0, v.z);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The rigidbodies within radius of the segment from origin along direction.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance)
        {
            Vector3 end = origin + direction.normalized * distance;
            return Object.FindObjectsOfType<Rigidbody>()
                .Where(body => DistanceToSegment(body.transform.position, origin, end) <= radius)
                .Select(body => new RaycastHit { rigidbody = body })
                .ToArray();
        }

        private static float DistanceToSegment(Vector3 point, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float t = ab.sqrMagnitude > 0 ? Mathf.Clamp(Vector3.Dot(point - a, ab) / ab.sqrMagnitude, 0, 1) : 0;
            return (point - (a + ab * t)).magnitude;
        }
    }
}
