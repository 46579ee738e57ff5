// Stand-in for the game engine's API (UnityEngine): Camera (perspective projection honouring the
// viewport rect), Mesh, MeshFilter, Renderer, Material, Shader, Texture2D, GL (keeps the lines drawn),
// GUI (keeps the labels drawn), GUIStyle, and the UnityEngine.Rendering enums. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public float depth { get; set; }

        public float fieldOfView { get; set; } = 60;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000;

        public static Camera main
        {
            get
            {
                foreach (Component c in Host.Components)
                {
                    if (c is Camera cam && cam.InScene && cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        internal bool InScene
        {
            get { return Alive && enabled && go.inScene && go.activeInHierarchy; }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.width > 0 && p.height > 0 ? p.width / p.height : (float)Screen.width / Screen.height;
            }
        }

        private float TanHalfFov
        {
            get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        // x, y in 0..1 across the camera's view; z the distance along its forward axis.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = TanHalfFov;
            return new Vector3(0.5f + 0.5f * d.x / (d.z * h * aspect), 0.5f + 0.5f * d.y / (d.z * h), d.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect p = pixelRect;
            return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(p));
        }

        // The ray starts on the near clip plane.
        public Ray ViewportPointToRay(Vector3 v)
        {
            float h = TanHalfFov;
            Vector3 d = transform.rotation * new Vector3((2 * v.x - 1) * h * aspect, (2 * v.y - 1) * h, 1);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            return ViewportPointToRay(ScreenToViewportPoint(s));
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are dropped, so this texture keeps no size and no pixels, unlike
        /// Unity's Texture2D.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// An unknown name still gives a new shader here; Unity returns null when no shader has
        /// that name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            ints = new Dictionary<string, int>(source.ints);
            hideFlags = source.hideFlags;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string property)
        {
            return colors.TryGetValue(property, out Color c) ? c : new Color(0, 0, 0, 0);
        }

        public void SetColor(string property, Color value)
        {
            colors[property] = value;
        }

        public void SetInt(string property, int value)
        {
            ints[property] = value;
        }

        /// <summary>
        /// Always returns true and sets no render state; Unity returns false when the pass cannot
        /// be used.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class Mesh : Object
    {
        private Vector3[] points = new Vector3[0];

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])points.Clone(); }
            set
            {
                points = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int vertexCount
        {
            get { return points.Length; }
        }

        public void RecalculateBounds()
        {
            if (points.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(points[0], Vector3.zero);
            foreach (Vector3 p in points)
            {
                b.Encapsulate(p);
            }
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            // Gives the shared mesh itself; Unity's mesh getter gives the renderer its own copy of
            // the shared mesh on first use.
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        private Material shared;
        [NonSerialized]
        private bool instanced;

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                instanced = false;
            }
        }

        // The first use copies the shared material; the renderer keeps that copy from then on.
        public Material material
        {
            get
            {
                if (!instanced && shared != null)
                {
                    shared = new Material(shared) { name = shared.name + " (Instance)" };
                    instanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public static class GL
    {
        public const int LINES = 1;

        private static readonly Stack<Matrix4x4> Stack = new Stack<Matrix4x4>();
        private static Matrix4x4 matrix = Matrix4x4.identity;
        private static int mode = -1;
        private static Color current = UnityEngine.Color.white;
        private static Vector3? pending;

        public static void PushMatrix()
        {
            Stack.Push(matrix);
        }

        public static void PopMatrix()
        {
            matrix = Stack.Count > 0 ? Stack.Pop() : Matrix4x4.identity;
        }

        public static void MultMatrix(Matrix4x4 m)
        {
            matrix = matrix * m;
        }

        public static void Begin(int glMode)
        {
            mode = glMode;
            pending = null;
        }

        public static void End()
        {
            mode = -1;
            pending = null;
        }

        public static void Color(Color c)
        {
            current = c;
        }

        public static void Vertex(Vector3 v)
        {
            if (mode != LINES)
            {
                return;
            }
            if (pending == null)
            {
                pending = v;
                return;
            }
            // The line is stored with its vertices as given, without the matrix set through
            // MultMatrix; in Unity the current matrix transforms the vertices.
            Host.GLLines.Add((pending.Value, v, current));
            pending = null;
        }

        public static void Vertex3(float x, float y, float z)
        {
            Vertex(new Vector3(x, y, z));
        }

        internal static void Reset()
        {
            Stack.Clear();
            matrix = Matrix4x4.identity;
            mode = -1;
            pending = null;
            current = UnityEngine.Color.white;
        }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        public bool wordWrap { get; set; }

        public int fontSize { get; set; }

    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            // The style is ignored and only the rect and text are kept; Unity draws with the
            // style's font, colour and alignment.
            Host.GUILabels.Add((position, text));
        }
    }

    // GUI coordinates: y runs down from the top of the screen.
    public class Event
    {
        public static Event current
        {
            // Always a fresh event, even outside a GUI pass; in Unity this is the event being
            // processed, and null when there is none.
            get { return new Event(); }
        }

        public Vector2 mousePosition
        {
            get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        SrcAlpha = 5,
        OneMinusSrcAlpha = 10
    }

    public enum CullMode
    {
        Off = 0
    }
}
