// A plain stand-in for the Unity engine, written for this project's scripts: objects, components
// and transforms. The frame itself runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        internal virtual Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// Given a Component, this clones that component alone, attached to no object. Unity
        /// instead copies the component's whole GameObject and returns the matching component of
        /// the copy.
        /// </summary>
        public static Object Instantiate(Object original) => original.Copy();

        public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        // The components of type T on the active objects of the scene.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T match)
                            found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        bool active = true;
        // A prefab registered with Resources: it never wakes or updates, it is only copied.
        internal bool isAsset;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Engine.Attach(this, transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.active || t.gameObject.isAsset)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Unlike Unity, no OnEnable or OnDisable is sent. Turning an object on only wakes
        /// behaviours that have never been awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value)
                Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)Engine.Attach(this, (Component)Activator.CreateInstance(typeof(T)));

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                    return found;
            }
            return default;
        }

        // Like the engine, only objects whose own active flag is set are searched.
        public T GetComponentInChildren<T>()
        {
            foreach (T found in Descendants<T>())
                return found;
            return default;
        }

        public T[] GetComponentsInChildren<T>() => new List<T>(Descendants<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        IEnumerable<T> Descendants<T>()
        {
            if (!active)
                yield break;
            foreach (Component c in components)
            {
                if (c is T found)
                    yield return found;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (T found in child.gameObject.Descendants<T>())
                    yield return found;
            }
        }

        /// <summary>
        /// A name containing slashes is matched here as one whole name, whereas Unity reads it as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.Find(o => !o.destroyed && o.name == name && o.activeInHierarchy);

        internal override Object Copy() => Engine.CopyHierarchy(this);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal Action update, lateUpdate;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    /// <summary>
    /// Camera.main here accepts any live, enabled camera, with none of Unity's check for the
    /// MainCamera tag.
    /// </summary>
    public class Camera : Behaviour
    {
        // The first live, enabled camera on an active object.
        public static Camera main => Engine.cameras.Find(c => c != null && c.enabled && c.gameObject.activeInHierarchy);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return Vector3.Scale(Vector3.Inverse(localScale), Quaternion.Inverse(localRotation) * (inParent - localPosition));
        }

        // Like the engine's, setting the parent keeps the world position, rotation and scale.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (ReferenceEquals(parentTransform, value))
                    return;
                Vector3 worldPosition = position, worldScale = lossyScale;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                localScale = value == null ? worldScale : Vector3.Scale(worldScale, Vector3.Inverse(value.lossyScale));
            }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only direct children are matched here, by whole name. Unity's Transform.Find also
        /// follows slash-separated paths.
        /// </summary>
        public Transform Find(string childName) => children.Find(c => c.name == childName);

        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path) => prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;

        // For the host: makes the object a prefab that Load finds under this name.
        public static void Register(string path, GameObject prefab)
        {
            Engine.MakeAsset(prefab);
            prefabs[path] = prefab;
        }
    }
}
