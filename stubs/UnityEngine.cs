// Stand-in for the Unity engine (UnityEngine), which is not rebuilt: only the members that the
// game's scripts call, plus the host calls in Engine with which the console start and the tests
// build a scene and run frames. Physics and rendering are not simulated.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: the scene, the frames and the buttons.</summary>
    public static class Engine
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float at, int frame)> routines = new List<(MonoBehaviour, IEnumerator, float, int)>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int frame;

        /// <summary>Presses the button for the next frame only.</summary>
        public static void Press(string buttonName) => buttons.Add(buttonName);

        /// <summary>Takes a prefab and its children out of the scene, so that only its copies run.</summary>
        public static void KeepOutOfScene(GameObject prefab)
        {
            scene.Remove(prefab);
            foreach (Transform child in prefab.transform) KeepOutOfScene(child.gameObject);
        }

        /// <summary>Empties the scene and sets the time back to 0, for a new scene.</summary>
        public static void Clear()
        {
            scene.Clear();
            buttons.Clear();
            routines.Clear();
            invokes.Clear();
            frame = 0;
        }

        /// <summary>Runs frames for that many seconds, at least one.</summary>
        public static void Run(float seconds)
        {
            for (int i = System.Math.Max(1, (int)System.Math.Round(seconds / Time.deltaTime)); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started && Runs(b))) Call(behaviour, "Update");
            foreach (var r in routines.ToList().Where(r => !r.owner.Alive || r.frame < frame && Due(r.at)))
            {
                routines.Remove(r);
                if (r.owner.Alive) Resume(r.owner, r.routine);
            }
            foreach (var i in invokes.ToList().Where(i => !i.owner.Alive || Due(i.at)))
            {
                invokes.Remove(i);
                if (i.owner.Alive) Call(i.owner, i.method);
            }
            foreach (var gone in scene.Where(g => g.destroyed).ToList())
            {
                scene.Remove(gone);
                gone.transform.Attach(null);
            }
            buttons.Clear();
            frame++;
        }

        /// <summary>Runs the coroutine to its next yield and, unless it ended, keeps it until its wait is over.</summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), frame));
        }

        static bool Due(float at) => at <= Time.time + 1e-4f;

        static bool Runs(MonoBehaviour b) => b.enabled && b.Alive && b.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours() => scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Runs).ToList();

        static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, Members, System.Type.EmptyTypes)?.Invoke(behaviour, null);
        }
    }

    public class Object
    {
        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        internal virtual bool Alive => true;

        public static bool operator ==(Object a, Object b) => a is null || !a.Alive ? b is null || !b.Alive : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>The object and its children leave the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject) gameObject.MarkDestroyed();
        }

        /// <summary>
        /// Copies the whole hierarchy into the scene, and points the copied behaviours' references
        /// that led into the original at their copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<object, object>();
            var copy = original.CopyUnder(null, copies);
            foreach (var behaviour in copies.Values.OfType<MonoBehaviour>())
                for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(Engine.Members | BindingFlags.DeclaredOnly))
                        if (field.GetValue(behaviour) is object value && copies.TryGetValue(value, out var copied)) field.SetValue(behaviour, copied);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>The objects of that type on active objects of the scene, in the order they were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        internal override bool Alive => !destroyed;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>Looks at this object, then at its children in order, depth first.</summary>
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.Cast<Transform>().Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c is not null);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>Calls the method of that name, private or not, on each behaviour of the object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.GetType().GetMethod(methodName, Engine.Members)?.Invoke(behaviour, new[] { value });
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Transform child in transform) child.gameObject.MarkDestroyed();
        }

        internal GameObject CopyUnder(Transform parent, Dictionary<object, object> copies)
        {
            var copy = new GameObject(name) { tag = tag, active = active };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.Attach(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (var component in components.Where(c => c != transform))
            {
                var copied = component.CopyFor(copy);
                copy.components.Add(copied);
                copies[component] = copied;
            }
            foreach (Transform child in transform) child.gameObject.CopyUnder(copy.transform, copies);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        internal override bool Alive => gameObject.Alive;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();

        internal Component CopyFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>The parent's position plus the local position; rotation and scale are left out.</summary>
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Vector3 up => new Vector3(0, 1, 0);

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Moves under the new parent and keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            Attach(newParent);
            position = world;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public void LookAt(Transform target)
        {
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the coroutine up to its first yield now, and the rest as its waits end.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        /// <summary>Calls this behaviour's parameterless method of that name after that many seconds.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        public static void print(object message) => System.Console.WriteLine(message);
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>The box in world space; rotation and scale are left out.</summary>
        public Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class CapsuleCollider : Collider
    {
    }

    public class MeshRenderer : Behaviour
    {
    }

    public class Animator : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public enum RigidbodyConstraints
    {
        None,
        FreezeRotationY
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force)
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public struct Bounds
    {
        public Vector3 min, max;

        public Bounds(Vector3 center, Vector3 size)
        {
            min = center - size * 0.5f;
            max = center + size * 0.5f;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>Approximate, as in Unity: equal when the squared length of the difference is under 1e-10.</summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * System.Math.Clamp(t, 0f, 1f);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)System.Math.Sin(f);

        /// <summary>Rounds half to even.</summary>
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>Leaves out the upper bound.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive < maxExclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;

        /// <summary>Includes the upper bound.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1));

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * System.Math.PI, radius = System.Math.Sqrt(random.NextDouble());
                return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
            }
        }
    }

    public static class Time
    {
        public static float deltaTime => 1 / 60f;

        public static float time => Engine.frame * deltaTime;
    }

    public static class Input
    {
        /// <summary>True only in the one frame for which the host pressed the button.</summary>
        public static bool GetButtonDown(string buttonName) => Engine.buttons.Contains(buttonName);
    }
}
