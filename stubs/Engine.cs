// Stand-in for the Unity engine's player loop: not Unity. One call runs a frame (colliders, the
// pointer, Start, Update, coroutines, tweens, then Destroy); another unloads the scene. The start
// and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<Collider2D> hovered = new HashSet<Collider2D>();
        static int frameCount;

        public static void Frame(float dt)
        {
            frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            var colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>())
                .Where(c => c.enabled).Select(c => (c, c.Bounds())).ToList();
            Overlaps(colliders);
            Pointer(colliders);
            foreach (var behaviour in Behaviours().Where(b => !b.started))
                if (Ready(behaviour)) { behaviour.started = true; Send(behaviour, "Start"); }
            foreach (var behaviour in Behaviours().Where(b => b.started))
                if (Ready(behaviour)) Send(behaviour, "Update");
            foreach (var routine in routines.ToArray())
            {
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (routine.frame != frameCount && (routine.wait -= Time.deltaTime) <= 1e-5f) Step(routine);
            }
            DG.Tweening.DOTween.Step(Time.deltaTime);
            foreach (var obj in doomed.ToArray()) Remove(obj);
            doomed.Clear();
            Input.Release();
        }

        // Destroys everything, and sets time, input and play back as they are at the start.
        public static void Unload()
        {
            foreach (var obj in objects.ToArray()) Remove(obj);
            doomed.Clear();
            routines.Clear();
            touching.Clear();
            hovered.Clear();
            DG.Tweening.DOTween.Clear();
            Input.Release();
            Input.mousePosition = Vector3.zero;
            Time.timeScale = 1;
            Application.isPlaying = true;
        }

        static IEnumerable<MonoBehaviour> Behaviours() => objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<MonoBehaviour>().ToArray();

        static bool Ready(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError(e is TargetInvocationException t ? t.InnerException : e); }
        }

        static void Send(Component component, string message, object argument = null)
        {
            var key = (component.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                Guard(() => method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument }));
        }

        static void SendAll(GameObject target, string message, object argument = null)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToArray()) Send(behaviour, message, argument);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.awake) return;
            behaviour.awake = true;
            Send(behaviour, "Awake");
        }

        // Awake for every behaviour that is now active in the hierarchy for the first time.
        internal static void Awaken(GameObject obj)
        {
            if (!obj.activeInHierarchy) return;
            foreach (var behaviour in obj.components.OfType<MonoBehaviour>().ToArray()) Wake(behaviour);
            foreach (var child in obj.transform.children.ToArray()) Awaken(child.gameObject);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            bool more = false;
            Guard(() => more = routine.body.MoveNext());
            if (!more) { routines.Remove(routine); return; }
            // Only WaitForSeconds delays a coroutine here; any other yielded value, such as
            // WaitForEndOfFrame or a nested coroutine, just resumes in the next frame, unlike
            // Unity.
            routine.wait = routine.body.Current is WaitForSeconds wait ? wait.seconds : 0;
            routine.frame = frameCount;
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

        /// <summary>
        /// Pairs are matched by axis-aligned bounds, with touching edges counted, and get messages
        /// without any Rigidbody2D, while Unity needs a Rigidbody2D for trigger and collision
        /// messages; only the Enter messages are sent here, never Stay or Exit as Unity does.
        /// </summary>
        static void Overlaps(List<(Collider2D collider, (Vector3, Vector3) bounds)> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].collider.gameObject != colliders[j].collider.gameObject && Overlap(colliders[i].bounds, colliders[j].bounds))
                        now.Add((colliders[i].collider, colliders[j].collider));
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
            touching = now;
        }

        /// <summary>
        /// Only OnMouseEnter and OnMouseExit are sent, to every collider under the pointer; Unity
        /// also sends OnMouseDown, OnMouseUp, OnMouseOver and OnMouseDrag.
        /// </summary>
        static void Pointer(List<(Collider2D collider, (Vector3, Vector3) bounds)> colliders)
        {
            var camera = objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => !(c is null));
            if (camera is null) return;
            var point = camera.ScreenToWorldPoint(Input.mousePosition);
            var under = colliders.Where(c => Overlap(c.bounds, (point, point))).Select(c => c.collider).ToHashSet();
            foreach (var left in hovered.Where(c => !c.destroyed && !under.Contains(c)).ToList()) SendAll(left.gameObject, "OnMouseExit");
            foreach (var entered in under.Where(c => !hovered.Contains(c)).ToList()) SendAll(entered.gameObject, "OnMouseEnter");
            hovered = under;
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null)) doomed.Add(obj);
        }

        static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToArray()) Remove(child.gameObject);
                gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
                foreach (var component in gameObject.components) component.destroyed = true;
            }
            else if (obj is Component component) component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        // Copies the whole hierarchy, and points every reference inside the copy at the copy's parts.
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        if (value != null && map.TryGetValue(value, out var mapped)) field.SetValue(component, mapped);
                        else if (value is UnityEvent unityEvent) field.SetValue(component, CopyEvent(unityEvent, map));
                    }
            copy.transform.SetParent(parent, false);
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = false };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Skip(1))
            {
                var clone = component.Copy();
                if (clone is MonoBehaviour behaviour) behaviour.awake = behaviour.started = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform.children)
            {
                var childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.active = child.gameObject.activeSelf;
            }
            return copy;
        }

        static UnityEvent CopyEvent(UnityEvent original, Dictionary<object, object> map)
        {
            var copy = new UnityEvent();
            foreach (var listener in original.listeners)
                copy.AddListener(listener.Target != null && map.TryGetValue(listener.Target, out var target)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, listener.Method)
                    : listener);
            return copy;
        }
    }
}
