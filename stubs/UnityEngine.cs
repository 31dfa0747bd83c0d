// Stand-in for the Unity engine's object model and player loop (UnityEngine). The engine is the
// host program and is not rebuilt: this file holds only what the game's scripts and the example
// call, doing what the engine documents. Engine is the host's handle: scene builders, frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Num = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object => Engine.Components<T>(false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Components<T>(false);
        /// <summary>
        /// Gives only the name in this stub; Unity's ToString adds the object's type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public bool active => activeInHierarchy;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }
        internal List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Roots.Add(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T C = new T { gameObject = this };
            Components.Add(C);
            if (C is MonoBehaviour B) Engine.Wake(B, false);
            return C;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Deactivating sends nothing here; Unity calls OnDisable on each enabled behaviour that
        /// becomes inactive.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value)
                foreach (MonoBehaviour B in transform.GetComponentsInChildren<MonoBehaviour>()) Engine.Wake(B, false);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> Found = new List<T>();
            Collect(transform, includeInactive, Found);
            return Found.ToArray();
        }

        static void Collect<T>(Transform Tr, bool All, List<T> Found)
        {
            if (!All && !Tr.gameObject.activeSelf) return;
            Found.AddRange(Tr.gameObject.Components.OfType<T>());
            foreach (Transform C in Tr.Children) Collect(C, All, Found);
        }

        /// <summary>
        /// Walks up through inactive objects too in this stub; Unity's overload without
        /// includeInactive returns components on active GameObjects only.
        /// </summary>
        public T GetComponentInParent<T>() where T : class
        {
            for (Transform Tr = transform; Tr != null; Tr = Tr.parent)
                if (Tr.GetComponent<T>() is T C) return C;
            return null;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so toggling it sends no OnEnable or OnDisable; in Unity, setting
        /// enabled on a behaviour of an active object calls those messages.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;

        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { Owner = this, Body = routine });
    }

    public sealed class HideInInspector : System.Attribute { }

    public class WaitForSeconds
    {
        internal float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public enum KeyCode { Escape, Keypad1 }

    /// <summary>The host sets these before each frame; the "down" ones last that frame only.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool MouseDown, MouseHeld;
        public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
        /// <summary>
        /// Only the left button (0) is ever down in this stub; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && MouseDown;
        public static bool GetMouseButton(int button) => button == 0 && MouseHeld;
    }

    public static class Debug
    {
        public static System.Action<string> Output = System.Console.WriteLine;
        public static void Log(object message) => Output("" + message);
        public static void LogError(object message) => Output("Error: " + message);
    }

    public static class Random
    {
        static readonly System.Random Source = new System.Random();
        public static int Range(int min, int max) => Source.Next(min, max);
    }

    /// <summary>Kept in memory, and in the file that Open names when the host saves.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();
        static readonly Dictionary<string, string> Strings = new Dictionary<string, string>();
        static string FilePath;

        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out int V) ? V : defaultValue;
        public static void SetInt(string key, int value) => Ints[key] = value;
        public static string GetString(string key, string defaultValue = "") => Strings.TryGetValue(key, out string V) ? V : defaultValue;
        public static void SetString(string key, string value) => Strings[key] = value;
        public static void DeleteAll() { Ints.Clear(); Strings.Clear(); }

        public static void Open(string path)
        {
            FilePath = path;
            DeleteAll();
            if (!System.IO.File.Exists(path)) return;
            foreach (string[] L in System.IO.File.ReadAllLines(path).Select(L => L.Split('\t')))
                if (L[0] == "i") Ints[L[1]] = int.Parse(L[2]); else Strings[L[1]] = L[2];
        }

        public static void Save()
        {
            if (FilePath != null)
                System.IO.File.WriteAllLines(FilePath, Ints.Select(P => "i\t" + P.Key + "\t" + P.Value).Concat(Strings.Select(P => "s\t" + P.Key + "\t" + P.Value)));
        }
    }

    /// <summary>The host's side of the stand-in: the loaded scene, its builders, and the frame loop.</summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour Owner; public IEnumerator Body; public int Frame; public float Time; }

        public static Dictionary<int, System.Action> Scenes = new Dictionary<int, System.Action>();
        public static System.Type[] ExecutionOrder = new System.Type[0];
        public static int LoadedScene = -1;
        internal static List<Transform> Roots = new List<Transform>();
        internal static int Pending = -1;
        static readonly List<Routine> Routines = new List<Routine>();
        static readonly Dictionary<(System.Type, string), MethodInfo> Methods = new Dictionary<(System.Type, string), MethodInfo>();
        static bool Loading;
        static int FrameCount;

        internal static T[] Components<T>(bool includeInactive) => Roots.ToArray().SelectMany(R => R.GetComponentsInChildren<T>(includeInactive)).ToArray();

        static MonoBehaviour[] Ordered(MonoBehaviour[] All) => All.OrderBy(B => { int I = System.Array.IndexOf(ExecutionOrder, B.GetType()); return I < 0 ? int.MaxValue : I; }).ToArray();

        /// <summary>Builds the scene with its objects asleep, then wakes the active ones in execution order.</summary>
        public static void LoadScene(int index)
        {
            Roots.Clear();
            Routines.Clear();
            LoadedScene = index;
            Loading = true;
            Scenes[index]();
            Loading = false;
            foreach (MonoBehaviour B in Ordered(Components<MonoBehaviour>(true))) Wake(B, true);
        }

        internal static void Wake(MonoBehaviour B, bool OnlyNew)
        {
            if (Loading || !B.gameObject.activeInHierarchy || (OnlyNew && B.Awoken)) return;
            if (!B.Awoken)
            {
                B.Awoken = true;
                Send(B, "Awake");
            }
            if (B.enabled) Send(B, "OnEnable");
        }

        public static void Frame(float deltaTime)
        {
            FrameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            MonoBehaviour[] All = Ordered(Components<MonoBehaviour>(false));
            foreach (MonoBehaviour B in All)
                if (!B.Started && B.enabled && B.gameObject.activeInHierarchy)
                {
                    B.Started = true;
                    Send(B, "Start");
                }
            // Only Start and Update are sent each frame here; Unity's player loop also runs
            // FixedUpdate and LateUpdate.
            foreach (MonoBehaviour B in All)
                if (B.Started && B.enabled && B.gameObject.activeInHierarchy) Send(B, "Update");
            foreach (Routine R in Routines.ToArray())
            {
                if (!R.Owner.gameObject.activeInHierarchy) Routines.Remove(R);
                else if (FrameCount >= R.Frame && Time.time >= R.Time) Step(R);
            }
            Input.MouseDown = false;
            Input.KeysDown.Clear();
            if (Pending >= 0)
            {
                int Index = Pending;
                Pending = -1;
                LoadScene(Index);
            }
        }

        /// <summary>Runs a coroutine to its next yield and notes when it may go on.</summary>
        internal static void Step(Routine R)
        {
            bool More;
            try { More = R.Body.MoveNext(); }
            catch (System.Exception E) { Debug.LogError(E); More = false; }
            Routines.Remove(R);
            if (!More) return;
            R.Frame = FrameCount + 1;
            R.Time = R.Body.Current is WaitForSeconds W ? Time.time + W.Seconds : 0;
            Routines.Add(R);
        }

        static void Send(MonoBehaviour B, string Message)
        {
            var Key = (B.GetType(), Message);
            if (!Methods.TryGetValue(Key, out MethodInfo M))
                Methods[Key] = M = Key.Item1.GetMethod(Message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A Start that returns IEnumerator is invoked here and its enumerator dropped, so its
            // body never runs; Unity runs such a Start as a coroutine.
            try { M?.Invoke(B, null); }
            catch (TargetInvocationException E) { Debug.LogError(E.InnerException); }
        }
    }

    public class Transform : Component
    {
        Transform Parent;
        internal List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Num.Quaternion localRotation = Num.Quaternion.Identity;

        public Transform parent
        {
            get => Parent;
            // Setting parent here keeps localPosition, localRotation and localScale, so the world
            // pose moves with the new parent; Unity's parent setter keeps the world position,
            // rotation and scale instead.
            set
            {
                (Parent?.Children ?? Engine.Roots).Remove(this);
                Parent = value;
                (value?.Children ?? Engine.Roots).Add(this);
            }
        }

        /// <summary>
        /// Matches only a direct child's exact name; Unity's Find also takes a slash-separated path
        /// to deeper descendants.
        /// </summary>
        public Transform Find(string name) => Children.Find(C => C.name == name);

        Num.Matrix4x4 World
        {
            get
            {
                Num.Matrix4x4 Local = Num.Matrix4x4.CreateScale(localScale) * Num.Matrix4x4.CreateFromQuaternion(localRotation) * Num.Matrix4x4.CreateTranslation(localPosition);
                return Parent == null ? Local : Local * Parent.World;
            }
        }

        Num.Quaternion Rotation => Parent == null ? localRotation : Num.Quaternion.Concatenate(localRotation, Parent.Rotation);

        public Vector3 position
        {
            get => World.Translation;
            set => localPosition = Parent == null ? value : Parent.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get
            {
                Num.Vector3 F = Num.Vector3.Transform(Num.Vector3.UnitZ, Rotation), R = Num.Vector3.Transform(Num.Vector3.UnitX, Rotation), U = Num.Vector3.Transform(Num.Vector3.UnitY, Rotation);
                return new Vector3(Degrees(System.MathF.Asin(-System.Math.Clamp(F.Y, -1, 1))), Degrees(System.MathF.Atan2(F.X, F.Z)), Degrees(System.MathF.Atan2(R.Y, U.Y)));
            }
            set
            {
                Num.Quaternion E = Euler(value.x, value.y, value.z);
                localRotation = Parent == null ? E : Num.Quaternion.Concatenate(E, Num.Quaternion.Inverse(Parent.Rotation));
            }
        }

        static float Degrees(float Radians) => (Radians * 180 / System.MathF.PI + 360) % 360;
        static Num.Quaternion Euler(float X, float Y, float Z) => Num.Quaternion.CreateFromYawPitchRoll(Y * System.MathF.PI / 180, X * System.MathF.PI / 180, Z * System.MathF.PI / 180);

        public Vector3 TransformPoint(Vector3 point) => Num.Vector3.Transform(point, World);
        public Vector3 TransformDirection(Vector3 direction) => Num.Vector3.Transform(direction, Rotation);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Num.Matrix4x4.Invert(World, out Num.Matrix4x4 Inverse);
            return Num.Vector3.Transform(point, Inverse);
        }

        public void Translate(float x, float y, float z) => position += TransformDirection(new Vector3(x, y, z));
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = Num.Quaternion.Concatenate(Euler(xAngle, yAngle, zAngle), localRotation);

        public void LookAt(Transform target)
        {
            Vector3 D = target.position - position;
            eulerAngles = new Vector3(Degrees(-System.MathF.Atan2(D.y, System.MathF.Sqrt(D.x * D.x + D.z * D.z))), Degrees(System.MathF.Atan2(D.x, D.z)), 0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Like the engine, the new scene replaces the old one at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.Pending = sceneBuildIndex;
    }
}
