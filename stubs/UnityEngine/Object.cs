// Stands in for the Unity engine so that the game's scripts build and run outside it: objects,
// components and the transform hierarchy, kept as plain data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of all that the scene holds. A destroyed object compares equal to null, as in Unity.
    /// </summary>
#pragma warning disable 660, 661
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = (object)a == null || a.destroyed;
            bool bIsNull = (object)b == null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Copies a GameObject, its components' field values and its children, as a new root object.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (original as GameObject).Copy(true) as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            var transform = (copy as GameObject).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Destroys the object at the end of the current frame; one already destroyed is ignored.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                PlayerLoop.pendingDestroys.Add(obj);
            }
        }

        /// <summary>
        /// The components of type T on the objects active in the scene.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.scene.Where(item => item.activeInHierarchy).SelectMany(item => item.GetComponents<T>()).ToArray();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }
#pragma warning restore 660, 661

    /// <summary>
    /// An object of the scene: a name, a layer, an active flag, a transform and other components.
    /// </summary>
    public class GameObject : Object
    {
        /// <summary>
        /// Every object in the scene, in the order made; the player loop and physics read it.
        /// </summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            scene.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Adds a component; a Transform, such as a UI object's RectTransform, takes the place of
        /// the transform, so it is added before the object gets a parent or children.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            component.Added();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                components.Remove(transform);
                components.Insert(0, newTransform);
                transform = newTransform;
            }
            else
            {
                components.Add(component);
            }
        }

        internal GameObject Copy(bool asRoot)
        {
            var copy = new GameObject(asRoot ? name + "(Clone)" : name) { layer = layer, activeSelf = activeSelf };
            copy.components.Clear();
            foreach (var component in components)
            {
                copy.Attach(component.Copy());
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Copy(false).transform.SetParent(copy.transform);
            }
            if (asRoot)
            {
                copy.transform.localPosition = transform.position;
                copy.transform.localRotation = transform.rotation;
                copy.transform.localScale = transform.lossyScale;
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            destroyed = true;
            scene.Remove(this);
            transform.SetParent(null);
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            components.ForEach(item => item.destroyed = true);
        }
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        internal virtual void Added()
        {
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }

        internal override void DestroyNow()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    /// <summary>
    /// A component that can be turned off.
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Base of the game's scripts; the player loop calls their Awake, Start, FixedUpdate and Update.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    /// <summary>
    /// Position, rotation about z and scale, each relative to the parent.
    /// </summary>
    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        /// <summary>
        /// Setting the parent keeps the world position, rotation and scale.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                var worldScale = lossyScale;
                SetParent(value);
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
            var unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(unrotated.x / localScale.x, unrotated.y / localScale.y, unrotated.z / localScale.z);
        }

        /// <summary>
        /// Moves the transform under a new parent, keeping its local values.
        /// </summary>
        internal void SetParent(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }

        internal override Component Copy()
        {
            var copy = (Transform)base.Copy();
            copy._parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    /// <summary>
    /// The transform of a UI object, with the size of its rectangle in pixels.
    /// </summary>
    public class RectTransform : Transform
    {
        public Rect rect;
    }

    /// <summary>
    /// Marks a script that needs another component on its object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
