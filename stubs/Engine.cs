// Stand-in for the Unity engine's player loop and scene manager (host side, used by player/
// and the tests): scenes registered as builders, the lifecycle (Awake, Start, Update), frames,
// injected input, button clicks, the serializer's field setter and a text dump of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityHost
{
    public static class Engine
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly List<GameObject> _scene = new List<GameObject>();
        private static readonly List<GameObject> _kept = new List<GameObject>();
        private static bool _building, _pendingTap;
        private static KeyCode _pendingKey;
        private static string _pendingScene;

        public static string Scene { get; private set; }
        public static bool QuitRequested { get; internal set; }

        // ---- host calls -----------------------------------------------------------------

        public static void Register(string sceneName, Action build) => _builders[sceneName] = build;

        /// <summary>Drops every object, kept ones too, and builds the scene; false for an unknown one.</summary>
        public static bool Start(string sceneName)
        {
            if (!_builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' is not registered");
                return false;
            }
            foreach (GameObject go in _scene.Concat(_kept).ToArray()) Destroy(go);
            _kept.Clear();
            QuitRequested = false;
            _pendingScene = null;
            Load(sceneName);
            return true;
        }

        /// <summary>Runs one frame; true when it ended by loading a scene.</summary>
        public static bool Frame()
        {
            Time.frameCount++;
            Input._tap = _pendingTap;
            Input._key = _pendingKey;
            _pendingTap = false;
            _pendingKey = KeyCode.None;
            foreach (Behaviour b in Behaviours())
                if (Alive(b) && !b._started)
                {
                    b._started = true;
                    Call(b, "Start");
                }
            foreach (Behaviour b in Behaviours())
                if (Alive(b) && b._started) Call(b, "Update");
            Input._tap = false;
            Input._key = KeyCode.None;
            if (_pendingScene == null) return false;
            string next = _pendingScene;
            _pendingScene = null;
            Load(next);
            return true;
        }

        public static void Run(float seconds)
        {
            // Runs a fixed 30 frames per simulated second, rounded, e.g. 0.5 seconds runs 15
            // frames; a Unity player's frame count per second varies.
            for (int i = 0; i < Math.Round(seconds * 30) && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until two frames in a row load no scene.</summary>
        public static void Settle()
        {
            for (int i = 0, quiet = 0; i < 60 && quiet < 2 && !QuitRequested; i++)
                quiet = Frame() ? 0 : quiet + 1;
        }

        public static void Tap() => _pendingTap = true;
        public static void Key(KeyCode key) => _pendingKey = key;

        /// <summary>A UI button's OnClick: the public method on the first active behaviour that has it.</summary>
        public static bool Click(string method, string arg = null)
        {
            // Unlike a Unity Button, whose onClick calls the listeners wired to it, this picks the
            // receiver by method name alone. The first live behaviour in hierarchy order with a
            // public method of that name and at most one parameter takes the click.
            foreach (Behaviour b in Behaviours().Where(Alive))
            {
                MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
                if (m == null || m.GetParameters().Length > 1) continue;
                Invoke(b, m, arg);
                return true;
            }
            Debug.LogError($"click {method}: no active receiver");
            return false;
        }

        /// <summary>The serializer's part: sets a field, private ones included, by name.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, AnyInstance | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(target, value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Takes a built object out of the scene to serve as a prefab.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            _scene.Remove(go);
            return go;
        }

        public static string Dump()
        {
            var sb = new StringBuilder($"== Scene: {Scene}\n");
            foreach (GameObject root in _scene.Concat(_kept)) DumpTree(sb, root, 0);
            return sb.ToString();
        }

        private static void DumpTree(StringBuilder sb, GameObject go, int depth)
        {
            if (!go._active) return;
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            foreach (Component c in go._components)
            {
                if (c is Text text) sb.Append($" \"{text.text.Replace("\n", "\\n")}\"");
                if (c is TextMeshProUGUI tmp) sb.Append($" \"{tmp.text}\"");
                if (c is Image image && image.enabled && image.sprite != null) sb.Append($" [{image.sprite.texture.name}]");
                if (c is Graphic g && g.color.a < 1f) sb.Append(" alpha=" + g.color.a.ToString("0.00", CultureInfo.InvariantCulture));
                if (c is RectTransform rt && rt.anchoredPosition.x != 0) sb.Append(" x=" + rt.anchoredPosition.x.ToString(CultureInfo.InvariantCulture));
            }
            sb.Append('\n');
            foreach (Transform child in go._transform._children) DumpTree(sb, child._go, depth + 1);
        }

        // ---- engine side ------------------------------------------------------------------

        internal static void AddRoot(GameObject go)
        {
            if (!_scene.Contains(go)) _scene.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            _scene.Remove(go);
            _kept.Remove(go);
        }

        internal static void RequestLoad(string sceneName)
        {
            if (_builders.ContainsKey(sceneName)) _pendingScene = sceneName;
            else Debug.LogError($"Scene '{sceneName}' couldn't be loaded: it is not registered");
        }

        private static void Load(string sceneName)
        {
            foreach (GameObject go in _scene.ToArray()) Destroy(go);
            Scene = sceneName;
            _building = true;
            try { _builders[sceneName](); }
            finally { _building = false; }
            foreach (GameObject root in _scene.Concat(_kept).ToArray()) Added(root);
        }

        /// <summary>Runs Awake on the not yet awoken behaviours of an active object in the scene.</summary>
        internal static void Added(GameObject go)
        {
            if (_building || !go.activeInHierarchy || Object.IsDead(go)) return;
            Transform root = go._transform;
            while (root._parent != null) root = root._parent;
            if (_scene.Contains(root._go) || _kept.Contains(root._go)) AwakeTree(go);
        }

        private static void AwakeTree(GameObject go)
        {
            foreach (Behaviour b in go._components.OfType<Behaviour>().ToArray())
                if (!b._awoken && !b._destroyed)
                {
                    b._awoken = true;
                    Call(b, "Awake");
                }
            foreach (Transform child in go._transform._children.ToArray())
                if (child._go._active) AwakeTree(child._go);
        }

        private static IEnumerable<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            void Walk(GameObject go)
            {
                if (!go._active) return;
                list.AddRange(go._components.OfType<Behaviour>());
                foreach (Transform child in go._transform._children) Walk(child._go);
            }
            foreach (GameObject root in _scene.Concat(_kept).ToArray()) Walk(root);
            return list;
        }

        private static bool Alive(Behaviour b) => !b._destroyed && b._awoken && b.enabled && b._go.activeInHierarchy;

        private static readonly Dictionary<(Type, string), MethodInfo> _receivers = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>A lifecycle or message method of that name with at most one parameter, private and inherited ones included.</summary>
        private static MethodInfo Receiver(Type type, string name)
        {
            if (_receivers.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return _receivers[(type, name)] = m;
        }

        private static void Call(Behaviour b, string name)
        {
            MethodInfo m = Receiver(b.GetType(), name);
            // Runs only a parameterless method and drops its return value. A Start declared as
            // IEnumerator therefore never runs its body here, while Unity runs such a Start as a
            // coroutine.
            if (m != null && m.GetParameters().Length == 0) Invoke(b, m, null);
        }

        private static void Invoke(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                m.Invoke(target, ps.Length == 0 ? null : new[] { ConvertTo(arg, ps[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"{target.GetType().Name}.{m.Name}: {e.InnerException}");
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, value.ToString());
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        internal static void Send(GameObject go, string method, object value)
        {
            // Stops after the first MonoBehaviour that has the method, while Unity's SendMessage
            // calls it on every MonoBehaviour of the object.
            foreach (Behaviour b in go._components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo m = Receiver(b.GetType(), method);
                if (m == null) continue;
                Invoke(b, m, value);
                return;
            }
            Debug.LogError($"SendMessage {method} has no receiver!");
        }

        internal static GameObject Find(string name)
        {
            GameObject Search(GameObject go)
            {
                if (!go._active) return null;
                if (go.name == name) return go;
                return go._transform._children.Select(c => Search(c._go)).FirstOrDefault(found => found != null);
            }
            return _scene.Concat(_kept).Select(Search).FirstOrDefault(found => found != null);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?._go;
            if (go == null) return;
            Transform root = go._transform;
            while (root._parent != null) root = root._parent;
            if (_scene.Remove(root._go)) _kept.Add(root._go);
        }

        internal static void Destroy(Object obj)
        {
            // Destruction takes effect at once, so behaviours destroyed during a frame skip their
            // remaining Update in it; Unity delays the actual destruction until after the current
            // Update loop.
            if (Object.IsDead(obj)) return;
            if (obj is GameObject go)
            {
                if (go._transform._parent != null) go._transform._parent._children.Remove(go._transform);
                else RemoveRoot(go);
                MarkDead(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c._destroyed = true;
                c._go._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        private static void MarkDead(GameObject go)
        {
            go._destroyed = true;
            foreach (Component c in go._components) c._destroyed = true;
            foreach (Transform child in go._transform._children) MarkDead(child._go);
        }

        /// <summary>Instantiate: copies the object tree, points references inside it at the copies, then Awake.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original)._go;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
            copy.name = src.name + "(Clone)";
            copy._transform.SetParent(parent);
            Added(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(true) { name = src.name, _active = src._active };
            map[src] = go;
            foreach (Component original in src._components)
            {
                var c = (Component)original.ShallowCopy();
                map[original] = c;
                if (c is Behaviour b) b._awoken = b._started = false;
                if (c is Transform t)
                {
                    t._parent = null;
                    t._children = new List<Transform>();
                    go._transform = t;
                }
                go.Attach(c);
            }
            foreach (Transform child in src._transform._children)
            {
                Transform copied = CopyTree(child._go, map)._transform;
                copied._parent = go._transform;
                go._transform._children.Add(copied);
            }
            return go;
        }
    }
}
