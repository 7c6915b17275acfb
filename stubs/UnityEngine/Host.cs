// Plain stand-in for the engine's frame loop (the engine is a host and is not rebuilt): the scene's
// objects, the messages called by name, coroutines, destroys and level loads, and Host, the one
// class the start and the tests drive the game through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Steps frames, holds the input and the click, and gives the GUI drawn in the last
    /// frame.</summary>
    public static class Host
    {
        /// <summary>Builds level n when Application.LoadLevel asks for it.</summary>
        public static Action<int> BuildLevel;
        public static IReadOnlyList<GUIControl> Drawn => GUI.drawn;

        /// <summary>An empty scene at time 0 with no input.</summary>
        public static void Reset()
        {
            Scene.Clear();
            Time.now = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Scene.fixedTime = 0;
            Hold();
            GUI.pending = null;
            GUI.drawn.Clear();
            Screen.lockCursor = false;
            Screen.width = 800;
            Screen.height = 600;
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }

        /// <summary>Holds these buttons and axes from the next frame on; the buttons go down in it.</summary>
        public static void Hold(params string[] buttons) => Hold(buttons, new Dictionary<string, float>());
        public static void Hold(IEnumerable<string> buttons, IDictionary<string, float> axes)
        {
            Input.held = new HashSet<string>(buttons);
            Input.pressed = new HashSet<string>(buttons);
            Input.axes = new Dictionary<string, float>(axes);
        }

        /// <summary>Clicks at the GUI point (x, y) in the next frame.</summary>
        public static void Click(float x, float y) => GUI.pending = new Vector2(x, y);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Scene.Frame();
        }
    }

    internal static class Scene
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static double fixedTime;
        static Dictionary<Object, double> destroys = new Dictionary<Object, double>();
        static Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal class Routine
        {
            internal IEnumerator body;
            internal double resumeAt;
        }

        internal static void Log(string line) => Console.WriteLine(line);

        internal static void Clear()
        {
            foreach (var o in objects.ToArray()) Gone(o);
            objects.Clear();
            destroys.Clear();
            Physics.Reset();
            Application.levelToLoad = null;
        }

        internal static void Frame()
        {
            Input.down = Input.pressed;
            Input.pressed = new HashSet<string>();
            GUI.click = GUI.pending;
            GUI.pending = null;
            // Each frame moves game time on by a fixed 0.02 seconds scaled by timeScale, unlike
            // Unity, which moves it by the real time the frame took.
            Time.now += 0.02 * Time.timeScale;
            while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEach(b => Call(b, "FixedUpdate"));
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            ForEach(b => Call(b, "Update"));
            ForEach(b =>
            {
                foreach (var r in b.routines.ToArray())
                    if (r.resumeAt <= Time.now + 1e-6 && !Resume(r)) b.routines.Remove(r);
            });
            GUI.drawn = new List<GUIControl>();
            // OnGUI is sent once per frame here, unlike Unity, which may call it several times a
            // frame, once for each GUI event.
            ForEach(b => Send(b, "OnGUI"));
            foreach (var due in destroys.Where(d => d.Value <= Time.now + 1e-6).ToList())
            {
                destroys.Remove(due.Key);
                if (due.Key) Destroy(due.Key);
            }
            if (Application.levelToLoad is int level)
            {
                Clear();
                Log("level loaded: " + level);
                Host.BuildLevel?.Invoke(level);
            }
        }

        /// <summary>Runs the routine to its next yield; false once it has ended.</summary>
        internal static bool Resume(Routine r)
        {
            if (!r.body.MoveNext()) return false;
            // Only a yielded WaitForSeconds delays the routine; any other value,
            // WaitForFixedUpdate included, resumes it in the next frame, unlike Unity.
            r.resumeAt = Time.now + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }

        static void ForEach(Action<MonoBehaviour> action)
        {
            foreach (var o in objects.ToArray())
                foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                    if (b.enabled && b.awoken && !b.destroyed && o.activeInHierarchy) action(b);
        }

        /// <summary>Start runs before a component's first FixedUpdate or Update.</summary>
        static void Call(MonoBehaviour b, string message)
        {
            if (!b.started)
            {
                b.started = true;
                Send(b, "Start");
            }
            Send(b, message);
        }

        /// <summary>Awake, then Main, for each component of the hierarchy that is active for the
        /// first time.</summary>
        internal static void Awaken(GameObject root)
        {
            var woken = new List<MonoBehaviour>();
            void Walk(GameObject o)
            {
                if (!o.activeInHierarchy) return;
                foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
                {
                    b.awoken = true;
                    woken.Add(b);
                }
                foreach (var child in o.transform.children.ToArray()) Walk(child.gameObject);
            }
            Walk(root);
            foreach (var b in woken) Send(b, "Awake");
            foreach (var b in woken) Send(b, "Main");
        }

        internal static void SendAll(GameObject o, string message, object argument)
        {
            foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                if (o.activeInHierarchy && !b.destroyed) Send(b, message, argument);
        }

        /// <summary>Calls the message by name, whatever its access.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = b.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void RequestDestroy(Object obj, double at)
        {
            if (!destroys.TryGetValue(obj, out double earlier) || at < earlier) destroys[obj] = at;
        }

        /// <summary>
        /// A destroyed component or object gets no OnDisable or OnDestroy message here, unlike
        /// Unity, which sends OnDestroy to a destroyed MonoBehaviour.
        /// </summary>
        static void Destroy(Object obj)
        {
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var o = (GameObject)obj;
            o.transform.parent?.children.Remove(o.transform);
            Log("destroyed: " + o.name);
            Gone(o);
        }

        static void Gone(GameObject o)
        {
            foreach (var child in o.transform.children.ToArray()) Gone(child.gameObject);
            o.destroyed = true;
            foreach (var c in o.components) c.destroyed = true;
            objects.Remove(o);
        }

        /// <summary>Copies a hierarchy, inactive, without its field values; map pairs each
        /// original with its copy.</summary>
        internal static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelf = parent != null && source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (var child in source.transform.children) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// A List&lt;T&gt; field or a field of a serializable class is not counted as serialized
        /// here, unlike Unity, which saves and copies both.
        /// </summary>
        static bool Serialized(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsArray && Serialized(t.GetElementType());

        /// <summary>
        /// Only public fields are copied and filled here; Unity also serializes private fields
        /// marked SerializeField.
        /// </summary>
        static IEnumerable<FieldInfo> PublicFields(Component c) =>
            c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly && Serialized(f.FieldType));

        /// <summary>Copies the public fields, arrays copied too, and points each reference into the
        /// copied hierarchy at its copy.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            object Remap(object v) => v is Object o && map.TryGetValue(o, out Object mapped) ? mapped : v;
            foreach (var f in PublicFields(from))
            {
                object value = f.GetValue(from);
                if (value is Array array)
                {
                    var copied = (Array)array.Clone();
                    for (int i = 0; i < copied.Length; i++) copied.SetValue(Remap(copied.GetValue(i)), i);
                    value = copied;
                }
                f.SetValue(to, Remap(value));
            }
        }

        /// <summary>Public arrays and strings are never null, as after the engine's loading.</summary>
        internal static void FillSerialized(Component c)
        {
            foreach (var f in PublicFields(c))
                if (f.GetValue(c) == null)
                    f.SetValue(c, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : null);
        }
    }
}
