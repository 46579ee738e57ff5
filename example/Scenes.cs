/*
 * Registers the builders of the Entrance and Animals scenes with Host, and supplies the factory
 * helpers those builders use to make UI controls, blank boxes, prefabs and cameras in code. Each
 * UI helper starts from Panel, which makes a named object with a sized RectTransform under an
 * optional parent. It then adds the control and its Text children, so later code can find controls
 * by those names. Register must run before a scene is loaded by name, because Host throws for a
 * name that has no builder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    // The engine's part: each scene's objects built in code, as the scene files would hold them.
    // UI objects are plain objects with RectTransforms; the art is blank boxes.
    public static partial class Scenes
    {
        public static string LicenceUrl = "http://127.0.0.1:5080/v1/Login";

        /// <summary>
        /// RegisterScene overwrites any builder already stored under the same name, so calling this
        /// twice still leaves one builder per scene.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("Entrance", BuildEntrance);
            Host.RegisterScene("Animals", BuildAnimals);
        }

        static RectTransform Panel(string name, Transform parent, float width, float height)
        {
            RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(width, height);
            if (parent != null)
            {
                // Passing false keeps the local position and size rather than the world ones. A
                // null parent leaves the rect at the scene root.
                rect.SetParent(parent, false);
            }
            return rect;
        }

        static RectTransform Hidden(RectTransform rect)
        {
            // Returns the same rect so it can wrap a Panel call inline. An inactive object is
            // skipped by GameObject.Find, FindGameObjectsWithTag and GetComponentInChildren.
            rect.gameObject.SetActive(false);
            return rect;
        }

        static Text MakeText(string name, Transform parent, string text)
        {
            Text label = Panel(name, parent, 160, 30).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        // The Text child of a button or toggle.
        static Text Label(Component control)
        {
            // Searches the control's own object before its children, depth first, and returns the
            // first Text found. For an InputField made by MakeInput, that is the placeholder,
            // because it is created before the text component.
            return control.GetComponentInChildren<Text>();
        }

        static Button MakeButton(string name, Transform parent, string labelName, string label, UnityAction onClick)
        {
            RectTransform rect = Panel(name, parent, 160, 30);
            rect.gameObject.AddComponent<Image>();
            Button button = rect.gameObject.AddComponent<Button>();
            // The ?? operator binds looser than +, so a null labelName gives name plus "Label":
            // for example, PlayButton gives PlayButtonLabel.
            MakeText(labelName ?? name + "Label", rect, label);
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        static InputField MakeInput(string name, Transform parent, string placeholderName)
        {
            RectTransform rect = Panel(name, parent, 200, 30);
            rect.gameObject.AddComponent<Image>();
            InputField input = rect.gameObject.AddComponent<InputField>();
            input.placeholder = MakeText(placeholderName, rect, "");
            input.textComponent = MakeText(name + "_Text", rect, "");
            return input;
        }

        static Toggle MakeToggle(string name, Transform parent, string labelName, bool isOn, UnityAction<bool> onChange)
        {
            RectTransform rect = Panel(name, parent, 200, 30);
            Toggle toggle = rect.gameObject.AddComponent<Toggle>();
            // isOn is set before the listener is attached, so the starting value never reaches
            // onChange.
            toggle.isOn = isOn;
            MakeText(labelName, rect, "");
            if (onChange != null)
            {
                toggle.onValueChanged.AddListener(onChange);
            }
            return toggle;
        }

        static Slider MakeSlider(string name, Transform parent, float min, float max, UnityAction<float> onChange)
        {
            Slider slider = Panel(name, parent, 200, 20).gameObject.AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            if (onChange != null)
            {
                slider.onValueChanged.AddListener(onChange);
            }
            return slider;
        }

        static Dropdown MakeLanguageDropdown(Transform parent, UnityAction<int> onChange)
        {
            RectTransform rect = Panel("DropDownLanguage", parent, 160, 30);
            Dropdown dropdown = rect.gameObject.AddComponent<Dropdown>();
            dropdown.captionText = MakeText("DropDownLanguage_Label", rect, "");
            // The callback receives the option index: 0 for English, 1 for Türkçe.
            dropdown.AddOptions(new List<string> { "English", "Türkçe" });
            dropdown.onValueChanged.AddListener(onChange);
            return dropdown;
        }

        // A blank box: a mesh of the 8 corners from min to max, with its own mid grey material.
        static GameObject MakeBox(string name, Transform parent, Vector3 min, Vector3 max, bool collider)
        {
            GameObject box = new GameObject(name);
            if (parent != null)
            {
                box.transform.SetParent(parent, false);
            }
            Mesh mesh = new Mesh();
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                // Bit 0 of i picks x, bit 1 picks y and bit 2 picks z, taking min when the bit is
                // clear and max when it is set. For example, i = 5 (binary 101) gives (max.x,
                // min.y, max.z), so the eight indices cover each corner once.
                corners[i] = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            }
            mesh.vertices = corners;
            box.AddComponent<MeshFilter>().mesh = mesh;
            // Each box gets its own material, so recolouring one box leaves the others grey.
            Material material = new Material(Shader.Find("Standard"));
            material.SetColor("_Color", Color.gray);
            material.SetColor("_EmissionColor", Color.gray);
            box.AddComponent<MeshRenderer>().sharedMaterial = material;
            if (collider)
            {
                box.AddComponent<MeshCollider>();
            }
            return box;
        }

        static GameObject Prefab(GameObject go, string tag)
        {
            // The tag is set before the object leaves the scene. Instantiate copies the tag, so
            // copies can be found with FindGameObjectsWithTag while the prefab itself cannot.
            go.tag = tag;
            return Host.MakePrefab(go);
        }

        static Camera MakeCamera(string name, Rect rect, float depth, Vector3 position, Vector3 lookAt)
        {
            GameObject go = new GameObject(name);
            Camera camera = go.AddComponent<Camera>();
            // rect is the viewport in fractions of the screen. For mouse messages, Host picks the
            // highest-depth camera whose viewport holds the pointer.
            camera.rect = rect;
            camera.depth = depth;
            go.transform.position = position;
            // LookAt turns the camera from its current position, so the position has to be set
            // first.
            go.transform.LookAt(lookAt);
            return camera;
        }
    }
}
