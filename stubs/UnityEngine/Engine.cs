// A stand-in for the Unity engine, written for this game: Unity's own part in running the scripts (the frame loop,
// clones, coroutines, 2D physics contacts, input and scene loads), driven by the host in example/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;

        // one builder per scene index, run by SceneManager.LoadScene
        public static readonly Dictionary<int, Action> Scenes = new();

        internal static readonly List<GameObject> objects = new();
        internal static readonly HashSet<KeyCode> keys = new();
        internal static readonly Dictionary<string, float> axes = new();
        internal static readonly System.Random random = new();
        internal static int frame;
        internal static int? sceneToLoad;

        class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public float until;
        }

        static readonly List<Coroutine> coroutines = new();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();

        public static IReadOnlyList<GameObject> Objects => objects;

        // keeps an object out of the scene, so that only its clones run
        public static void Prefab(GameObject gameObject) => objects.Remove(gameObject);

        // GetKeyDown(key) is true in the next frame only
        public static void Press(KeyCode key) => keys.Add(key);

        // GetAxis(name) returns the value until it is set again
        public static void Axis(string name, float value) => axes[name] = value;

        public static void Frame()
        {
            foreach (var behaviour in Active<MonoBehaviour>()) Awake(behaviour);
            foreach (var behaviour in Active<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per frame here, as both time steps are Step; Unity may
            // run it zero or several times in one frame.
            Send("FixedUpdate");
            Physics();
            Send("Update");
            foreach (var coroutine in coroutines.ToList())
            {
                var owner = coroutine.owner.gameObject;
                if (coroutine.frame < frame && Time.time >= coroutine.until - 1e-4f && owner.activeSelf && !owner.destroyed)
                    Resume(coroutine);
            }
            Send("LateUpdate");

            objects.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.owner.gameObject.destroyed);
            if (sceneToLoad is int scene)
            {
                sceneToLoad = null;
                objects.Clear();
                coroutines.Clear();
                contacts.Clear();
                Scenes[scene]();
            }
            frame++;
            keys.Clear();
        }

        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            clone.SetActive(original.activeSelf);
            clone.transform.position = position;
            foreach (var component in original.components.Where(c => c is not Transform)) clone.components.Add(component.CopyTo(clone));
            if (clone.activeSelf) foreach (var behaviour in clone.components.OfType<MonoBehaviour>()) Awake(behaviour);
            return clone;
        }

        // runs to the first yield at once
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) =>
            Resume(new Coroutine { owner = owner, routine = routine });

        static void Resume(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            if (!coroutine.routine.MoveNext()) return;
            coroutine.frame = frame;
            coroutine.until = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            coroutines.Add(coroutine);
        }

        static void Physics()
        {
            foreach (var body in Active<Rigidbody2D>())
            {
                // No gravity acts here, so velocity alone moves a body; in Unity a dynamic
                // Rigidbody2D falls under its default gravity scale of 1.
                body.position = body.moveTo ?? body.position + body.velocity * Time.fixedDeltaTime;
                body.moveTo = null;
            }

            var boxes = Active<BoxCollider2D>();
            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            // Pairs touch here whether or not either side has a Rigidbody2D; Unity sends contact
            // messages only when at least one side has one.
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (boxes[i].gameObject != boxes[j].gameObject && Overlap(boxes[i], boxes[j])
                        && !Physics2D.ignored.Contains((boxes[i].gameObject.layer, boxes[j].gameObject.layer)))
                        touching.Add((boxes[i], boxes[j]));

            foreach (var (a, b) in touching)
            {
                bool began = !contacts.Contains((a, b));
                // Solid pairs get only OnCollisionEnter2D and are never pushed apart here, while
                // Unity separates them and also sends OnCollisionStay2D and OnCollisionExit2D.
                if (a.isTrigger || b.isTrigger) Contact(a, b, began ? "OnTriggerEnter2D" : "OnTriggerStay2D");
                else if (began) Contact(a, b, "OnCollisionEnter2D");
            }
            foreach (var (a, b) in contacts.Where(pair => !touching.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
                Contact(a, b, "OnTriggerExit2D");
            contacts = touching;
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            var distance = (Vector2)a.transform.position + a.offset - ((Vector2)b.transform.position + b.offset);
            return MathF.Abs(distance.x) * 2 < a.size.x + b.size.x && MathF.Abs(distance.y) * 2 < a.size.y + b.size.y;
        }

        // the message goes to both sides, each with the other's collider
        static void Contact(BoxCollider2D a, BoxCollider2D b, string message)
        {
            bool collision = message == "OnCollisionEnter2D";
            Send(a.gameObject, message, collision ? new Collision2D { collider = b } : b);
            Send(b.gameObject, message, collision ? new Collision2D { collider = a } : a);
        }

        static void Send(GameObject gameObject, string message, object argument)
        {
            if (gameObject.activeSelf && objects.Contains(gameObject))
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, argument);
        }

        static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        // to every started behaviour of an active object
        static void Send(string message)
        {
            foreach (var behaviour in Active<MonoBehaviour>().Where(b => b.started)) Send(behaviour, message);
        }

        // found by name, public or private, as Unity does
        static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        static List<T> Active<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();
    }
}
