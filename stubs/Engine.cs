// Unity stand-in (not Unity's code): the engine's object model (objects, game objects, components, transforms,
// scripts, renderers), plain enough for the game's scripts to run outside the engine. The scene and the
// lifecycle calls live in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Marks a private field that Unity serializes, so that Instantiate copies it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>There is only one scene, so nothing is unloaded.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Removes a game object from the scene at once; a second call does nothing.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject && !gameObject.destroyed)
                Host.Destroy(gameObject);
        }

        public static T Instantiate<T>(T original) where T : Object => Host.Instantiate(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Instantiate(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Host.Instantiate(original, parent, transform => { transform.position = position; transform.rotation = rotation; });
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        public string tag = "Untagged";

        /// <summary>Out of the scene until the host loads it or Instantiate clones it, like a prefab.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in components.Where(type => !typeof(Transform).IsAssignableFrom(type)))
                Attach((Component)Activator.CreateInstance(type));
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf != value)
                Host.Change(this, () => activeSelf = value);
        }

        /// <summary>The first active object in the scene with that name, or null.</summary>
        public static GameObject Find(string name) =>
            Host.Roots.SelectMany(Host.Tree).FirstOrDefault(gameObject => gameObject.name == name && gameObject.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Positions add up along the hierarchy; rotation and scale stay local.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation) => position += translation;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
                position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, offsetMin, offsetMax;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Runs to the first yield now; each `yield return null` resumes it the next frame.</summary>
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        /// <summary>The first read gives this renderer its own copy of the shared material, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }
}
