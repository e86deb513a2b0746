// Stand-in for the game engine's object model (UnityEngine): scene objects, components and
// behaviours, with only the members the scripts, the example and the tests call. Nothing is
// rendered; the frame loop and scene loading are in Engine.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        internal Object Copy() { Object copy = (Object)MemberwiseClone(); copy.destroyed = false; return copy; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject clone = Engine.Clone((GameObject)(Object)original, null);
            Engine.Wake(clone);
            return (T)(Object)clone;
        }

        /// <summary>
        /// This stub destroys at once and takes only a GameObject, so passing a component throws an
        /// invalid cast. Unity also destroys single components, and it waits until the end of the
        /// frame.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy((GameObject)obj); }

        public static void Destroy(Object obj, float t) { Engine.DestroyAfter((GameObject)obj, t); }

        /// <summary>Keeps a root object alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        internal bool activeSelfValue = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.roots.Add(this);
        }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } }

        public void SetActive(bool value)
        {
            activeSelfValue = value;
            if (value) Engine.Wake(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(gameObject.GetComponents<T>());
            foreach (Transform child in transform.children)
                if (child.gameObject.activeSelf) found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;

        /// <summary>
        /// This is a single world-position field, so a child keeps its position when its parent
        /// moves, unlike in Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                if (parentValue != null) parentValue.children.Remove(this); else Engine.roots.Remove(gameObject);
                parentValue = value;
                if (value != null) value.children.Add(this); else Engine.roots.Add(gameObject);
            }
        }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// This stub looks only at direct children by exact name, while Unity's Transform.Find also
        /// takes a slash-separated path.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = Quaternion.Euler(rotation.eulerAngles.x + xAngle, rotation.eulerAngles.y + yAngle, rotation.eulerAngles.z + zAngle);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Base of the scripts. The engine calls Awake, Start, Update and OnTriggerEnter by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine at once up to its first yield; the frame loop resumes it.</summary>
        public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine); }

        public void StopAllCoroutines() { Engine.StopRoutines(this); }
    }
}
