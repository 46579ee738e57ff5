/*
 * Turns one text command into input for the running scene and returns what it printed. Commands
 * cover keys, axes, pointer and touch moves, clicks, hovers, typing, and dropdown or slider
 * changes, plus a text report of the screen or of one object. Most commands end by running one
 * frame through Host, so their effects appear in the next show. Expected failures raise Problem
 * and come back as its message, malformed arguments as a single bad arguments line, and exceptions
 * from the scene's own handlers are caught in Invoke, printed and added to Host.Exceptions. Hover
 * handlers are registered by the scene builders through OnHover and cleared by NewScene, while the
 * last hovered name and last touch position carry over between commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    // The command reader: one command a line, each but show/look/frames followed by one frame.
    public static class Commands
    {
        /// <summary>
        /// Marks an expected failure whose message is returned as the command's output instead of
        /// escaping Run.
        /// </summary>
        class Problem : Exception
        {
            public Problem(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// Set only by the quit command.
        /// </summary>
        static bool Quitting;
        // The stand-in has no event triggers, so the hover events of the scene are kept here by object name.
        static readonly Dictionary<string, UnityAction[]> Hovers = new Dictionary<string, UnityAction[]>();
        /// <summary>
        /// Name of the object hovered last; its exit handler runs before the next hover's enter
        /// handler.
        /// </summary>
        static string Hovered = "";
        /// <summary>
        /// Position of the previous touch command, used for the next touch's delta.
        /// </summary>
        static Vector2 LastTouch;

        public static bool Quit
        {
            // True once the quit command has run or Host asks to quit.
            get { return Quitting || Host.QuitRequested; }
        }

        /// <summary>
        /// Each scene builder calls this first, so the hovers of a former scene never fire in the
        /// new one.
        /// </summary>
        internal static void NewScene()
        {
            Hovers.Clear();
            Hovered = "";
        }

        internal static void OnHover(string name, UnityAction enter, UnityAction exit)
        {
            // A second registration under the same name replaces the first. Index 0 is enter and
            // index 1 is exit.
            Hovers[name] = new UnityAction[] { enter, exit };
        }

        public static string Run(string line)
        {
            // Splitting on spaces with empties dropped means runs of spaces count as one. rest is
            // the trimmed line after the command word and keeps inner spacing for names and typed
            // text.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            string rest = line.Trim().Substring(words[0].Length).Trim();
            string output = "";
            try
            {
                // frames, show, look and quit return at once without a frame; the other commands
                // break out and end with one Host.RunFrame.
                switch (words[0])
                {
                    case "frames":
                        Host.RunFrames(int.Parse(words[1]));
                        return "";
                    case "show":
                        return Show();
                    case "look":
                        return Look(rest);
                    case "quit":
                        Quitting = true;
                        return "";
                    case "key":
                        Host.PressKey(Enum.Parse<KeyCode>(words[1], true));
                        break;
                    case "axis":
                        // Every word between the command and the last one is the axis name. For
                        // example, axis Mouse ScrollWheel 0.5 sets Mouse ScrollWheel to 0.5.
                        Host.SetAxis(string.Join(" ", words, 1, words.Length - 2), Number(words[words.Length - 1]));
                        break;
                    case "mouse":
                        Host.MousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                        break;
                    case "point":
                        Point(rest);
                        break;
                    case "down":
                        Host.MouseDown(int.Parse(words[1]));
                        break;
                    case "up":
                        Host.MouseUp(int.Parse(words[1]));
                        break;
                    case "touch":
                        // The fifth word, if present, is the tap count; otherwise it is 1.
                        Finger(Enum.Parse<TouchPhase>(words[1], true), new Vector2(Number(words[2]), Number(words[3])), words.Length > 4 ? int.Parse(words[4]) : 1);
                        break;
                    case "pinch":
                        Pinch(Number(words[1]));
                        break;
                    case "click":
                        output = Click(rest);
                        break;
                    case "hover":
                        output = Hover(rest);
                        break;
                    case "type":
                        // The first word after type names the field, and everything after it,
                        // spaces kept, is the text.
                        output = TypeInto(words[1], rest.Substring(words[1].Length).Trim());
                        break;
                    case "choose":
                        Dropdown dropdown = Find<Dropdown>(words[1]);
                        int option = int.Parse(words[2]);
                        // Setting value runs the dropdown's change handlers, so whatever they
                        // throw is caught by Invoke.
                        output = Invoke(words[1], () => dropdown.value = option);
                        break;
                    case "slide":
                        Slider slider = Find<Slider>(words[1]);
                        float position = Number(words[2]);
                        output = Invoke(words[1], () => slider.value = position);
                        break;
                    default:
                        return "unknown command: " + words[0];
                }
            }
            catch (Problem problem)
            {
                // A Problem ends the command without running a frame.
                return problem.Message;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Parse failures, missing words (index out of range) and unknown enum names
                // (ArgumentException) all give this one message, with no frame run.
                return "bad arguments: " + line.Trim();
            }
            Host.RunFrame();
            return output;
        }

        static float Number(string word)
        {
            // Uses the invariant culture, so 0.5 parses the same under any locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        static GameObject Active(string name)
        {
            // GameObject.Find returns only active objects, so an inactive one counts as missing
            // here.
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                throw new Problem("no active object named " + name);
            }
            return go;
        }

        static T Find<T>(string name) where T : Component
        {
            T component = Active(name).GetComponent<T>();
            if (component == null)
            {
                throw new Problem(name + " has no " + typeof(T).Name);
            }
            return component;
        }

        // Runs a handler of the scene as the engine would: what it throws is printed and kept.
        static string Invoke(string name, UnityAction action)
        {
            try
            {
                action();
                return "";
            }
            catch (Exception e)
            {
                Host.Exceptions.Add(e);
                return "Exception in " + name + ": " + e.Message;
            }
        }

        // The enabled camera on top at a screen point, as the frame's mouse messages pick it.
        static Camera TopCamera(Vector3 screen)
        {
            Camera top = null;
            foreach (Camera camera in Host.Cameras)
            {
                // Among active cameras whose pixel rect holds the point, the greatest depth wins.
                // On equal depth the earlier one in Host.Cameras stays, and the result is null
                // when no camera covers the point.
                if (camera.gameObject.activeInHierarchy && camera.pixelRect.Contains(screen) && (top == null || camera.depth > top.depth))
                {
                    top = camera;
                }
            }
            return top;
        }

        // The pointer goes on the object's centre, or near one of its corners, wherever the ray of the
        // camera on top there hits the object first.
        static void Point(string name)
        {
            GameObject go = Active(name);
            MeshFilter filter = go.GetComponent<MeshFilter>();
            // Without a MeshFilter, only the transform's position is tried.
            List<Vector3> spots = new List<Vector3> { go.transform.position };
            if (filter != null)
            {
                Bounds bounds = filter.mesh.bounds;
                spots[0] = go.transform.TransformPoint(bounds.center);
                for (int i = 0; i < 8; i++)
                {
                    // Bits 0, 1 and 2 of i choose max or min on x, y and z; for example, i = 5
                    // gives (max.x, min.y, max.z). Each spot lies 80% of the way from the centre
                    // to that corner, so it stays inside the box.
                    Vector3 corner = new Vector3((i & 1) == 0 ? bounds.min.x : bounds.max.x, (i & 2) == 0 ? bounds.min.y : bounds.max.y, (i & 4) == 0 ? bounds.min.z : bounds.max.z);
                    spots.Add(go.transform.TransformPoint(Vector3.Lerp(bounds.center, corner, 0.8f)));
                }
            }
            Collider collider = go.GetComponent<Collider>();
            // With a missing or disabled collider the raycast is skipped, so any visible spot on
            // the top camera counts.
            bool solid = collider != null && collider.enabled;
            foreach (Vector3 spot in spots)
            {
                foreach (Camera camera in Host.Cameras)
                {
                    Vector3 screen = camera.WorldToScreenPoint(spot);
                    // z > 0 keeps only spots in front of the camera, and the top camera test
                    // rejects spots covered by another viewport. For a solid object the ray must
                    // also hit this object before anything else.
                    if (screen.z > 0 && TopCamera(screen) == camera && (!solid || Physics.Raycast(camera.ScreenPointToRay(screen), out RaycastHit hit) && hit.transform == go.transform))
                    {
                        // The first spot that passes wins, and the centre is tried before the
                        // corners.
                        Host.MousePosition = new Vector3(screen.x, screen.y, 0);
                        return;
                    }
                }
            }
            throw new Problem(name + " is not in sight");
        }

        // One finger, which also moves the pointer, as on a touch screen.
        static void Finger(TouchPhase phase, Vector2 position, int taps)
        {
            Touch touch = new Touch();
            touch.phase = phase;
            touch.position = position;
            // Delta is zero on Began; otherwise it is the move since the last touch. For example,
            // Began at (100, 100) then Moved at (130, 100) gives (30, 0).
            touch.deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - LastTouch;
            touch.tapCount = taps;
            LastTouch = position;
            Host.SetTouches(touch);
            Host.MousePosition = position;
        }

        // Two fingers about the pointer, 200 pixels apart before this frame.
        static void Pinch(float growth)
        {
            Vector2 centre = Host.MousePosition;
            Touch[] fingers = new Touch[2];
            for (int i = 0; i < 2; i++)
            {
                float side = i == 0 ? -0.5f : 0.5f;
                fingers[i].fingerId = i;
                fingers[i].phase = TouchPhase.Moved;
                // Each finger sits (200 + growth) / 2 from the centre and has moved growth / 2
                // outward. For example, growth 50 puts them 250 apart after being 200 apart;
                // negative growth pinches in.
                fingers[i].position = centre + new Vector2(side * (200 + growth), 0);
                fingers[i].deltaPosition = new Vector2(side * growth, 0);
            }
            Host.SetTouches(fingers);
        }

        static string Click(string name)
        {
            GameObject go = Active(name);
            Selectable selectable = go.GetComponent<Selectable>();
            if (selectable != null)
            {
                // A disabled or non-interactable selectable fails the click before anything runs.
                if (!selectable.enabled || !selectable.interactable)
                {
                    throw new Problem(name + " is disabled");
                }
                selectable.Select();
            }
            UI_TreeViewButtonController item = go.GetComponent<UI_TreeViewButtonController>();
            if (item != null)
            {
                return Invoke(name, item.DisplaySelectedBones);
            }
            // The first click handler on the object or its children receives the pointer's current
            // position.
            IPointerClickHandler handler = go.GetComponentInChildren<IPointerClickHandler>();
            if (handler != null)
            {
                return Invoke(name, () => handler.OnPointerClick(new PointerEventData { position = Host.MousePosition }));
            }
            // An input field with no click handler is only selected, and that counts as a
            // successful click.
            if (selectable is InputField)
            {
                return "";
            }
            throw new Problem(name + " cannot be clicked");
        }

        static string Hover(string name)
        {
            // Fails for an object that is not active, before any handler runs and before Hovered
            // changes.
            Active(name);
            string output = "";
            if (Hovers.TryGetValue(Hovered, out UnityAction[] left))
            {
                output += Invoke(Hovered, left[1]);
            }
            Hovered = name;
            if (Hovers.TryGetValue(name, out UnityAction[] entered))
            {
                output += Invoke(name, entered[0]);
            }
            return output;
        }

        static string TypeInto(string name, string text)
        {
            InputField input = Find<InputField>(name);
            if (!input.enabled || !input.interactable)
            {
                throw new Problem(name + " is disabled");
            }
            input.Select();
            // Setting text runs the field's change handlers, such as the tree's search filter,
            // inside Invoke.
            return Invoke(name, () => input.text = text);
        }

        static string Quote(string text)
        {
            // Newlines become \n so each item prints on one line.
            return "\"" + text.Replace("\n", "\\n") + "\"";
        }

        static string Show()
        {
            StringBuilder screen = new StringBuilder();
            // Goes through objects in Host.SceneObjects order, skipping inactive ones.
            foreach (GameObject go in Host.SceneObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Transform parent = go.transform.parent;
                // A text directly under an input field or dropdown is left out, because the
                // field's own line reports it.
                bool inner = parent != null && (parent.GetComponent<InputField>() != null || parent.GetComponent<Dropdown>() != null);
                Camera camera = go.GetComponent<Camera>();
                Text text = go.GetComponent<Text>();
                InputField input = go.GetComponent<InputField>();
                Toggle toggle = go.GetComponent<Toggle>();
                Slider slider = go.GetComponent<Slider>();
                Dropdown dropdown = go.GetComponent<Dropdown>();
                if (camera != null && camera.enabled)
                {
                    Rect r = camera.rect;
                    screen.AppendLine("camera " + go.name + " at " + go.transform.position + " rect (" + r.x.ToString("F2") + ", " + r.y.ToString("F2") + ", " + r.width.ToString("F2") + ", " + r.height.ToString("F2") + ")");
                }
                // Empty, disabled or nearly transparent texts (alpha at most 0.01) are not listed,
                // and rich text tags are stripped before quoting.
                if (text != null && !inner && text.enabled && text.text != "" && text.color.a > 0.01f)
                {
                    screen.AppendLine("text " + go.name + ": " + Quote(text.supportRichText ? Regex.Replace(text.text, "<[^<>]*>", "") : text.text));
                }
                if (input != null)
                {
                    // The placeholder is reported only while the field is empty.
                    string hint = input.text == "" && input.placeholder is Text placeholder ? " placeholder " + Quote(placeholder.text) : "";
                    string state = (input.isFocused ? " focused" : "") + (input.enabled && input.interactable ? "" : " disabled");
                    screen.AppendLine("input " + go.name + ": " + Quote(input.text) + hint + state);
                }
                if (toggle != null)
                {
                    screen.AppendLine("toggle " + go.name + ": " + (toggle.isOn ? "on" : "off"));
                }
                if (slider != null)
                {
                    screen.AppendLine("slider " + go.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
                }
                if (dropdown != null)
                {
                    screen.AppendLine("dropdown " + go.name + ": " + dropdown.captionText.text);
                }
            }
            if (Host.Cursor != null)
            {
                screen.AppendLine("cursor " + Host.Cursor.name);
            }
            foreach (var label in Host.GUILabels)
            {
                screen.AppendLine("label at (" + label.Rect.x.ToString("F0") + ", " + label.Rect.y.ToString("F0") + "): " + Quote(label.Text));
            }
            foreach (var gl in Host.GLLines)
            {
                screen.AppendLine("line " + gl.A + " - " + gl.B + " " + gl.Color);
            }
            // TrimEnd drops the final line break.
            return screen.ToString().TrimEnd();
        }

        static string Look(string name)
        {
            GameObject go = null;
            foreach (GameObject candidate in Host.SceneObjects)
            {
                // Keeps the first active match. While the kept object is inactive, any later match
                // replaces it, so with no active match the last one is reported.
                if (candidate.name == name && (go == null || !go.activeInHierarchy))
                {
                    go = candidate;
                }
            }
            if (go == null)
            {
                throw new Problem("no object named " + name);
            }
            string look = name + ": active " + go.activeInHierarchy + ", position " + go.transform.position + ", scale " + go.transform.lossyScale;
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer != null)
            {
                // Both colours are read from the renderer's shared material.
                look += ", colour " + renderer.sharedMaterial.GetColor("_Color") + ", emission " + renderer.sharedMaterial.GetColor("_EmissionColor");
            }
            Graphic graphic = go.GetComponent<Graphic>();
            if (graphic != null)
            {
                look += ", colour " + graphic.color;
                // Vertex colours are listed only once the graphic has built at least one quad,
                // that is four vertices.
                if (graphic.BuiltVertices.Count >= 4)
                {
                    look += ", first quad's vertex colours";
                    for (int i = 0; i < 4; i++)
                    {
                        look += " " + (Color)graphic.BuiltVertices[i].color;
                    }
                }
            }
            InputField input = go.GetComponent<InputField>();
            // An input field reports its own text; otherwise the first Text on the object or its
            // children is shown with its size and style.
            Text text = go.GetComponentInChildren<Text>();
            if (input != null)
            {
                look += ", text " + Quote(input.text);
            }
            else if (text != null)
            {
                look += ", text " + Quote(text.text) + " (size " + text.fontSize + ", " + text.fontStyle + ")";
            }
            return look;
        }
    }
}
