// Stand-in for the Unity engine's player loop, scene loading and instantiation (UnityEngine core module).
// The host's part (a test or the example) steps frames here, registers the builders that stand in for
// scene files, and sets serialized fields as the editor would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FMODUnity;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly List<Invocation> Invokes = new List<Invocation>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float due)> Pending = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The builders that stand in for the scene files, by scene name.</summary>
        public static readonly Dictionary<string, System.Action> Scenes = new Dictionary<string, System.Action>();

        /// <summary>The project's layer names by index, as the tag manager holds them.</summary>
        public static readonly string[] Layers =
            new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }.Concat(new string[26]).ToArray();

        internal sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due, Repeat;
        }

        /// <summary>Runs frames: Start, physics, Update, coroutines and invokes, destroys, input flags.</summary>
        public static void Step(float deltaTime = 0.02f, int frames = 1)
        {
            for (var frame = 0; frame < frames; frame++)
            {
                Time.frameCount++;
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.time += Time.deltaTime;

                foreach (var b in Behaviours().Where(b => b.live && !b.started))
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine((MonoBehaviour)b, routine);
                }

                // Physics is stepped once per frame here, with that frame's scaled delta, and
                // before Update. Unity instead runs its fixed-timestep steps, each with
                // FixedUpdate, zero or more times per frame.
                Physics.Simulate();

                foreach (var b in Behaviours())
                    if (b.live && b.started) Send(b, "Update");

                foreach (var co in Coroutines.ToList())
                {
                    if (!co.Owner || !co.Owner.gameObject.activeInHierarchy) Coroutines.Remove(co);
                    else if (Time.frameCount >= co.Frame && Time.time >= co.Until) Advance(co);
                }

                foreach (var invocation in Invokes.ToList())
                {
                    if (!invocation.Owner) Invokes.Remove(invocation);
                    if (!Invokes.Contains(invocation) || Time.time < invocation.Due) continue;
                    if (invocation.Repeat > 0) invocation.Due += invocation.Repeat;
                    else Invokes.Remove(invocation);
                    Send(invocation.Owner, invocation.Method);
                }

                foreach (var pending in Pending.ToList().Where(p => Time.time >= p.due))
                {
                    Pending.Remove(pending);
                    DestroyNow(pending.obj);
                }

                ButtonControl.EndFrame();
            }
        }

        /// <summary>Destroys everything and restores the engine's first state, as a new play session.</summary>
        public static void Reset()
        {
            foreach (var go in Live.Where(g => !g.transform.parent).ToList()) DestroyNow(go);
            Invokes.Clear();
            Coroutines.Clear();
            Pending.Clear();
            Scenes.Clear();
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Physics.Contacts.Clear();
            InputSystem.InputSystem.actions = null;
            ButtonControl.All.ForEach(b => b.Release());
            ButtonControl.EndFrame();
            RuntimeManager.OneShots.Clear();
            RuntimeManager.Instances.Clear();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            EventSystem.current = null;
        }

        /// <summary>Sets a serialized field, as the editor's inspector would.</summary>
        public static T With<T>(this T target, string field, object value) where T : class
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var info = t.GetField(field, Declared);
                if (info == null) continue;
                info.SetValue(target, value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        private static List<Behaviour> Behaviours() => Live.SelectMany(g => g.components).OfType<Behaviour>().ToList();

        internal static object Send(object target, string method, params object[] args)
        {
            var type = target.GetType();
            if (!Methods.TryGetValue((type, method), out var info))
            {
                for (var t = type; t != null && info == null; t = t.BaseType)
                    info = t.GetMethods(Declared).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                Methods[(type, method)] = info;
            }
            // DoNotWrapExceptions lets an exception from a message reach the host and stop the
            // rest of the frame. Unity logs an exception thrown by a script's message and goes on
            // with the other scripts.
            return info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Refresh(GameObject go)
        {
            foreach (var c in go.components.ToList()) Sync(c);
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the component's state asks.</summary>
        internal static void Sync(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (c.gameObject.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            var live = b.enabled && !b.destroyed && c.gameObject.activeInHierarchy;
            if (live == b.live) return;
            b.live = live;
            Send(b, live ? "OnEnable" : "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj) Pending.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                Live.Remove(go);
                return;
            }
            if (obj is Behaviour b)
            {
                if (b.live) Send(b, "OnDisable");
                b.live = false;
                if (b.awoken) Send(b, "OnDestroy");
            }
            var component = (Component)obj;
            component.destroyed = true;
            if (component is Transform t) t.parent?.children.Remove(t);
            else component.gameObject.components.Remove(component);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Routine = routine };
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            if (!co.Routine.MoveNext())
            {
                Coroutines.Remove(co);
                return;
            }
            co.Frame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds, including another IEnumerator or a
            // Coroutine, resumes the routine on the next frame. Unity instead waits until a nested
            // routine or a yield instruction such as WaitUntil completes.
            co.Until = co.Routine.Current is WaitForSeconds wait ? Time.time + wait.Seconds : 0f;
        }

        /// <summary>Copies a hierarchy as Unity serialises it: serialized fields are copied, and references
        /// into the copied hierarchy point at the copies.</summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
            if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation);
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = false };
            map[source] = copy;
            foreach (var c in source.components)
                map[c] = c == source.transform && c.GetType() == typeof(Transform) ? copy.transform : copy.AddComponent(c.GetType());
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.active = child.gameObject.activeSelf;
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType) &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference))))
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool OwnSerializable(Type t) =>
            (t.Attributes & TypeAttributes.Serializable) != 0 && t.Namespace?.StartsWith("System") != true;

        private static bool Serializable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || IsList(t) ||
            OwnSerializable(t) && !typeof(Delegate).IsAssignableFrom(t);

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var copied) ? copied : o;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when IsList(list.GetType()):
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || !type.IsValueType && !OwnSerializable(type)) return value;
            var result = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
