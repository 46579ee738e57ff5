/*
 * Turns a scene object into a look-direction button. Start caches the object's name and, unless it
 * is a label, its shared material's emission color plus a full-brightness copy. The mouse
 * callbacks set a hover flag and swap the glow. LateUpdate reacts to a left press while hovered,
 * outside AnimationMode: it maps the name to a LookDirection and raises ChangeCamPos.
 */
using UnityEngine;

public class Dir_Controller : MonoBehaviour {
    private string ObjName;
    private Color OrigEmColor;
    private Color ShineEmColor;
    private Material BtnMat;
    private bool OnObject = false;

    void Start() {
        ObjName = gameObject.name;

        // Label objects stop here and leave BtnMat null. They still react to clicks but never
        // glow, which is why every SetColor call checks BtnMat.
        if (ObjName.Contains("_Text"))
            return;

        Vector3 HSV = new Vector3();
        Renderer renderer = GetComponent<Renderer>();

        // The shared material is edited, so the glow shows on every renderer that uses it.
        BtnMat = renderer.sharedMaterial;
        OrigEmColor = BtnMat.GetColor("_EmissionColor");
        Color.RGBToHSV(OrigEmColor, out HSV.x, out HSV.y, out HSV.z);
        // Only brightness is raised. For example, an emission at value 0.4 glows at 1.0 with the
        // same hue and saturation.
        HSV.z = 1.0f;
        ShineEmColor = Color.HSVToRGB(HSV.x, HSV.y, HSV.z);
    }

    void LateUpdate() {
        // Clicks are ignored while PlayMode is AnimationMode, and hovering does not light the
        // button then.
        if (General_Definitions.Vars.PlayMode == General_Definitions.PlayModes.AnimationMode)
            return;


        if (OnObject && Input.GetMouseButtonDown(0)) {
            if (ObjName == "Direction_Right" || ObjName == "Dir_Right_Text")
                General_Definitions.Vars.LookDirection = General_Definitions.LookDirections.Right;
            else if (ObjName == "Direction_Left" || ObjName == "Dir_Left_Text")
                General_Definitions.Vars.LookDirection = General_Definitions.LookDirections.Left;
            else if (ObjName == "Direction_Up" || ObjName == "Dir_Up_Text")
                General_Definitions.Vars.LookDirection = General_Definitions.LookDirections.Top;
            else if (ObjName == "Direction_Down" || ObjName == "Dir_Down_Text")
                General_Definitions.Vars.LookDirection = General_Definitions.LookDirections.Bottom;
            else if (ObjName == "Direction_Front" || ObjName == "Dir_Front_Text")
                General_Definitions.Vars.LookDirection = General_Definitions.LookDirections.Forward;
            else if (ObjName == "Direction_Back" || ObjName == "Dir_Back_Text")
                General_Definitions.Vars.LookDirection = General_Definitions.LookDirections.Backward;

            // The glow is cleared on any click, and ChangeCamPos is raised even when the name
            // matches none of the branches above.
            if (BtnMat != null)
                BtnMat.SetColor("_EmissionColor", OrigEmColor);
            General_Definitions.Vars.ChangeCamPos = true;

        }
    }

    void OnMouseOver() {
        OnObject = true;

        if (General_Definitions.Vars.PlayMode != General_Definitions.PlayModes.AnimationMode && BtnMat != null) {
            BtnMat.SetColor("_EmissionColor", ShineEmColor);
        }
    }

    void OnMouseExit() {
        OnObject = false;

        if (BtnMat != null) {
            BtnMat.SetColor("_EmissionColor", OrigEmColor);
        }
    }
}
