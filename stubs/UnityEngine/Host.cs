// Stand-in for the game engine's API (UnityEngine): the Host, which does the engine's part - the
// scene and its objects, the frame loop (mouse messages, Start, Update, coroutines, LateUpdate,
// render, destroys, scene loads), the input hooks and the records of what was drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal class SceneLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly List<GameObject> Prefabs = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static SceneLoad PendingLoad;

        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        private static HashSet<int> nextDown = new HashSet<int>();
        private static HashSet<int> nextUp = new HashSet<int>();
        private static Touch[] nextTouches = new Touch[0];
        private static int frameIndex;
        private static GameObject hovered;
        private static GameObject pressed;
        private static readonly List<MonoBehaviour> entered = new List<MonoBehaviour>();

        public static string ActiveSceneName { get; private set; } = "";

        public static List<(Vector3 A, Vector3 B, Color Color)> GLLines { get; } = new List<(Vector3 A, Vector3 B, Color Color)>();

        public static List<(Rect Rect, string Text)> GUILabels { get; } = new List<(Rect Rect, string Text)>();

        public static List<string> OpenedUrls { get; } = new List<string>();

        public static List<Exception> Exceptions { get; } = new List<Exception>();

        public static bool QuitRequested { get; set; }

        public static Texture2D Cursor { get; set; }

        public static string PersistentDataPath { get; set; }

        public static Vector3 MousePosition
        {
            get { return Input.MousePosition; }
            set { Input.MousePosition = value; }
        }

        // Creation order, active or not; prefabs are not in the scene.
        public static IReadOnlyList<GameObject> SceneObjects
        {
            get { return Scene.ToArray(); }
        }

        public static IReadOnlyList<Camera> Cameras
        {
            get { return Components.OfType<Camera>().Where(c => c.InScene).ToArray(); }
        }

        public static void RegisterScene(string name, Action build)
        {
            Builders[name] = build;
        }

        // Clears the scene's objects and runs the scene's builder now.
        public static void LoadScene(string name)
        {
            if (!Builders.ContainsKey(name))
            {
                throw new ArgumentException("No scene registered as " + name);
            }
            PendingLoad = null;
            Load(name, LoadSceneMode.Single);
        }

        public static void Reset()
        {
            foreach (GameObject go in Scene.Concat(Prefabs).ToArray())
            {
                go.DestroyNow();
            }
            Scene.Clear();
            Prefabs.Clear();
            Components.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            PendingLoad = null;
            Builders.Clear();
            ActiveSceneName = "";
            Input.Clear();
            nextKeys.Clear();
            nextDown.Clear();
            nextUp.Clear();
            nextTouches = new Touch[0];
            frameIndex = 0;
            Time.Frames = 0;
            hovered = null;
            pressed = null;
            entered.Clear();
            GL.Reset();
            GLLines.Clear();
            GUILabels.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            Cursor = null;
            Exceptions.Clear();
            PersistentDataPath = null;
            UI.Selectable.Current = null;
        }

        public static void SetAxis(string name, float value)
        {
            if (value == 0)
            {
                Input.Axes.Remove(name);
            }
            else
            {
                Input.Axes[name] = value;
            }
        }

        public static void PressKey(KeyCode key)
        {
            nextKeys.Add(key);
        }

        public static void MouseDown(int button)
        {
            nextDown.Add(button);
        }

        public static void MouseUp(int button)
        {
            nextUp.Add(button);
        }

        public static void SetTouches(params Touch[] touches)
        {
            nextTouches = (Touch[])touches.Clone();
        }

        // Takes the object and its hierarchy out of the scene: not found, not run, not raycast.
        public static GameObject MakePrefab(GameObject go)
        {
            Leave(go);
            Prefabs.Add(go);
            return go;
        }

        private static void Leave(GameObject go)
        {
            go.inScene = false;
            Scene.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Leave(child.gameObject);
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            frameIndex++;
            Input.KeysDown = nextKeys;
            Input.ButtonsDown = nextDown;
            Input.ButtonsUp = nextUp;
            Input.Touches = nextTouches;
            nextKeys = new HashSet<KeyCode>();
            nextDown = new HashSet<int>();
            nextUp = new HashSet<int>();
            nextTouches = new Touch[0];

            MouseMessages();
            // This frame loop sends no Awake, OnEnable or FixedUpdate, all of which Unity sends
            // around Start and Update.
            for (int i = 0; i < Behaviours.Count; i++)
            {
                MonoBehaviour b = Behaviours[i];
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            SendAll("Update");
            RunCoroutines();
            SendAll("LateUpdate");

            try
            {
                UI.Graphic.RebuildDirtyGraphics();
            }
            catch (Exception e)
            {
                Record("Graphic.RebuildDirtyGraphics", e);
            }
            GL.Reset();
            GLLines.Clear();
            GUILabels.Clear();
            SendAll("OnRenderObject");
            SendAll("OnGUI");

            // Unity carries out Destroy after the Update loop and before rendering, so
            // OnRenderObject and OnGUI no longer see the object. Here destroys wait until after
            // OnGUI.
            foreach (Object o in PendingDestroy.ToArray())
            {
                o.DestroyNow();
            }
            PendingDestroy.Clear();
            Cleanup();
            LoadPending();

            Input.KeysDown = new HashSet<KeyCode>();
            Input.ButtonsDown = new HashSet<int>();
            Input.ButtonsUp = new HashSet<int>();
            Input.Touches = new Touch[0];
            Time.Frames++;
        }

        internal static void AddToScene(GameObject go)
        {
            go.inScene = true;
            Scene.Add(go);
        }

        internal static void RemoveFromScene(GameObject go)
        {
            go.inScene = false;
            Scene.Remove(go);
        }

        internal static void Register(Component c)
        {
            Components.Add(c);
            if (c is MonoBehaviour b)
            {
                Behaviours.Add(b);
            }
        }

        private static void Cleanup()
        {
            Components.RemoveAll(c => !c.Alive);
            Behaviours.RemoveAll(b => !b.Alive);
            Coroutines.RemoveAll(c => c.Done || !c.Owner.Alive);
        }

        // An async load rises by 0.45 a frame up to 0.9; the frame after reaching 0.9 it loads.
        private static void LoadPending()
        {
            SceneLoad load = PendingLoad;
            if (load == null)
            {
                return;
            }
            if (load.Operation != null && load.Operation.progress < 0.9f - 1e-4f)
            {
                // Unity's progress follows the real load; here it rises in fixed steps. For
                // example, it goes from 0 to 0.45, then to 0.9, and the scene loads on the third
                // frame.
                load.Operation.progress = Math.Min(0.9f, load.Operation.progress + 0.45f);
                return;
            }
            PendingLoad = null;
            try
            {
                Load(load.Name, load.Mode);
            }
            catch (Exception e)
            {
                Record("SceneManager.LoadScene", e);
            }
            load.Operation?.Finish();
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (!Builders.TryGetValue(name, out Action build))
            {
                throw new ArgumentException("No scene registered as " + name);
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Scene.ToArray())
                {
                    if (go.transform.parent == null)
                    {
                        go.DestroyNow();
                    }
                }
                hovered = null;
                pressed = null;
                entered.Clear();
                Cleanup();
            }
            ActiveSceneName = name;
            build();
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b.Alive && b.enabled && b.go.inScene && b.go.activeInHierarchy;
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (b.started && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        private static void SendTo(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.started && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (!Messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                Messages[(type, message)] = method;
            }
            return method;
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            MethodInfo method = FindMessage(b.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (result is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Record(b.GetType().Name + "." + message, e);
            }
        }

        internal static void Record(string where, Exception e)
        {
            Console.WriteLine("Exception in " + where + ": " + e.Message);
            Exceptions.Add(e);
        }

        // Runs the routine to its next yield.
        internal static void Step(Coroutine c)
        {
            try
            {
                if (c.Routine.MoveNext())
                {
                    c.Wait = c.Routine.Current;
                    c.Frame = frameIndex;
                }
                else
                {
                    c.Done = true;
                }
            }
            catch (Exception e)
            {
                c.Done = true;
                string iterator = c.Routine.GetType().Name;
                int end = iterator.IndexOf('>');
                string method = iterator.StartsWith("<") && end > 1 ? iterator.Substring(1, end - 1) : iterator;
                Record(c.Owner.GetType().Name + "." + method, e);
            }
        }

        // yield null (or anything else) waits a frame; an AsyncOperation or a Coroutine until done.
        private static void RunCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Done || !c.Owner.Alive)
                {
                    c.Done = true;
                    continue;
                }
                // Unity stops a coroutine when its object is deactivated; here the coroutine is
                // only paused and resumes once the object is active again.
                if (!c.Owner.gameObject.activeInHierarchy || c.Frame >= frameIndex)
                {
                    continue;
                }
                if ((c.Wait is AsyncOperation op && !op.isDone) || (c.Wait is Coroutine inner && !inner.Done))
                {
                    continue;
                }
                Step(c);
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        // The pointer's ray through the top camera whose viewport holds it picks the hovered object.
        private static void MouseMessages()
        {
            Vector3 pointer = Input.mousePosition;
            GameObject over = null;
            Camera camera = Cameras.OrderByDescending(c => c.depth).FirstOrDefault(c => c.pixelRect.Contains(pointer));
            if (camera != null && Physics.Cast(camera.ScreenPointToRay(pointer), out RaycastHit hit, camera.farClipPlane, -1))
            {
                over = hit.collider.gameObject;
            }
            if (!ReferenceEquals(over, hovered))
            {
                foreach (MonoBehaviour b in entered.ToArray())
                {
                    if (Runs(b))
                    {
                        Send(b, "OnMouseExit");
                    }
                }
                entered.Clear();
                hovered = over;
            }
            if (over != null)
            {
                // A behaviour that starts while the pointer is already over it gets its enter then.
                foreach (Component c in over.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.started && Runs(b) && !entered.Contains(b))
                    {
                        entered.Add(b);
                        Send(b, "OnMouseEnter");
                    }
                }
                SendTo(over, "OnMouseOver");
            }
            if (Input.GetMouseButtonDown(0))
            {
                pressed = over;
                if (over != null)
                {
                    SendTo(over, "OnMouseDown");
                }
            }
            // Unity also sends OnMouseUp to the pressed object wherever the button is released,
            // and OnMouseDrag while it is held. This loop sends only OnMouseUpAsButton, and only
            // when the button is released over the pressed object.
            if (Input.GetMouseButtonUp(0))
            {
                if (over != null && ReferenceEquals(over, pressed))
                {
                    SendTo(over, "OnMouseUpAsButton");
                }
                pressed = null;
            }
        }
    }
}
