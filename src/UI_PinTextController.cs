/*
 * Creates, shows and arranges the screen labels and 3D markers for the pins of the part in
 * Vars.DispPart. AddPinTextAndPoints must run first: it makes one hidden marker plus a hidden left
 * and right label for every added pin, and the part's AllPinsAdded flag stops it from running
 * twice. PopulizePinTextPanels then switches on only the pins that are on screen and not hidden
 * behind a collider. It sorts them into four screen quarters by viewport position and passes each
 * group to a layout method. Each layout method reparents the labels into its corner panel in an
 * order chosen by angle. DisablePinTexts destroys the created objects by tag.
 */
using UnityEngine;
using General_Definitions;

public class UI_PinTextController : MonoBehaviour
{
    public GameObject PINText_Left;                         // Left PIN Texts that are connected through lines
    public GameObject PINText_Right;                        // Right PIN Texts that are connected through lines
    public GameObject PINPoint;                             // PIN point that shows PIN major source
    public RectTransform PINTextPanel_Left_Top;             // Left Top Pin Animation Panel
    public RectTransform PINTextPanel_Left_Bottom;          // Left Bottom Pin Animation Panel
    public RectTransform PINTextPanel_Right_Top;            // Right Top Pin Animation Panel
    public RectTransform PINTextPanel_Right_Bottom;         // Right Bottom Pin Animation Panel
    /// <summary>
    /// The linecast in PopulizePinTextPanels starts at this object's position, but every screen
    /// projection in this class uses Camera.main.
    /// </summary>
    public GameObject MainCam;                              // The main camera of VisAnaTool

    // The function locates all PIN Texts and PIN points in places
    public void AddPinTextAndPoints()
    {
        // An empty pin array returns before AllPinsAdded is set, so a later call with pins still
        // creates their objects.
        if (Vars.DispPart.AllPinsAdded || Vars.DispPart.Pins.Length == 0)
            return;

        // Divides by the part's Level and multiplies it into the prefab's own scale: with Level 4
        // the marker ends up a quarter of its prefab size on every axis.
        Vector3 NewScale = new Vector3(1f / Vars.DispPart.Level, 1f / Vars.DispPart.Level, 1f / Vars.DispPart.Level);
        
        foreach (ClsPinInf pin in Vars.DispPart.Pins)
        {
            // Pins not marked Added get no marker or labels, and PopulizePinTextPanels skips them
            // by the same check.
            if (pin.Added)
            {
                GameObject CreatedPinPoint = Instantiate(PINPoint);
                CreatedPinPoint.transform.position = pin.WorldPosition;
                CreatedPinPoint.transform.localScale = Vector3.Scale(CreatedPinPoint.transform.localScale, NewScale);
                pin.PinPointName = CreatedPinPoint.name = "PinPoint_" + pin.ID.ToString();
                // Every object starts inactive, and PopulizePinTextPanels switches on only the
                // visible ones.
                CreatedPinPoint.SetActive(false);
                pin.PinPoint = CreatedPinPoint;

                GameObject CreatedLeftPINText = Instantiate(PINText_Left);
                // UI_PinTextAnimation compares its Parent's name against these
                // "LeftPinTxt_"/"RightPinTxt_" plus ID names to find its pin.
                CreatedLeftPINText.name = "LeftPinTxt_" + pin.ID.ToString();
                CreatedLeftPINText.SetActive(false);
                pin.LeftPinText = CreatedLeftPINText;

                GameObject CreatedRightPINText = Instantiate(PINText_Right);
                CreatedRightPINText.name = "RightPinTxt_" + pin.ID.ToString();
                CreatedRightPINText.SetActive(false);
                pin.RightPinText = CreatedRightPINText;
            }
        }
        Vars.DispPart.AllPinsAdded = true;
        Vars.DispPart.ChangePinLabels();
    }

    // The function populizes all four different PIN Texts panels in screen
    public void PopulizePinTextPanels()
    {
        // In animation or edit mode, with pin texts turned off, or with no pins, the method
        // returns before touching anything, so the objects keep their last state.
        if (!Vars.ShowPinTexts || Vars.DispPart.Pins.Length == 0 || (Vars.PlayMode == PlayModes.AnimationMode || Vars.PlayMode == PlayModes.EditMode))
            return;
        // Under Unity's bit-mask rule, 256 is 1 << 8, so the linecast only reports colliders on
        // layer 8.
        int layermask = 256;

        Vector3 viewportPosition;
        Vector3 center;
        center = new Vector3(0.5f, 0.5f, 0.0f);
        ClsPinInf[] LeftTopPanelPins = new ClsPinInf[0];
        ClsPinInf[] LeftBottomPanelPins = new ClsPinInf[0];
        ClsPinInf[] RightTopPanelPins = new ClsPinInf[0];
        ClsPinInf[] RightBottomPanelPins = new ClsPinInf[0];
        GameObject[] LeftTopPanelPinTexts = new GameObject[0];
        GameObject[] LeftBottomPanelPinTexts = new GameObject[0];
        GameObject[] RightTopPanelPinTexts = new GameObject[0];
        GameObject[] RightBottomPanelPinTexts = new GameObject[0];

        // Runs before the loop, and the loop switches back on only the label and marker of each
        // pin that passes the checks.
        Vars.DispPart.HideAllPins();
        foreach (ClsPinInf pin in Vars.DispPart.Pins)
        {
            if (pin.Added)
            {
                // A point 1% of the way from the pin to the camera. For a pin 10 units away it
                // lies 0.1 units in front of the pin, so the linecast ends just short of the pin's
                // own position.
                Vector3 TargetPosition = Vector3.Lerp(pin.WorldPosition, MainCam.transform.position, 0.01f);
                viewportPosition = Camera.main.WorldToViewportPoint(pin.WorldPosition);
                // A pin counts as on screen when both viewport coordinates fall within 0 to 1, as
                // judged by Funcs.IsBetween.
                pin.ShowLink = Funcs.IsBetween(viewportPosition.x, 0, 1) && Funcs.IsBetween(viewportPosition.y, 0, 1);
                pin.ShowLink = pin.ShowLink && !Physics.Linecast(MainCam.transform.position, TargetPosition, layermask);

                if (pin.ShowLink)
                {
                    // The split is at 0.5. For example, (0.3, 0.7) goes to Left_Top and (0.6, 0.2)
                    // goes to Right_Bottom. x of exactly 0.5 counts as left, and y of exactly 0.5
                    // counts as bottom.
                    if (viewportPosition.x <= center.x && viewportPosition.y > center.y)
                    {
                        pin.LocatedPanel = PinTextLocatedPanel.Left_Top;
                        pin.LeftPinText.SetActive(true);
                        Funcs.PushBack(ref LeftTopPanelPins, pin);
                        Funcs.PushBack(ref LeftTopPanelPinTexts, pin.LeftPinText);
                    }
                    else if (viewportPosition.x <= center.x && viewportPosition.y <= center.y)
                    {
                        pin.LocatedPanel = PinTextLocatedPanel.Left_Bottom;
                        pin.LeftPinText.SetActive(true);
                        Funcs.PushBack(ref LeftBottomPanelPins, pin);
                        Funcs.PushBack(ref LeftBottomPanelPinTexts, pin.LeftPinText);
                    }
                    else if (viewportPosition.y > center.y)
                    {
                        pin.LocatedPanel = PinTextLocatedPanel.Right_Top;
                        pin.RightPinText.SetActive(true);
                        Funcs.PushBack(ref RightTopPanelPins, pin);
                        Funcs.PushBack(ref RightTopPanelPinTexts, pin.RightPinText);
                    }
                    else
                    {
                        pin.LocatedPanel = PinTextLocatedPanel.Right_Bottom;
                        pin.RightPinText.SetActive(true);
                        Funcs.PushBack(ref RightBottomPanelPins, pin);
                        Funcs.PushBack(ref RightBottomPanelPinTexts, pin.RightPinText);
                    }
                    pin.PinPoint.SetActive(true);
                }
            }
        }
        // Each group's pin array and label array were filled in step, so index k refers to the
        // same pin in both.
        DetermineTopPanelLayout(ref LeftTopPanelPins, ref LeftTopPanelPinTexts, PINTextPanel_Left_Top);
        DetermineLeftBottomPanelLayout(ref LeftBottomPanelPins, ref LeftBottomPanelPinTexts);
        DetermineTopPanelLayout(ref RightTopPanelPins, ref RightTopPanelPinTexts, PINTextPanel_Right_Top);
        DetermineRightBottomPanelLayout(ref RightBottomPanelPins, ref RightBottomPanelPinTexts);
    }

    // The function finds the best (nearest) order of an upper panel, left or right, and
    // visualizes its order. So, the lines over 3d model will not cross
    private void DetermineTopPanelLayout(ref ClsPinInf[] TopPanelPins, ref GameObject[] TopPanelPinTexts, RectTransform Panel)
    {
        // Marks pins already given a slot, so no pin can take two slots.
        bool[] PresentPins = new bool[TopPanelPins.Length];
        Funcs.FillArray(ref PresentPins, false);

        Vector3 pos = Camera.main.WorldToScreenPoint(Panel.position);
        // There are as many slots as pins, and each slot takes one unused pin, so every label in
        // the group is placed once. An empty group does nothing.
        for (int i = 0; i < TopPanelPins.Length; i++)
        {
            int PinIndex = -1;
            float newX = pos.x;
            // Slots run downward from the panel's screen position, 35 pixels apart. Slot 0 is 20
            // below, slot 1 is 55 and slot 2 is 90.
            float newY = pos.y - (5 + (i * 35 + 15));
            Vector2 newPos = new Vector2(newX, newY);
            float minAngle = float.MaxValue;
            for (int k = 0; k < TopPanelPins.Length; k++)
            {
                if (!PresentPins[k])
                {
                    ClsPinInf pin = TopPanelPins[k];
                    Vector3 pin2dPoint = Camera.main.WorldToScreenPoint(pin.WorldPosition);
                    // The angle in degrees between straight up and the direction from the slot to
                    // the pin. The pin most nearly above the slot wins it, which keeps the
                    // connecting lines from crossing.
                    float angle = Vector2.Angle(new Vector2(pin2dPoint.x, pin2dPoint.y) - newPos, Vector2.up);
                    // Any finite angle is below float.MaxValue, so while an unused pin remains,
                    // PinIndex is set.
                    if (angle < minAngle)
                    {
                        minAngle = angle;
                        PinIndex = k;
                    }
                }
            }
            PresentPins[PinIndex] = true;
            // Passing false keeps the label's local layout values rather than its world position
            // when it moves under the panel.
            TopPanelPinTexts[PinIndex].transform.SetParent(Panel.transform, false);
            // Sibling order matches slot order, so the pin picked for the highest slot comes first
            // among the panel's children.
            TopPanelPinTexts[PinIndex].transform.SetSiblingIndex(i);
        }
    }

    // The function finds the best (nearest) order of lowest left panel and visualizes
    // its order. So, the lines over 3d model will not cross
    private void DetermineLeftBottomPanelLayout(ref ClsPinInf[] LeftBottomPanelPins, ref GameObject[] LeftBottomPanelPinTexts)
    {
        bool[] PresentPins = new bool[LeftBottomPanelPins.Length];
        Funcs.FillArray(ref PresentPins, false);

        RectTransform rectTransform = PINTextPanel_Left_Bottom.GetComponent<RectTransform>();
        Vector3 pos = Camera.main.WorldToScreenPoint(rectTransform.position);
        for (int i = 0; i < LeftBottomPanelPins.Length; i++)
        {
            int PinIndex = -1;
            float newX = pos.x;
            // Bottom panels mirror the top layout: slots climb upward from the panel, 20, 55, 90
            // pixels above it.
            float newY = pos.y + (5 + (i * 35 + 15));
            Vector2 newPos = new Vector2(newX, newY);
            float minAngle = float.MaxValue;
            for (int k = 0; k < LeftBottomPanelPins.Length; k++)
            {
                if (!PresentPins[k])
                {
                    ClsPinInf pin = LeftBottomPanelPins[k];
                    Vector3 pin2dPoint = Camera.main.WorldToScreenPoint(pin.WorldPosition);
                    // Measured from straight down, because the pins of a bottom panel lie above
                    // its slots.
                    float angle = Vector2.Angle(new Vector2(pin2dPoint.x, pin2dPoint.y) - newPos, -Vector2.up);
                    if (angle < minAngle)
                    {
                        minAngle = angle;
                        PinIndex = k;
                    }
                }
            }
            PresentPins[PinIndex] = true;
            LeftBottomPanelPinTexts[PinIndex].transform.SetParent(PINTextPanel_Left_Bottom.transform, false);
            // Requests indices Length, Length-1, ..., 1. This is the reverse of the top panels, so
            // the pin chosen for the lowest slot is asked for the highest index, and later picks
            // are placed before it.
            LeftBottomPanelPinTexts[PinIndex].transform.SetSiblingIndex(LeftBottomPanelPins.Length - i);
        }
    }

    // The function finds the best (nearest) order of lowest right panel and visualizes
    // its order. So, the lines over 3d model will not cross
    private void DetermineRightBottomPanelLayout(ref ClsPinInf[] RightBottomPanelPins, ref GameObject[] RightBottomPanelPinTexts)
    {
        bool[] PresentPins = new bool[RightBottomPanelPins.Length];
        Funcs.FillArray(ref PresentPins, false);

        RectTransform rectTransform = PINTextPanel_Right_Bottom.GetComponent<RectTransform>();
        Vector3 pos = Camera.main.WorldToScreenPoint(rectTransform.position);
        for (int i = 0; i < RightBottomPanelPins.Length; i++)
        {
            int PinIndex = -1;
            float newX = pos.x;
            float newY = pos.y + (5 + (i * 35 + 15));
            Vector2 newPos = new Vector2(newX, newY);            
            float minAngle = float.MaxValue;
            for (int k = 0; k < RightBottomPanelPins.Length; k++)
            {
                if (!PresentPins[k])
                {
                    ClsPinInf pin = RightBottomPanelPins[k];
                    Vector3 pin2dPoint = Camera.main.WorldToScreenPoint(pin.WorldPosition);                    
                    // Same rule as the left bottom panel: the unused pin closest to straight down
                    // from the slot wins it.
                    float angle = Vector2.Angle(new Vector2(pin2dPoint.x, pin2dPoint.y) - newPos, -Vector2.up);
                    if (angle < minAngle)
                    {
                        minAngle = angle;
                        PinIndex = k;
                    }
                }
            }
            PresentPins[PinIndex] = true;
            RightBottomPanelPinTexts[PinIndex].transform.SetParent(PINTextPanel_Right_Bottom.transform, false);
            RightBottomPanelPinTexts[PinIndex].transform.SetSiblingIndex(RightBottomPanelPins.Length - i);
        }
    }

    // The function destroys all texts and points
    public void DisablePinTexts()
    {
        // Objects are found by tag alone, so the three prefabs must carry these exact tags.
        // Destroy removes them at the end of the current frame, not at once.
        GameObject[] TextButtonsLeft = GameObject.FindGameObjectsWithTag("PINText(Left)Prefab");
        foreach (GameObject goButton in TextButtonsLeft)
            Destroy(goButton);

        GameObject[] TextButtonsRight = GameObject.FindGameObjectsWithTag("PINText(Right)Prefab");
        foreach (GameObject goButton in TextButtonsRight)
            Destroy(goButton);

        GameObject[] PointButtons = GameObject.FindGameObjectsWithTag("PINPointPrefab");
        foreach (GameObject goButton in PointButtons)
            Destroy(goButton);
    }
}
