// The stand-in engine's own driver (not Unity API): it plays Unity's part for the start and the tests. One Step is one
// frame: the fixed steps the elapsed time needs (FixedUpdate, then 2D physics and its messages), then Start, Update,
// coroutines, LateUpdate, the destroys that are due and a scene load asked for. It also presses keys and mouse buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Driver
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsBefore = new HashSet<string>();
        static float accumulator;
        internal static int frameCount;
        internal static string pendingScene;

        // Exceptions thrown by scripts: Unity logs them and goes on; they are kept here for whoever drives.
        public static readonly List<Exception> Errors = new List<Exception>();
        public static Vector3 mousePosition;
        public static string[] joystickNames = new string[0];

        // ---- driving ----

        public static void Step(float dt = 1f / 60f)
        {
            float scaled = dt * Time.timeScale;
            accumulator += scaled;
            float frameStart = Time.frameTime;
            // Every fixed step the elapsed time owes runs in this frame, while Unity caps that
            // catch-up per frame with Time.maximumDeltaTime, a third of a second by default.
            while (accumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                accumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Time.frameTime = frameStart + scaled;
            Time.frameDelta = scaled;
            frameCount++;
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            RunDestroys();
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            buttonsBefore.Clear();
            buttonsBefore.UnionWith(buttons);
            if (pendingScene != null) SceneManager.Load();
        }

        public static void Steps(int frames, float dt = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(dt);
        }

        // Runs frames for the given number of seconds.
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += dt) Step(dt);
        }

        // Destroys every object, prefabs included, and sets time, input and the active scene back.
        public static void Reset(string sceneName = "Untitled")
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            held.Clear();
            heldBefore.Clear();
            buttons.Clear();
            buttonsBefore.Clear();
            Errors.Clear();
            accumulator = 0;
            frameCount = 0;
            Time.Reset();
            mousePosition = Vector3.zero;
            joystickNames = new string[0];
            pendingScene = null;
            PlayerPrefs.DeleteAll();
            Physics2D.Reset();
            SceneManager.SetActive(sceneName);
        }

        // A GameObject kept out of the scene, as a prefab asset is: no messages, not found; Instantiate makes live copies.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { isPrefab = true };
        }

        public static void Press(KeyCode key) { held.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); }
        public static void PressMouse(int button) { held.Add(KeyCode.Mouse0 + button); }
        public static void ReleaseMouse(int button) { held.Remove(KeyCode.Mouse0 + button); }
        public static void PressButton(string name) { buttons.Add(name); }
        public static void ReleaseButton(string name) { buttons.Remove(name); }

        internal static bool Held(KeyCode key) { return held.Contains(key); }
        internal static bool HeldBefore(KeyCode key) { return heldBefore.Contains(key); }
        internal static bool AnyKeyDown() { foreach (KeyCode k in held) if (!heldBefore.Contains(k)) return true; return false; }
        /// <summary>
        /// Any button name is accepted here, and Fire1 also follows only the left mouse button.
        /// Unity throws for a name its input settings lack, and by default also binds Fire1 to left
        /// Ctrl.
        /// </summary>
        internal static bool Button(string name) { return buttons.Contains(name) || (name == "Fire1" && held.Contains(KeyCode.Mouse0)); }
        internal static bool ButtonBefore(string name) { return buttonsBefore.Contains(name) || (name == "Fire1" && heldBefore.Contains(KeyCode.Mouse0)); }

        // ---- objects ----

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.IsLive && go.activeInHierarchy) yield return go;
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is T t && !c.destroyed) yield return t;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = new List<Object>();
            for (int i = destroys.Count - 1; i >= 0; i--)
                if (destroys[i].Value <= Time.time + 1e-5f)
                {
                    due.Add(destroys[i].Key);
                    destroys.RemoveAt(i);
                }
            for (int i = due.Count - 1; i >= 0; i--) DestroyNow(due[i]);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            // A Transform passed here takes its whole GameObject with it, whereas Unity refuses to
            // destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.SetParentRaw(null);
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (c.enabledCalled) Call(mb, "OnDisable", null);
                if (c.awoken) Call(mb, "OnDestroy", null);
                StopCoroutines(mb, null);
            }
            c.enabledCalled = false;
            c.destroyed = true;
        }

        // Unloads the scene's objects (not those kept by DontDestroyOnLoad, nor prefabs).
        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.isPrefab && !go.keptOnLoad) DestroyNow(go);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour target, string message, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) StartCoroutine(target, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void Broadcast(string message)
        {
            var targets = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                if (mb.enabledRaw && mb.started && FindMethod(mb.GetType(), message) != null) targets.Add(mb);
            foreach (MonoBehaviour mb in targets)
                if (!mb.destroyed && mb.enabledRaw && mb.gameObject.activeInHierarchy) Call(mb, message, null);
        }

        static void RunStarts()
        {
            var targets = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                if (mb.enabledRaw && !mb.started) targets.Add(mb);
            foreach (MonoBehaviour mb in targets)
            {
                if (mb.destroyed || mb.started || !mb.enabledRaw || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Call(mb, "Start", null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && (which == null || which(co)))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (co.waitingFor != null && !co.waitingFor.done) continue;
                if (frameCount < co.resumeFrame || Time.time + 1e-5f < co.resumeTime) continue;
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        coroutines.Remove(co);
                    }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        co.resumeTime = Time.time + wait.seconds;
                        co.resumeFrame = frameCount + 1;
                        return;
                    case Coroutine other:
                        co.waitingFor = other;
                        co.resumeFrame = frameCount + 1;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    // Only WaitForSeconds, Coroutine and IEnumerator get their own handling, so
                    // any other yielded value resumes after the next frame's Update. In Unity,
                    // WaitForEndOfFrame resumes at the end of the same frame and
                    // WaitForFixedUpdate resumes after the next fixed step.
                    default:
                        co.resumeFrame = frameCount + 1;
                        return;
                }
            }
        }
    }

    public static class Time
    {
        internal static float frameTime, frameDelta, fixedTime;
        internal static bool inFixedStep;

        public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            frameTime = frameDelta = fixedTime = 0;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Driver.mousePosition; } }
        public static bool anyKeyDown { get { return Driver.AnyKeyDown(); } }

        public static bool GetKey(KeyCode key) { return Driver.Held(key); }
        public static bool GetKeyDown(KeyCode key) { return Driver.Held(key) && !Driver.HeldBefore(key); }
        public static bool GetKeyUp(KeyCode key) { return !Driver.Held(key) && Driver.HeldBefore(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetButton(string name) { return Driver.Button(name); }
        public static bool GetButtonUp(string name) { return !Driver.Button(name) && Driver.ButtonBefore(name); }
        public static string[] GetJoystickNames() { return (string[])Driver.joystickNames.Clone(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public string path { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        // Raised after a scene is loaded, so that whoever plays Unity's part can put the scene's objects in.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        // As in Unity, the load completes at the end of the current frame.
        public static void LoadScene(string sceneName) { Driver.pendingScene = sceneName; }

        internal static void SetActive(string sceneName)
        {
            string name = sceneName;
            int slash = name.LastIndexOf('/');
            if (slash >= 0) name = name.Substring(slash + 1);
            if (name.EndsWith(".unity")) name = name.Substring(0, name.Length - 6);
            // The path is always built under Assets/Scenes from the bare name, whereas Unity
            // reports the scene asset's real path.
            active = new Scene { name = name, path = "Assets/Scenes/" + name + ".unity" };
        }

        internal static void Load()
        {
            string sceneName = Driver.pendingScene;
            Driver.pendingScene = null;
            Driver.UnloadScene();
            SetActive(sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
