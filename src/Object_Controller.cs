/*
 * Drives mouse and touch interaction for one bone model. Start matches the object's name against
 * Vars.Bones, which makes the bone interactive, or else Vars.CompBones, which leaves it read-only.
 * It also caches UI references and a brighter emission color. In DisplayMode, hovering or tapping
 * selects the bone by highlighting it or its group and writing its name to the info text box;
 * leaving or tapping again deselects it. Double clicks, counted by DoubleClicked and cleared by
 * LateUpdate, change the displayed level or focus the clicked part and switch to AnimationMode.
 * State is shared through the static Vars: LastActiveBone, DispPart, DisplayLevel, SelectionLevel
 * and ToolTipText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using General_Definitions;

public class Object_Controller : MonoBehaviour {
    /// <summary>
    /// Record whose Name equals this object's name. It stays null when neither bone array has a
    /// match.
    /// </summary>
    private General_Definitions.ClsBoneInf ThisBone;

    /// <summary>
    /// Ancestor of ThisBone at Vars.SelectionLevel, or ThisBone itself. It is set only by
    /// DetermineCurrentLevelParentBone, so the double-click and deselect paths that read it rely on
    /// a selection having run first.
    /// </summary>
    private General_Definitions.ClsBoneInf CurLevelParentBone;

    private GameObject MainCam;
    private GameObject SecondCam;

    private UI_PinController PinController;
    private UI_TreeViewController TreeViewController;
    private GameObject textBoxInfObj;
    private Text textBoxInf;

    /// <summary>
    /// Press counts since the first press of a pair, with the time of that first press.
    /// DoubleClicked advances them, and LateUpdate zeroes them after 0.5 s.
    /// </summary>
    private int LeftClicked = 0;
    private float LeftClickTime = 0f;
    private int RightClicked = 0;
    private float RightClickTime = 0f;
    private bool touchEnded = false;

    private string origTextBoxInf = "";
    private Color OrigEmColor;
    private Color ShineEmColor;
    /// <summary>
    /// -1 means no double click, 0 a left or touch double click, and 1 a right double click.
    /// </summary>
    private int DoubleClickType = -1;

    /// <summary>
    /// Cleared only for matches in Vars.Bones, so comparison bones get colors but ignore every
    /// mouse callback.
    /// </summary>
    private bool ReadOnly = true;

    void Start() {
        MainCam = GameObject.Find("Main Camera");
        SecondCam = GameObject.Find("Second Camera");

        GameObject PINCanvasObject;
        GameObject UI_Left_Canvas;

        int i;
        for (i = 0; i < General_Definitions.Vars.Bones.Length; i++) {
            if (General_Definitions.Vars.Bones[i].Name == gameObject.name) {
                ThisBone = General_Definitions.Vars.Bones[i];
                ReadOnly = false;
                // Setting i to the length ends the loop, so the first record with a duplicate name
                // wins.
                i = General_Definitions.Vars.Bones.Length;
            }
        }

        PINCanvasObject = GameObject.Find("PINCanvas");
        if (PINCanvasObject != null) {
            PinController = PINCanvasObject.GetComponent<UI_PinController>();
        }

        UI_Left_Canvas = GameObject.Find("UI_Left_Canvas");
        if (UI_Left_Canvas != null) {
            TreeViewController = UI_Left_Canvas.GetComponent<UI_TreeViewController>();
        }

        textBoxInfObj = GameObject.Find("TextBoxInf");
        if (textBoxInfObj != null) {
            textBoxInf = textBoxInfObj.GetComponent<Text>();
        }

        // Brightness is doubled and capped at 0.75. For example, value 0.3 shines at 0.6, 0.5 at
        // 0.75, and 0.9 also at 0.75.
        if (ThisBone != null) {
            Vector3 HSV = new Vector3();
            Renderer renderer = ThisBone.Object.GetComponent<Renderer>();

            // The shared material is stored on the record, so color changes made through the
            // record reach every renderer that shares it.
            ThisBone.BoneMat = renderer.sharedMaterial;
            OrigEmColor = ThisBone.BoneMat.GetColor("_EmissionColor");
            Color.RGBToHSV(OrigEmColor, out HSV.x, out HSV.y, out HSV.z);
            HSV.z = Funcs.MIN(0.75f, HSV.z * 2);
            ShineEmColor = Color.HSVToRGB(HSV.x, HSV.y, HSV.z);
        } else {
            // Fallback to the comparison bones. ReadOnly stays true here.
            for (i = 0; i < General_Definitions.Vars.CompBones.Length; i++) {
                if (General_Definitions.Vars.CompBones[i].Name == gameObject.name) {
                    ThisBone = General_Definitions.Vars.CompBones[i];
                    i = General_Definitions.Vars.CompBones.Length;
                }
            }

            if (ThisBone != null) {
                Vector3 HSV = new Vector3();
                Renderer renderer = ThisBone.Object.GetComponent<Renderer>();

                ThisBone.BoneMat = renderer.sharedMaterial;
                OrigEmColor = ThisBone.BoneMat.GetColor("_EmissionColor");
                Color.RGBToHSV(OrigEmColor, out HSV.x, out HSV.y, out HSV.z);
                HSV.z = Funcs.MIN(0.75f, HSV.z * 2);
                ShineEmColor = Color.HSVToRGB(HSV.x, HSV.y, HSV.z);
            } else
                Debug.Log("Karşılaştırma kemiği bulunamadı...");
        }
    }

    //Mouse's over a bone
    void OnMouseOver() {
        if (ReadOnly)
            return;

        // In EditMode, each frame the pointer is over the bone, the active pin's marker object
        // jumps to the point under the cursor that the main camera's ray hits.
        if (General_Definitions.Vars.PlayMode == General_Definitions.PlayModes.EditMode) {
            GameObject PinObject;
            PinObject = GameObject.Find(General_Definitions.Vars.ActivePin.PinPointName);

            if (PinObject != null) {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                    PinObject.transform.position = hit.point;

                return;
            }
        } //Admin Mode bitiş
        else if (General_Definitions.Vars.PlayMode == General_Definitions.PlayModes.DisplayMode) {

            // A touch ending on this bone toggles selection. Another bone's selection moves here,
            // and a second tap on the same bone clears it. The double-tap check runs on every
            // frame that has a touch.
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                    if (General_Definitions.Vars.LastActiveBone != null) {
                        if (General_Definitions.Vars.LastActiveBone != ThisBone) {
                            DeSelectOperations();
                            SelectionOperations(ThisBone);
                            General_Definitions.Vars.LastActiveBone = ThisBone;
                        } else {
                            DeSelectOperations();
                            General_Definitions.Vars.LastActiveBone = null;
                        }
                    } else {
                        SelectionOperations(ThisBone);
                        General_Definitions.Vars.LastActiveBone = ThisBone;
                    }
                }
                
                DoubleClickOperations();
            }
            else if (!General_Definitions.Vars.touchHasControl) {
                // Mouse path, skipped while touch has control. Hovering selects the bone, and
                // unlike touch it never deselects; OnMouseExit does that.
                if (General_Definitions.Vars.LastActiveBone != null) {
                    if (General_Definitions.Vars.LastActiveBone != ThisBone) {
                        DeSelectOperations();
                        SelectionOperations(ThisBone);
                        General_Definitions.Vars.LastActiveBone = ThisBone;
                    }
                } else {
                    SelectionOperations(ThisBone);
                    General_Definitions.Vars.LastActiveBone = ThisBone;
                }

                DoubleClickOperations();
            }
        }
    }

    void OnMouseExit() {
        if (ReadOnly)
            return;

        // Skipped while touch has control, so a tapped selection survives the pointer leaving.
        if (!General_Definitions.Vars.touchHasControl) {
            DeSelectOperations();
            General_Definitions.Vars.LastActiveBone = null;
        }
    }

    /// <summary>
    /// Clears LastActiveBone, so the next hover frame selects again from scratch. The highlight and
    /// tooltip are also cleared before the view changes.
    /// </summary>
    void DoubleClickOperations() {
        DoubleClickType = DoubleClicked();
        if (DoubleClickType != -1) {
            General_Definitions.Vars.LastActiveBone = null;

            if (General_Definitions.Vars.ActivePin != null)
                General_Definitions.Vars.ActivePin.DeActivate();

            DeSelectOperations();

            if (General_Definitions.Vars.SelectionType == SelectionTypes.Hierarchical_Selection) {
                // A left double click on a bone deeper than the displayed level descends.
                // DetermineActivityOfBones(true) makes CurLevelParentBone the displayed part, and
                // the current main and second camera positions are then stored on that part's
                // parent and the parent's ComparedBone.
                if (DoubleClickType == 0 && ThisBone.Level > General_Definitions.Vars.DisplayLevel) //What to do when doubleclicked
                {
                    General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.AnimationMode;

                    //Olduğu yerde kalmasını sağlayacak Çalışıyor
                    DetermineActivityOfBones(true);

                    General_Definitions.Vars.ChangeCamPos = true;

                    CurLevelParentBone.Parent.CameraPosition = MainCam.transform.position;
                    CurLevelParentBone.Parent.ComparedBone.CameraPosition = SecondCam.transform.position;
                    General_Definitions.Vars.NavDir = General_Definitions.NavDirection.Down; //Aşağı doğru bir hareket olduğu için eklendi. 
                } else if (DoubleClickType == 1 && General_Definitions.Vars.DisplayLevel != 1) {
                    General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.AnimationMode;

                    DetermineActivityOfBones(false);
                    ////Bir üstüne gitsin diye eklenen satır
                    ThisBone.CameraPosition = Vector3.zero;
                    General_Definitions.Vars.ChangeCamPos = true;
                    General_Definitions.Vars.NavDir = General_Definitions.NavDirection.Up; //Bir üst seviyeye doğru bir hareket olduğu için eklendi. 
                }
            } else {
                // Without hierarchical selection, any double click focuses this bone. For example,
                // a level-2 bone sets DisplayLevel to 2 and SelectionLevel to 3, and then the tree
                // view is rebuilt for it.
                HideAllBones();
                DisplaySelectedBones(ThisBone);

                ThisBone.Object.SetActive(true);

                ThisBone.SetToOriginalColor();
                if (ThisBone.ComparedBone != null && ThisBone.ComparedBone.BoneMat != null && General_Definitions.Vars.ShowRightPanel)
                    ThisBone.ComparedBone.SetToOriginalColor();

                General_Definitions.Vars.DispPart = ThisBone;
                General_Definitions.Vars.DisplayLevel = ThisBone.Level;
                General_Definitions.Vars.SelectionLevel = General_Definitions.Vars.DisplayLevel + 1;

                TreeViewController.PopulizeTreeViewPanel(General_Definitions.Vars.DispPart);

                General_Definitions.Vars.ChangeCamPos = true;

                General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.AnimationMode;
            }

            DoubleClickType = -1;
        }
    }

    /// <summary>
    /// Highlights and names the selection. The Bone argument is not read; ThisBone is used
    /// throughout.
    /// </summary>
    public void SelectionOperations(General_Definitions.ClsBoneInf Bone) {
        Debug.Log(ThisBone.LatineName + " için seçim Yapıldı");

        if (General_Definitions.Vars.SelectionType == SelectionTypes.Hierarchical_Selection) {
            // ToolTipText serves as a "selection shown" marker: highlighting runs only while it is
            // empty, and DeSelectOperations empties it. For languages other than Turkish and
            // English it stays empty, so the text box is blanked.
            if (General_Definitions.Vars.ToolTipText == "") {
                SelectCurrentLevelBones();

                if (General_Definitions.Vars.Language == Languages.Turkish)
                    General_Definitions.Vars.ToolTipText =
                      CurLevelParentBone.LatineName;
                else if (General_Definitions.Vars.Language == Languages.English)
                    General_Definitions.Vars.ToolTipText =
                      CurLevelParentBone.EngName;

                textBoxInf.text = General_Definitions.Vars.ToolTipText;
            }

            // Repeats the level change that DoubleClickOperations makes for the stored
            // DoubleClickType, and first clears the group's highlight.
            if (DoubleClickType != -1) {
                if (General_Definitions.Vars.ActivePin != null)
                    General_Definitions.Vars.ActivePin.DeActivate();

                if (DoubleClickType == 0 && ThisBone.Level > General_Definitions.Vars.DisplayLevel) //What to do when doubleclicked
                {
                    General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.AnimationMode;

                    DeSelectCurrentLevelBones();

                    //Olduğu yerde kalmasını sağlayacak Çalışıyor
                    DetermineActivityOfBones(true);

                    General_Definitions.Vars.ChangeCamPos = true;

                    CurLevelParentBone.Parent.CameraPosition = MainCam.transform.position;
                    CurLevelParentBone.Parent.ComparedBone.CameraPosition = SecondCam.transform.position;
                    General_Definitions.Vars.NavDir = General_Definitions.NavDirection.Down; //Aşağı doğru bir hareket olduğu için eklendi. 
                } else if (DoubleClickType == 1 && General_Definitions.Vars.DisplayLevel != 1) {
                    General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.AnimationMode;

                    DeSelectCurrentLevelBones();

                    DetermineActivityOfBones(false);
                    ////Bir üstüne gitsin diye eklenen satır
                    ThisBone.CameraPosition = Vector3.zero;
                    General_Definitions.Vars.ChangeCamPos = true;
                    General_Definitions.Vars.NavDir = General_Definitions.NavDirection.Up; //Bir üst seviyeye doğru bir hareket olduğu için eklendi. 
                }
            }
        } else {
            //Eğer Gövde veya sub bonelar var ise rengi değişecek yoksa değişmeyecek
            if (General_Definitions.Vars.DispPart.BoneType
                            == General_Definitions.BoneTypes.GroupOfBone)
            {
                // Reached only when the displayed part is a group. A single compared bone shines
                // itself, while a compared group shines each of its direct sub bones instead.
                ThisBone.SetToShineColor();
                if (ThisBone.ComparedBone != null && General_Definitions.Vars.ShowRightPanel) {
                    if (ThisBone.ComparedBone.BoneType
                        == General_Definitions.BoneTypes.SingleBone)
                        ThisBone.ComparedBone.SetToShineColor();
                    else {
                        foreach (General_Definitions.ClsBoneInf SubBone
                         in ThisBone.ComparedBone.SubBones)
                            SubBone.SetToShineColor();
                    }
                }

                if (General_Definitions.Vars.Language == Languages.Turkish)
                    General_Definitions.Vars.ToolTipText =
                    ThisBone.LatineName;
                else if (General_Definitions.Vars.Language == Languages.English)
                    General_Definitions.Vars.ToolTipText =
                      ThisBone.EngName;

                textBoxInf.text = General_Definitions.Vars.ToolTipText;
            }

            // Same focusing steps as the non-hierarchical branch of DoubleClickOperations, with
            // pins hidden first.
            if (DoubleClickType != -1) {
                HideAllBones();
                DisplaySelectedBones(ThisBone);

                if (General_Definitions.Vars.ActivePin != null)
                    General_Definitions.Vars.ActivePin.DeActivate();

                ThisBone.Object.SetActive(true);

                ThisBone.SetToOriginalColor();
                if (ThisBone.ComparedBone != null && ThisBone.ComparedBone.BoneMat != null && General_Definitions.
                  Vars.ShowRightPanel)
                    ThisBone.ComparedBone.SetToOriginalColor();

                General_Definitions.Vars.DispPart = ThisBone;
                General_Definitions.Vars.DisplayLevel = ThisBone.Level;
                General_Definitions.Vars.SelectionLevel = General_Definitions.Vars.DisplayLevel + 1;

                TreeViewController.PopulizeTreeViewPanel(General_Definitions.Vars.DispPart);

                General_Definitions.Vars.ChangeCamPos = true;

                General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.AnimationMode;
            }
        }
    }

    /// <summary>
    /// Empties the tooltip and shows the animal's name again, in Latin for Turkish and in English
    /// otherwise.
    /// </summary>
    public void DeSelectOperations() {
        General_Definitions.Vars.ToolTipText = "";
        if (General_Definitions.Vars.Language == Languages.Turkish)
            textBoxInf.text = General_Definitions.Vars.CurrAnimal.LatineName;
        else
            textBoxInf.text = General_Definitions.Vars.CurrAnimal.EngName;


        // Highlight colors are reset only in DisplayMode; in other modes only the text changes.
        if (General_Definitions.Vars.PlayMode == General_Definitions.PlayModes.DisplayMode)
            General_Definitions.Vars.DispPart.DeSelectAllSubBones();
    }

    //Bu komut Mevcut (display level) bir üstteki gövde veya uzva ters bir olarak tüm kemikleri set eder.
    public void DisplaySelectedBones(General_Definitions.ClsBoneInf CurBone) {
        // A single bone shows itself and its compared bone. A group shows only its direct sub
        // bones of single type that are hidden, nested groups included only through those
        // children. The group branch reads ComparedBone.SubBones, so it needs a compared group.
        if (CurBone.BoneType == General_Definitions.BoneTypes.SingleBone) {
            CurBone.Object.SetActive(true);
            if (CurBone.ComparedBone != null) {
                if (CurBone.ComparedBone.Object != null)
                    CurBone.ComparedBone.Object.SetActive(true);
            }
        } else {
            for (int i = 0; i < CurBone.SubBones.Length; i++) {
                if (CurBone.SubBones[i].BoneType == General_Definitions.BoneTypes.SingleBone && CurBone.SubBones[i].Object.
                                                   activeSelf == false)
                    CurBone.SubBones[i].Object.SetActive(true);
            }

            for (int i = 0; i < CurBone.ComparedBone.SubBones.Length; i++) {
                if (CurBone.ComparedBone.SubBones[i].BoneType ==
                    General_Definitions.BoneTypes.SingleBone &&
                    CurBone.ComparedBone.SubBones[i].Object.activeSelf == false)
                    CurBone.ComparedBone.SubBones[i].Object.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the displayed part's pins and deactivates every active single bone in both arrays;
    /// group records are left as they are. This runs before DispPart changes, so the old part's
    /// pins are the ones hidden.
    /// </summary>
    public void HideAllBones() {
        foreach (General_Definitions.ClsPinInf Pin in General_Definitions.Vars.DispPart.Pins)
            Pin.HidePin();

        for (int i = 0; i < General_Definitions.Vars.Bones.Length; i++) {
            if (General_Definitions.Vars.Bones[i].BoneType == General_Definitions.BoneTypes.SingleBone &&
                General_Definitions.Vars.Bones[i].Object.activeSelf == true)
                General_Definitions.Vars.Bones[i].Object.SetActive(false);
        }

        for (int i = 0; i < General_Definitions.Vars.CompBones.Length; i++) {
            if (General_Definitions.Vars.CompBones[i].BoneType == General_Definitions.BoneTypes.SingleBone &&
                General_Definitions.Vars.CompBones[i].Object.activeSelf == true)
                General_Definitions.Vars.CompBones[i].Object.SetActive(false);
        }
    }

    /// <summary>
    /// Pins are hidden before DispPart moves, so the old part's pins are the ones removed. Both
    /// levels then shift by one: DisplayLevel 1 and SelectionLevel 2 become 2 and 3 going down. In
    /// admin mode the pin panel is rebuilt, and filled only when the new part has pins; otherwise
    /// the tree view is rebuilt.
    /// </summary>
    void DetermineActivityOfBones(bool IncreaseDisplayLevel) {
        foreach (General_Definitions.ClsPinInf Pin in General_Definitions.Vars.DispPart.Pins)
            Pin.HidePin();


        if (IncreaseDisplayLevel) {
            General_Definitions.Vars.DispPart = CurLevelParentBone;
            General_Definitions.Vars.DisplayLevel++;
            General_Definitions.Vars.SelectionLevel++;
        } else {
            General_Definitions.Vars.DispPart = General_Definitions.Vars.DispPart.Parent;
            General_Definitions.Vars.DisplayLevel--;
            General_Definitions.Vars.SelectionLevel--;
        }

        HideAllBones();
        DisplaySelectedBones(General_Definitions.Vars.DispPart);

        if (General_Definitions.Vars.AdminMode) {
            PinController.DeletePins();
            if (General_Definitions.Vars.DispPart.Pins.Length != 0)
                PinController.PopulizePinPanel();
        } else
            TreeViewController.PopulizeTreeViewPanel(General_Definitions.Vars.DispPart);
    }

    /// <summary>
    /// Walks up from the parent until a Level equals SelectionLevel. For example, a level-4 bone
    /// with SelectionLevel 2 passes its level-3 parent and stops at the level-2 ancestor. A bone at
    /// or above that level is its own group. The walk relies on such an ancestor existing.
    /// </summary>
    void DetermineCurrentLevelParentBone() {
        CurLevelParentBone = ThisBone.Parent;
        if (ThisBone.Level > General_Definitions.Vars.SelectionLevel) {
            while (CurLevelParentBone.Level != General_Definitions.Vars.SelectionLevel)
                CurLevelParentBone = CurLevelParentBone.Parent;
        } else
            CurLevelParentBone = ThisBone;
    }

    void SelectCurrentLevelBones() {
        DetermineCurrentLevelParentBone();

        // Highlighting happens only for bones deeper than the displayed level. A group with no sub
        // bones lights just this bone; otherwise every direct sub bone of the group lights.
        // Compared bones light only when the right panel is shown and they have a material.
        if (ThisBone.Level > General_Definitions.Vars.DisplayLevel) {
            if (CurLevelParentBone.SubBones.Length == 0) {
                ThisBone.SetToShineColor();
                if (ThisBone.ComparedBone != null && ThisBone.ComparedBone.BoneMat != null && General_Definitions.
                  Vars.ShowRightPanel)
                    ThisBone.ComparedBone.SetToShineColor();
            } else {
                foreach (General_Definitions.ClsBoneInf Bone in CurLevelParentBone.SubBones) {
                    Bone.SetToShineColor();
                    if (Bone.ComparedBone != null && Bone.ComparedBone.BoneMat != null && General_Definitions.Vars.
                      ShowRightPanel)
                        Bone.ComparedBone.SetToShineColor();
                }
            }
        }

        if (General_Definitions.Vars.Language == Languages.Turkish)
            General_Definitions.Vars.ToolTipText =
            CurLevelParentBone.LatineName;
        else if (General_Definitions.Vars.Language == Languages.English)
            General_Definitions.Vars.ToolTipText =
              CurLevelParentBone.EngName;
    }

    /// <summary>
    /// Restores colors on the animal's top-level bones, and only for those flagged SetToOrigColor.
    /// </summary>
    void DeSelectAllBones() {
        foreach (General_Definitions.ClsBoneInf Bone in General_Definitions.Vars.CurrAnimal.SubBones) {
            if (Bone.SetToOrigColor)
                Bone.SetToOriginalColor();

            if (Bone.ComparedBone != null) {
                if (Bone.ComparedBone.SetToOrigColor && General_Definitions.Vars.ShowRightPanel)
                    Bone.ComparedBone.SetToOriginalColor();
            }
        }


        General_Definitions.Vars.ToolTipText = "";
    }

    void DeSelectCurrentLevelBones() {
        // This component's cached OrigEmColor is written straight into each material rather than
        // through SetToOriginalColor, so every sibling gets this bone's original emission.
        if (CurLevelParentBone.SubBones.Length == 0) {
            ThisBone.BoneMat.SetColor("_EmissionColor", OrigEmColor);
            if (ThisBone.ComparedBone != null && ThisBone.ComparedBone.BoneMat != null && General_Definitions.Vars.
              ShowRightPanel)
                ThisBone.ComparedBone.BoneMat.SetColor("_EmissionColor", OrigEmColor);
        } else {
            foreach (General_Definitions.ClsBoneInf Bone in CurLevelParentBone.SubBones) {
                Bone.BoneMat.SetColor("_EmissionColor", OrigEmColor);
                if (Bone.ComparedBone != null && Bone.ComparedBone.BoneMat != null && General_Definitions.Vars.
                  ShowRightPanel)
                    Bone.ComparedBone.BoneMat.SetColor("_EmissionColor", OrigEmColor);
            }
        }

        General_Definitions.Vars.ToolTipText = "";

        // Outside admin mode, the group's tree-view label returns to normal weight.
        if (!General_Definitions.Vars.AdminMode)
            CurLevelParentBone.TreeViewButton.gameObject.GetComponentInChildren<Text>().
              fontStyle = FontStyle.Normal;
    }

    void LateUpdate() {
        if (ReadOnly)
            return;

        // Outside AnimationMode, a count older than 0.5 s is dropped. For example, a lone press at
        // 3.0 s is cleared once 3.5 s has passed, so it cannot pair with a later one.
        if (General_Definitions.Vars.PlayMode != General_Definitions.PlayModes.AnimationMode) {
            if (LeftClicked != 0) {
                if ((Time.time - LeftClickTime) > 0.5f) {
                    LeftClicked = 0;
                    LeftClickTime = 0;
                }
            }
            if (RightClicked != 0) {
                if ((Time.time - RightClickTime) > 0.5f) {
                    RightClicked = 0;
                    RightClickTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Counts only on frames when the mouse is over this bone in DisplayMode, since only
    /// DoubleClickOperations calls it. Touch overrides the mouse: a tap count of 2 or more returns
    /// 0 on every such frame. For the mouse, presses at 1.00 s and 1.20 s return 0. A second press
    /// at 1.30 s fails the 0.25 s window and waits for LateUpdate's reset. Right presses return 1
    /// the same way.
    /// </summary>
    int DoubleClicked() {
        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).tapCount >= 2)
                return 0;
        } else {
            if (Input.GetMouseButtonDown(0)) {
                LeftClicked++;
                if (LeftClicked == 1) {
                    LeftClickTime = Time.time;
                }
            }

            if (LeftClicked >= 2) {
                if ((Time.time - LeftClickTime) < 0.25f) {
                    LeftClicked = 0;
                    LeftClickTime = 0;
                    return 0;
                }
            }

            if (Input.GetMouseButtonDown(1)) {
                RightClicked++;
                if (RightClicked == 1) {
                    RightClickTime = Time.time;
                }
            }

            if (RightClicked >= 2) {
                if ((Time.time - RightClickTime) < 0.25f) {
                    RightClicked = 0;
                    RightClickTime = 0;
                    return 1;
                }
            }
        }

        return -1;
    }
}
