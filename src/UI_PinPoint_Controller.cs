/*
 * Gives a pin point marker a hover highlight and tooltip. Start builds the tooltip style, saves
 * the marker's original color, and finds the pin record whose ID matches the object's name. Mouse
 * enter and exit swap the color and set or clear the text, which OnGUI draws near the cursor only
 * in display mode.
 */
using UnityEngine;

public class UI_PinPoint_Controller : MonoBehaviour
{
    General_Definitions.ClsPinInf CurPin;
    GUIStyle PinToolTipStyle;
    Rect PinToolTipRect;
    string CurrentPinToolTipText = "";
    Color CurColor;
    // Start is called before the first frame update
    void Start()
    {
        PinToolTipStyle = new GUIStyle();
        PinToolTipStyle.normal.textColor = Color.black;
        PinToolTipStyle.alignment = TextAnchor.UpperCenter;
        PinToolTipStyle.wordWrap = true;
        PinToolTipStyle.fontSize = 16;
        PinToolTipRect = new Rect(0, 0, 300, 60);

        // Saved so OnMouseExit can restore it.
        CurColor = gameObject.GetComponent<Renderer>().material.color;

        // Find corresponding PinInf wit its ID data
        bool Found = false;
        // The search stops at the first match; if no name matches, CurPin stays null.
        for (int i = 0; i < General_Definitions.Vars.Bones.Length && !Found; i++) {
            for (int j = 0; j < General_Definitions.Vars.Bones[i].Pins.Length && !Found; j++) {
                if (gameObject.name == "PinPoint_" + General_Definitions.Vars.Bones[i].Pins[j].ID) {
                    CurPin = General_Definitions.Vars.Bones[i].Pins[j];
                    Found = true;
                }
            }
        }
    }

    void OnGUI() {
        if ((General_Definitions.Vars.PlayMode == General_Definitions.PlayModes.DisplayMode) && CurrentPinToolTipText != "") {
            // The offsets center the 300-wide label under the cursor, 20 pixels below it.
            PinToolTipRect.x = Event.current.mousePosition.x - 150;
            PinToolTipRect.y = Event.current.mousePosition.y + 20;
            GUI.Label(PinToolTipRect, CurrentPinToolTipText, PinToolTipStyle);

        }
    }

    void OnMouseEnter() {
        gameObject.GetComponent<Renderer>().material.color = new Color32(100, 200, 0, 255);
        CurrentPinToolTipText = CurPin.Desc_Latin;
    }

    void OnMouseExit() {
        gameObject.GetComponent<Renderer>().material.color = CurColor;
        CurrentPinToolTipText = "";
    }
}
