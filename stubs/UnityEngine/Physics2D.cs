// Stands in for the Unity engine so that the game's scripts build and run outside it: 2D physics
// without simulation. Bodies keep what code sets and forces change their velocities, but nothing
// moves by itself; queries test colliders' bounds.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// How a force is applied: over a fixed step, or at once.
    /// </summary>
    public enum ForceMode2D
    {
        Force, Impulse
    }

    /// <summary>
    /// A body's mass and motion; a kinematic body takes no force.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public bool isKinematic;
        public Vector2 velocity;
        public float angularVelocity;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (!isKinematic)
            {
                velocity += force * Share(mode);
            }
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (!isKinematic)
            {
                angularVelocity += torque * Share(mode);
            }
        }

        float Share(ForceMode2D mode)
        {
            return (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass;
        }
    }

    /// <summary>
    /// Friction and bounciness of a collider's surface.
    /// </summary>
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }

    /// <summary>
    /// A body's shape, given by its outline in the object's own space.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponent<Rigidbody2D>(); }
        }

        /// <summary>
        /// The box around the outline in world space.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                var points = Outline().DefaultIfEmpty().Select(point => transform.TransformPoint(point + offset)).ToList();
                var min = new Vector3(points.Min(point => point.x), points.Min(point => point.y), 0);
                var max = new Vector3(points.Max(point => point.x), points.Max(point => point.y), 0);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual Vector2[] Outline()
        {
            return new Vector2[0];
        }
    }

    /// <summary>
    /// A box; added to an object with a sprite, it takes the sprite's size and centre.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override void Added()
        {
            var renderer = GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.sprite != null)
            {
                size = renderer.sprite.bounds.size;
                offset = renderer.sprite.bounds.center;
            }
        }

        internal override Vector2[] Outline()
        {
            var half = size / 2;
            return new[] { half * -1, new Vector2(half.x, -half.y), half, new Vector2(-half.x, half.y) };
        }
    }

    /// <summary>
    /// A circle, its radius growing with the larger of the object's scales.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var diameter = 2 * radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                return new Bounds(transform.TransformPoint(offset), new Vector3(diameter, diameter, 0));
            }
        }
    }

    /// <summary>
    /// A polygon through a path of points.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        public void SetPath(int index, Vector2[] path)
        {
            points = path;
        }

        internal override Vector2[] Outline()
        {
            return points;
        }
    }

    /// <summary>
    /// Links its body to another body, or to a point of the world.
    /// </summary>
    public class Joint2D : Behaviour
    {
        public bool enableCollision;
        public Rigidbody2D connectedBody;
    }

    /// <summary>
    /// A joint held at an anchor in its body's space and a connected anchor in the other body's
    /// space, or in the world's when there is no other body.
    /// </summary>
    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
    }

    /// <summary>
    /// Keeps its anchors a distance apart.
    /// </summary>
    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance;
        public bool maxDistanceOnly;
    }

    /// <summary>
    /// Pulls its anchors towards a distance like a spring.
    /// </summary>
    public class SpringJoint2D : AnchoredJoint2D
    {
        public float distance;
        public float dampingRatio;
        public float frequency;
    }

    /// <summary>
    /// What a ray hit.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    /// <summary>
    /// Queries over the enabled colliders of active objects on the given layers.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>
        /// The collider under the origin; the game casts with a zero direction, which asks no more.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D { collider = OverlapCircle(origin, 0, layerMask) };
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// The colliders whose bounds come within the radius of the point.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(collider => collider.enabled && (layerMask & 1 << collider.gameObject.layer) != 0 && Gap(collider.bounds, point) <= radius)
                .ToArray();
        }

        static float Gap(Bounds bounds, Vector2 point)
        {
            var dx = Math.Max(Math.Abs(point.x - bounds.center.x) - bounds.extents.x, 0);
            var dy = Math.Max(Math.Abs(point.y - bounds.center.y) - bounds.extents.y, 0);
            return new Vector2(dx, dy).magnitude;
        }
    }
}
