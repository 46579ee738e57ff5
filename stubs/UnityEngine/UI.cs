// Stand-in for the game engine's API (UnityEngine.UI): graphics that build their mesh at render time
// (Text, Image) and pass it through the mesh effects on their object, and the selectable controls
// (Button, Toggle, Slider, Dropdown, InputField) whose events fire only when a value changes.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();

        public int currentVertCount
        {
            get { return vertices.Count; }
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            vertices[i] = vertex;
        }

        public void AddVert(UIVertex vertex)
        {
            vertices.Add(vertex);
        }

        public void Clear()
        {
            vertices.Clear();
        }

        internal List<UIVertex> ToList()
        {
            return new List<UIVertex>(vertices);
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        private static readonly Vector2[] Corners = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

        private Color graphicColor = Color.white;
        private bool dirty = true;

        public List<UIVertex> BuiltVertices = new List<UIVertex>();

        public virtual Color color
        {
            get { return graphicColor; }
            set
            {
                // Marks the mesh dirty even when the colour is unchanged; Unity marks it only on a
                // change.
                graphicColor = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetVerticesDirty()
        {
            dirty = true;
        }

        // The render step of the frame: every dirty graphic on an active object builds its mesh and
        // hands it to the enabled mesh effects on its object.
        internal static void RebuildDirtyGraphics()
        {
            foreach (GameObject go in Host.SceneObjects)
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Graphic graphic in go.GetComponents<Graphic>())
                {
                    if (graphic.dirty)
                    {
                        graphic.Rebuild();
                    }
                }
            }
        }

        private void Rebuild()
        {
            dirty = false;
            string step = GetType().Name + ".OnPopulateMesh";
            try
            {
                VertexHelper vh = new VertexHelper();
                OnPopulateMesh(vh);
                foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
                {
                    if (effect.enabled)
                    {
                        step = effect.GetType().Name + ".ModifyMesh";
                        effect.ModifyMesh(vh);
                    }
                }
                BuiltVertices = vh.ToList();
            }
            catch (Exception e)
            {
                Host.Record(step, e);
            }
        }

        // One quad of the rect.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            RectTransform rt = rectTransform;
            if (rt != null)
            {
                Rect rect = rt.rect;
                AddQuad(vh, new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMax, rect.yMax), color);
            }
        }

        // Bottom-left, top-left, top-right, bottom-right.
        protected static void AddQuad(VertexHelper vh, Vector2 min, Vector2 max, Color32 quadColor)
        {
            foreach (Vector2 corner in Corners)
            {
                UIVertex vertex = new UIVertex();
                vertex.position = new Vector3(min.x + (max.x - min.x) * corner.x, min.y + (max.y - min.y) * corner.y, 0);
                vertex.color = quadColor;
                vertex.uv0 = corner;
                vh.AddVert(vertex);
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private static readonly Regex RichTextTag = new Regex("<[^<>]*>");

        private string textValue = "";
        private int size = 14;
        private bool richText = true;

        public FontStyle fontStyle { get; set; } = FontStyle.Normal;

        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;

        public virtual string text
        {
            get { return textValue; }
            set
            {
                string newText = value ?? "";
                if (newText != textValue)
                {
                    textValue = newText;
                    SetVerticesDirty();
                }
            }
        }

        public int fontSize
        {
            get { return size; }
            set
            {
                if (value != size)
                {
                    size = value;
                    SetVerticesDirty();
                }
            }
        }

        public bool supportRichText
        {
            get { return richText; }
            set
            {
                if (value != richText)
                {
                    richText = value;
                    SetVerticesDirty();
                }
            }
        }

        // One quad per visible character: cells one unit wide, left to right, one unit high, each
        // new line one unit lower. Tags and whitespace take no quad; whitespace still takes its cell.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Font size, font style, overflow and the rect are ignored here. Unity lays glyphs out
            // with font metrics inside the rect and wraps them there.
            vh.Clear();
            // Removes anything between angle brackets. Unity removes only the tags it recognises
            // and shows other bracketed text as typed.
            string shown = richText ? RichTextTag.Replace(textValue, "") : textValue;
            int column = 0;
            int line = 0;
            foreach (char c in shown)
            {
                if (c == '\n')
                {
                    line++;
                    column = 0;
                    continue;
                }
                if (!char.IsWhiteSpace(c))
                {
                    AddQuad(vh, new Vector2(column, -line), new Vector2(column + 1, 1 - line), color);
                }
                column++;
            }
        }
    }

    public class Image : MaskableGraphic
    {
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Selectable : UIBehaviour
    {
        // The selected UI element (the engine keeps it in its event system); Host.Reset clears it.
        public static Selectable Current;

        public bool interactable { get; set; } = true;

        public virtual void Select()
        {
            Current = this;
        }

        protected bool CanBeClicked()
        {
            return enabled && interactable && gameObject.activeInHierarchy;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The click fires whatever the pointer button; Unity's Button reacts only to the left
            // button.
            if (CanBeClicked())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value != on)
                {
                    on = value;
                    onValueChanged.Invoke(on);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Toggles on any pointer button and knows no toggle group; Unity reacts only to the
            // left button and lets a group keep one toggle on.
            if (CanBeClicked())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float min;
        private float max = 1;
        private float current;
        private bool whole;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                Set(current);
            }
        }

        public bool wholeNumbers
        {
            get { return whole; }
            set
            {
                whole = value;
                Set(current);
            }
        }

        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, min, max);
            if (whole)
            {
                newValue = Mathf.Round(newValue);
            }
            if (newValue != current)
            {
                current = newValue;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> optionList = new List<OptionData>();
        private int current;

        public Text captionText;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get { return current; }
            set
            {
                int newValue = Math.Max(0, Math.Min(value, optionList.Count - 1));
                bool changed = newValue != current;
                current = newValue;
                RefreshShownValue();
                if (changed)
                {
                    onValueChanged.Invoke(current);
                }
            }
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts)
            {
                optionList.Add(new OptionData(t));
            }
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = current < optionList.Count ? optionList[current].text : "";
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string textValue = "";

        public Graphic placeholder;

        public Text textComponent;

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public bool isFocused
        {
            get { return Current == this; }
        }

        // The shown text follows the value, and the placeholder shows only while it is empty.
        public string text
        {
            get { return textValue; }
            set
            {
                // No character limit, line type or content type filters the text here, as Unity's
                // setter does before storing it.
                string newText = value ?? "";
                if (newText == textValue)
                {
                    return;
                }
                textValue = newText;
                if (textComponent != null)
                {
                    textComponent.text = textValue;
                }
                if (placeholder != null)
                {
                    placeholder.enabled = textValue.Length == 0;
                }
                onValueChanged.Invoke(textValue);
            }
        }
    }
}
