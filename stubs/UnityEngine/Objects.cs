// A stand-in for the Unity engine, written for this game: the objects and components that the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// The rotation argument is ignored here; Unity gives the clone that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position);

        // the object leaves the scene at the end of the frame
        public static void Destroy(GameObject obj) => obj.destroyed = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        /// <summary>
        /// Only the flag changes here. Unity runs Awake at once on first activation and calls
        /// OnEnable or OnDisable, while this stub leaves Awake to the next Engine.Frame.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // the stand-in has no hierarchy: an object is its only child
        public T GetComponentInChildren<T>() => gameObject.GetComponent<T>();

        // a copy with the same field values on another object
        internal virtual Component CopyTo(GameObject other)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = other;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        internal override Component CopyTo(GameObject other)
        {
            var copy = (MonoBehaviour)base.CopyTo(other);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public void Translate(Vector3 translation) => position += translation;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal Vector2? moveTo;
        public Vector2 position { get => transform.position; set => transform.position = value; }

        // lands in the next physics step
        public void MovePosition(Vector2 position) => moveTo = position;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset, size;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new();

        internal override Component CopyTo(GameObject other)
        {
            var copy = (Renderer)base.CopyTo(other);
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class Animator : Component
    {
        // the state last played and the trigger last set
        public string state { get; private set; }
        public string trigger { get; private set; }

        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// Only records the name and never changes state here; in Unity a trigger drives the
        /// transitions of the animator's controller.
        /// </summary>
        public void SetTrigger(string name) => trigger = name;

        // the same number for the same name on every run (FNV-1a)
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }
    }

    // a rectangular grid of cellSize whose cell (0, 0) starts at the object's position
    public class GridLayout : Component
    {
        public Vector3 cellSize;

        public Vector3Int WorldToCell(Vector3 position) => new(
            Mathf.FloorToInt((position.x - transform.position.x) / cellSize.x),
            Mathf.FloorToInt((position.y - transform.position.y) / cellSize.y), 0);

        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x * cellSize.x, cell.y * cellSize.y, 0);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // the scene is loaded at the end of the frame
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
