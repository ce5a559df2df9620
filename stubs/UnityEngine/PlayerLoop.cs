// Stand-in for the Unity engine's player loop, not Unity itself: the host-facing part of the
// stand-ins. It runs frames at a fixed step, sends the MonoBehaviour messages by name, resumes
// coroutines, fires animation events and destroys objects at the end of the frame. Task
// continuations that scripts register while it runs come back on this thread, between frames.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>The name SceneManager.GetActiveScene() gives.</summary>
        public static string SceneName { get; set; } = string.Empty;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Animator> animators = new List<Animator>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly MainThreadScheduler mainThread = new MainThreadScheduler();

        internal static int frame;
        internal static int generation;
        internal static double time, fixedTime, unscaledTime;

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Call(Frame);
        }

        /// <summary>Runs host code on the loop's thread; an exception is logged and the loop goes on.</summary>
        public static void Call(Action action) => mainThread.Run(action);

        /// <summary>Sends OnApplicationQuit to every active component, as the engine does on exit.</summary>
        public static void Quit()
        {
            Call(() =>
            {
                foreach (MonoBehaviour behaviour in Behaviours()) Send(behaviour, "OnApplicationQuit");
            });
        }

        /// <summary>Unloads every scene object and starts time over; registered assets stay.</summary>
        public static void UnloadAll()
        {
            // Unloading here marks objects destroyed without sending OnDisable or OnDestroy, which
            // Unity sends when it unloads a scene.
            foreach (GameObject go in scene.ToArray()) MarkDestroyed(go);
            scene.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            animators.Clear();
            time = fixedTime = unscaledTime = 0;
            Time.timeScale = 1f;
            generation++;
        }

        static void Frame()
        {
            mainThread.Pump();
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            unscaledTime += FrameTime;
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                // Fixed steps here only resume coroutines waiting on WaitForFixedUpdate and send
                // no FixedUpdate, unlike Unity, which calls FixedUpdate on enabled behaviours each
                // step.
                Resume(c => c.wait is WaitForFixedUpdate);
            }
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && IsRunning(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                // No LateUpdate follows, unlike Unity, which calls it after Update each frame.
                if (behaviour.started && IsRunning(behaviour)) Send(behaviour, "Update");
            }
            foreach (Animator animator in animators.ToArray()) animator.Advance(Time.deltaTime);
            Resume(c => c.frame < frame && IsReady(c));
            DestroyPending();
            Resume(c => c.wait is WaitForEndOfFrame);
            DestroyPending();
        }

        static bool IsRunning(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component component in go.components)
                {
                    if (component is MonoBehaviour behaviour && behaviour.enabled) list.Add(behaviour);
                }
            }
            return list;
        }

        static bool IsReady(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return time >= c.until;
                case WaitForFixedUpdate _: return false;
                case WaitForEndOfFrame _: return false;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case Coroutine inner: return inner.done;
                case AsyncOperation operation: return operation.isDone;
                default: return true;
            }
        }

        static void Resume(Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in coroutines.FindAll(ready))
            {
                if (!c.done) Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Finish(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            if (c.wait is WaitForSeconds seconds) c.until = time + seconds.seconds;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines.FindAll(c => ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName)))
            {
                Finish(c);
            }
        }

        /// <summary>The most derived method of that name with no parameters, public or private.</summary>
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            return messages[(type, name)] = found;
        }

        internal static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Sends OnEnable or OnDisable down the objects whose activeInHierarchy changed.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (!(component is MonoBehaviour behaviour)) continue;
                if (!active) StopCoroutines(behaviour, null);
                if (behaviour.enabled) Send(behaviour, active ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    if (obj.destroyed) continue;
                    // This stub sends OnDisable but never OnDestroy, unlike Unity, which calls
                    // OnDestroy on each destroyed MonoBehaviour.
                    if (obj is GameObject go)
                    {
                        if (go.activeInHierarchy) ActivationChanged(go, false);
                        go.transform.parent = null;
                        MarkDestroyed(go);
                    }
                    else if (obj is Component component)
                    {
                        if (component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy)
                        {
                            StopCoroutines(behaviour, null);
                            if (behaviour.enabled) Send(behaviour, "OnDisable");
                        }
                        component.gameObject.components.Remove(component);
                        component.destroyed = true;
                    }
                    else
                    {
                        obj.destroyed = true;
                    }
                }
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.transform.destroyed = true;
            scene.Remove(go);
            foreach (Component component in go.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour behaviour) StopCoroutines(behaviour, null);
            }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Takes a GameObject and its children out of the scene: an asset is only copied.</summary>
        internal static void MakeAsset(GameObject go)
        {
            scene.Remove(go);
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();

            protected override void QueueTask(Task task) => queue.Enqueue(task);

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
                => !taskWasPreviouslyQueued && TryExecuteTask(task);

            protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();

            internal void Run(Action action)
            {
                var task = new Task(action);
                task.RunSynchronously(this);
                if (task.Exception != null) Debug.LogError(task.Exception.InnerException);
            }

            internal void Pump()
            {
                while (queue.TryDequeue(out Task task)) TryExecuteTask(task);
            }
        }
    }
}
