// Stand-in for the Unity engine (4.x API): objects, components, behaviours and the transform
// hierarchy, with only the members that the game calls. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        /// <summary>
        /// Clones a GameObject (the only kind the game instantiates) with fresh components of the same types.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            // Only a GameObject passes this cast, while Unity also clones components. The clone
            // gets the source's position and new components of the same types, without the field
            // values, rotation or children that Unity copies.
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = source.transform.position;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                copy.AddComponent(c.GetType());
            }
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<GameObject> live = Engine.objects.Where(g => g.activeInHierarchy).ToList();
            return live.OfType<T>().Concat(live.SelectMany(g => g.components).OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// OnEnable and OnDisable reach every behaviour below whose activity changes.
        /// </summary>
        public void SetActive(bool value)
        {
            List<MonoBehaviour> below = Subtree(true).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            List<bool> before = below.Select(b => b.gameObject.activeInHierarchy).ToList();
            active = value;
            for (int i = 0; i < below.Count; i++)
            {
                if (below[i].gameObject.activeInHierarchy != before[i])
                {
                    Engine.Call(below[i], before[i] ? "OnDisable" : "OnEnable", null);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Engine.behaviours.Add(b);
                if (activeInHierarchy)
                {
                    Engine.Call(b, "OnEnable", null);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// The object itself first, then its active descendants, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return Subtree(false).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        internal IEnumerable<GameObject> Subtree(bool inactiveToo)
        {
            if (!inactiveToo && !activeInHierarchy)
            {
                return Enumerable.Empty<GameObject>();
            }
            return new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Subtree(inactiveToo)));
        }

        /// <summary>
        /// Reaches the method of that name, private ones too, on every behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is ignored, so RequireReceiver never reports a missing method
            // as it does in Unity.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(b, methodName, value);
            }
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                t.gameObject.SendMessage(methodName, value, options);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public string tag { get { return gameObject.tag; } }

        /// <summary>
        /// Only the getter is overridden: setting name on a component writes the base Object field,
        /// which this getter never reads, whereas Unity renames the GameObject.
        /// </summary>
        public override string name
        {
            get { return gameObject.name; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            gameObject.SendMessageUpwards(methodName, value, options);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool hadStart;

        /// <summary>
        /// Runs the named IEnumerator method up to its first yield now, then a step a frame.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)Engine.Method(this, methodName).Invoke(this, null);
            if (routine.MoveNext())
            {
                Engine.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
            }
        }
    }

    /// <summary>
    /// Position relative to the parent's position; the rotation is kept as the forward direction alone.
    /// </summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        private Vector3 localPosition;
        private Vector3 forwardDirection = Vector3.forward;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Only the parent's position is added; its rotation and localScale play no part,
            // unlike in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = world;
            }
        }

        /// <summary>
        /// A zero direction leaves the rotation as it was.
        /// </summary>
        public Vector3 forward
        {
            get { return forwardDirection; }
            set
            {
                if (value.sqrMagnitude > 0)
                {
                    forwardDirection = value.normalized;
                }
            }
        }

        /// <summary>
        /// Objects here always stand upright, so setting up changes nothing.
        /// </summary>
        public Vector3 up
        {
            set { }
        }

        public Transform Find(string name)
        {
            // Matches direct children by exact name only; Unity's Transform.Find also takes
            // slash-separated paths.
            return children.FirstOrDefault(t => t.name == name);
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            // Up stays world up even when forward tilts, and a vertical forward leaves right at
            // zero; Unity applies the full rotation instead.
            Vector3 right = Vector3.Cross(Vector3.up, forwardDirection).normalized;
            return right * direction.x + Vector3.up * direction.y + forwardDirection * direction.z;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
