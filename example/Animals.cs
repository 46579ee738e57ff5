/*
 * Builds the atlas scene entirely in code from the loaded bone data. It makes one box per drawn
 * bone, grouped per animal, then the cameras, a small direction cube seen by its own camera, and
 * the UI canvases. Every object is wired by hand to the controllers that use it, and the same Text
 * or camera is often handed to several of them so they share one instance. The depth of the bone
 * tree, found while the boxes are made, decides how many tree row templates are built afterwards.
 * Several parts are turned into prefabs or start hidden.
 */
using System;
using General_Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        // The bones of every animal in Vars.RetData, the cameras, the direction marker and the
        // panels: the left tree and tabs, the pin editor, the pin texts and the header.
        public static void BuildAnimals()
        {
            // Comes first so that hover handlers kept from the previous scene are dropped before
            // this scene registers its own through Commands.OnHover.
            Commands.NewScene();
            // The main camera takes the right 80% of the screen (x from 0.2, width 0.8) and the UI
            // camera the left 20%. The second camera starts with a width of 0, so it covers
            // nothing until its rect is changed.
            Camera main = MakeCamera("Main Camera", new Rect(0.2f, 0, 0.8f, 1), 0, new Vector3(10, 0, 0), Vector3.zero);
            // The tag lets Camera.main return this camera.
            main.gameObject.tag = "MainCamera";
            Camera_Controller cc = main.gameObject.AddComponent<Camera_Controller>();
            cc.MainCamera = main;
            cc.SecondCamera = MakeCamera("Second Camera", new Rect(1, 0, 0, 1), 0, new Vector3(10, 0, 0), Vector3.zero);
            cc.UICamera = MakeCamera("UI Camera", new Rect(0, 0, 0.2f, 1), 0, new Vector3(0, 500, 0), new Vector3(0, 600, 0));

            // One spot per animal group, 40 units apart along z; group i is placed at places[i].
            Vector3[] places = { new Vector3(0, 0, -60), new Vector3(0, 0, -20), new Vector3(0, 0, 20), new Vector3(0, 0, 60) };
            // Holds the deepest LEVEL over all bones and sizes the tree's template arrays below.
            // With no bones it stays 0, and one template of each kind is still made.
            int levels = 0;
            for (int i = 0; i < Vars.GroupNames.Length; i++)
            {
                GameObject group = new GameObject(Vars.GroupNames[i]);
                group.tag = "AnimalGroup";
                group.transform.position = places[i];
                foreach (DBInfBones bone in Vars.RetData.ListOfBones)
                {
                    // Taken over every bone, not only the boxed ones, and repeated for each group
                    // with the same result.
                    levels = Math.Max(levels, bone.LEVEL);
                    // Only bones with BONE_TYPE 1 whose CODE begins with the group's code get a
                    // box. Bones of other types still count towards the depth but are not drawn.
                    if (bone.BONE_TYPE == 1 && bone.CODE.StartsWith(Vars.GroupCodes[i]))
                    {
                        // The bounds are doubles and are narrowed to float for the box corners.
                        Vector3 min = new Vector3((float)bone.BONE_MIN_BOUND_X, (float)bone.BONE_MIN_BOUND_Y, (float)bone.BONE_MIN_BOUND_Z);
                        Vector3 max = new Vector3((float)bone.BONE_MAX_BOUND_X, (float)bone.BONE_MAX_BOUND_Y, (float)bone.BONE_MAX_BOUND_Z);
                        GameObject part = MakeBox(bone.Name, group.transform, min, max, true);
                        // The tag and layer 8 mark the clickable bone boxes, and each box gets its
                        // own Object_Controller.
                        part.tag = "Player";
                        part.layer = 8;
                        part.AddComponent<Object_Controller>();
                    }
                }
            }

            // The direction marker, far from the animals: a box and a label on each side.
            cc.DirectionsPosition = new GameObject("DirectionsPosition");
            cc.DirectionsPosition.transform.position = new Vector3(-100, -100, -100);
            Transform marker = cc.DirectionsPosition.transform;
            cc.DirectionCamera = MakeCamera("Direction Camera", new Rect(0.86f, 0.76f, 0.14f, 0.24f), 1, marker.position + new Vector3(12, 0, 0), marker.position);
            // sides, axes and the Dir_ assignments below share one order: index 0 is Right with
            // Vector3.forward and index 4 is Front with Vector3.right. Changing one of them means
            // changing all three.
            string[] sides = { "Right", "Left", "Up", "Down", "Front", "Back" };
            Vector3[] axes = { Vector3.forward, Vector3.back, Vector3.up, Vector3.down, Vector3.right, Vector3.left };
            GameObject[] boxes = new GameObject[6];
            GameObject[] labels = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                // Each box is a unit cube centred 2.5 units out along its axis; its label sits one
                // unit further out, at 3.5.
                boxes[i] = MakeBox("Direction_" + sides[i], marker, -0.5f * Vector3.one, 0.5f * Vector3.one, true);
                boxes[i].transform.localPosition = 2.5f * axes[i];
                boxes[i].AddComponent<Dir_Controller>();
                labels[i] = MakeText("Dir_" + sides[i] + "_Text", marker, sides[i]).gameObject;
                labels[i].transform.localPosition = 3.5f * axes[i];
            }
            cc.Dir_Right = boxes[0];
            cc.Dir_Left = boxes[1];
            cc.Dir_Top = boxes[2];
            cc.Dir_Bottom = boxes[3];
            cc.Dir_Front = boxes[4];
            cc.Dir_Back = boxes[5];
            cc.Dir_Right_Text = labels[0];
            cc.Dir_Left_Text = labels[1];
            cc.Dir_Top_Text = labels[2];
            cc.Dir_Bottom_Text = labels[3];
            cc.Dir_Front_Text = labels[4];
            cc.Dir_Back_Text = labels[5];

            // Left panel, 256 by 720: search field, bone tree, and the bones and options tabs.
            RectTransform left = Panel("UI_Left_Canvas", null, 256, 720);
            cc.LeftPanelCanvas = left.gameObject;
            cc.RecTrans_UILeftCanvas = left;
            UI_TreeViewController tree = left.gameObject.AddComponent<UI_TreeViewController>();
            UI_TabController tab = left.gameObject.AddComponent<UI_TabController>();
            tree.MainCam = main.gameObject;
            tab.MainCamera = main;
            tab.SecondCamera = cc.SecondCamera;
            tab.UICamera = cc.UICamera;
            tab.HeaderLabel = MakeText("HeaderLabel", left, "3D VETOS");
            tree.ScrollViewPanel = Panel("ScrollViewPanel", left, 256, 360);
            tree.TreeViewPanel = Panel("TreeViewPanel", tree.ScrollViewPanel, 256, 360);
            tree.InputFieldTextBox = MakeInput("InputFieldSearch", left, "SearchPlaceHolder");
            // Every change of the search text refilters the tree. The lambda ignores the text it
            // gets, so the filter has to read it back from the field.
            tree.InputFieldTextBox.onValueChanged.AddListener(text => tree.FilterForSearchText());
            tree.TextBoxSearchText = tree.InputFieldTextBox.textComponent;
            tab.SearchPlaceHolder = (Text)tree.InputFieldTextBox.placeholder;
            // One group template and one bone template per level, from 0 to levels inclusive,
            // hence levels + 1 entries. For example, a deepest LEVEL of 3 gives four of each,
            // indented 0, 10, 20 and 30.
            tree.BoneGroupButton = new Toggle[levels + 1];
            tree.BoneButton = new Toggle[levels + 1];
            for (int level = 0; level <= levels; level++)
            {
                tree.BoneGroupButton[level] = TreeItem("BoneGroupButton" + level, level);
                tree.BoneButton[level] = TreeItem("BoneButton" + level, level);
            }
            // The tab buttons call ShowTabBones and ShowTabOptions; only their labels are kept on
            // tab.
            tab.ButtonShowTabBoneLabel = Label(MakeButton("BtnTabBones", left, "ButtonShowTabBoneLabel", "", tab.ShowTabBones));
            tab.ButtonShowTabOptionsLabel = Label(MakeButton("BtnTabOptions", left, "ButtonShowTabOptionsLabel", "", tab.ShowTabOptions));
            tab.TabBones = Panel("TabBones", left, 256, 300).gameObject;
            Text shortDesc = MakeText("TextBoxBoneShortDesc", tab.TabBones.transform, "");
            Text longDesc = MakeText("TextBoxBoneLongDesc", tab.TabBones.transform, "");
            tree.BoneShortDescText = shortDesc.rectTransform;
            // The same two Text objects go to the tree, the tabs and the camera controller, so a
            // description written by any one of them is what the other two see.
            tree.TextBoxBoneShortDesc = tab.TextBoxBoneShortDesc = cc.UIBoneShortDesc = shortDesc;
            tree.TextBoxBoneLongDesc = tab.TextBoxBoneLongDesc = cc.UIBoneLongDesc = longDesc;
            // Options start hidden, so the bones tab is the one shown first.
            Transform options = Hidden(Panel("TabOptions", left, 256, 300));
            tab.TabOptions = options.gameObject;
            // Pin texts start off and the bone selection toggle starts on; each change calls its
            // handler on tab.
            tab.TogglePinTexts = MakeToggle("TogglePinTexts", options, "ChooseShowPinTextLabel", false, on => tab.ChangePinTextDisplayOption());
            tab.ChooseShowPinTextLabel = Label(tab.TogglePinTexts);
            tab.ToggleBoneSelectionType = MakeToggle("ToggleBoneSelectionType", options, "ChooseBoneTypeSelectionLabel", true, on => tab.ChangeBoneSelectionOption());
            tab.ChooseBoneTypeSelectionLabel = Label(tab.ToggleBoneSelectionType);
            tab.ColorPickerContainer = Panel("ColorPickerContainer", options, 256, 60).gameObject;
            tab.ColorPickerLabel = MakeText("ColorPickerLabel", tab.ColorPickerContainer.transform, "");
            // Font size steps are whole numbers from 0 to 5.
            tab.FontSlider = MakeSlider("FontSlider", options, 0, 5, value => tab.ChangeFontSize());
            tab.FontSlider.wholeNumbers = true;
            tab.FontSizeSliderLabel = MakeText("FontSizeSliderLabel", options, "");

            // Top bar, 1024 by 60: language, the two panel buttons, back, and the information
            // texts.
            RectTransform top = Panel("UI_Top_Canvas", null, 1024, 60);
            cc.TopPanelCanvas = top.gameObject;
            UI_Controller ui = top.gameObject.AddComponent<UI_Controller>();
            ui.MainCamera = main;
            ui.SecondCamera = cc.SecondCamera;
            ui.UICamera = cc.UICamera;
            ui.LeftPanelCanvas = left.gameObject;
            // One dropdown is shared by the UI controller and the camera controller.
            ui.DropDownLanguage = cc.DropDownLanguage = MakeLanguageDropdown(top, value => ui.ChangeLanguage());
            Button showHide = MakeButton("BtnShowHideLeftPanel", top, "ShowHidePanelLabel", "", ui.Show_Hide_Left_Panel);
            ui.RecTransShowHideButtonLeftPanel = showHide.GetComponent<RectTransform>();
            ui.ShowHidePanelLabel = Label(showHide);
            // The enter and exit handlers are kept under the button's object name, which is what
            // the hover command looks up.
            Commands.OnHover(showHide.name, ui.OnMouseEnter_ShowHidePanelButton, ui.OnMouseExit_ShowHidePanelButton);
            Button compare = MakeButton("BtnCompare", top, "CompButtonLabel", "", ui.Show_Hide_Right_Panel);
            ui.RecTransShowHideButtonRightPanel = compare.GetComponent<RectTransform>();
            ui.CompButtonLabel = Label(compare);
            Commands.OnHover(compare.name, ui.OnMouseEnter_CompButton, ui.OnMouseExit_CompButton);
            // Back has no label field, only the text <, and returns through the same handler as
            // the pin panel's back button.
            MakeButton("BtnBack", top, null, "<", ui.BackToEntrance);
            cc.textBoxInf = MakeText("TextBoxInf", top, "");
            MakeText("TextCompBone", top, "");

            // In the pin panel the title and list start hidden, while the back and quit buttons
            // are visible from the start.
            RectTransform pins = Panel("PINCanvas", null, 256, 720);
            cc.PINControlCanvas = pins.gameObject;
            UI_PinController pc = pins.gameObject.AddComponent<UI_PinController>();
            pc.PINPanelLabel = Hidden(MakeText("PINPanelLabel", pins, "PINs").rectTransform);
            pc.ScrollViewPanel = Hidden(Panel("PINScrollViewPanel", pins, 256, 500));
            pc.PINPanel = Panel("PINPanel", pc.ScrollViewPanel, 256, 500);
            // The pin button is built with no parent and no click handler, and is kept as a prefab
            // for the list.
            pc.PINButton = Prefab(MakeButton("PINButton", null, null, "", null).gameObject, "PINButtonPrefab");
            pc.PINPoint = Prefab(MakeBox("PINPoint", null, -0.05f * Vector3.one, 0.05f * Vector3.one, false), "PINPointPrefab");
            MakeButton("BtnPinBack", pins, null, "<", ui.BackToEntrance);
            MakeButton("BtnQuit", pins, null, "X", pc.QuitApplication);

            // One unit ahead of the main camera, so that its four panels project to the corners of the view.
            RectTransform canvas = Panel("UI_Main_Canvas", main.transform, 1280, 720);
            canvas.localPosition = Vector3.forward;
            ui.MainPanelCanvas = canvas.gameObject;
            // The pin text controller and the line drawer live on this canvas, and the line
            // drawer's owner is the canvas itself.
            UI_PinTextController ptc = canvas.gameObject.AddComponent<UI_PinTextController>();
            canvas.gameObject.AddComponent<UI_DrawLines>().PanelOwner = canvas.gameObject;
            ptc.MainCam = main.gameObject;
            // The four corner panels sit at x ±0.65 and y ±0.4 in the canvas: left panels at
            // negative x, top panels at positive y.
            ptc.PINTextPanel_Left_Top = Panel("PINTextPanel_Left_Top", canvas, 200, 300);
            ptc.PINTextPanel_Left_Top.localPosition = new Vector3(-0.65f, 0.4f, 0);
            ptc.PINTextPanel_Left_Bottom = Panel("PINTextPanel_Left_Bottom", canvas, 200, 300);
            ptc.PINTextPanel_Left_Bottom.localPosition = new Vector3(-0.65f, -0.4f, 0);
            ptc.PINTextPanel_Right_Top = Panel("PINTextPanel_Right_Top", canvas, 200, 300);
            ptc.PINTextPanel_Right_Top.localPosition = new Vector3(0.65f, 0.4f, 0);
            ptc.PINTextPanel_Right_Bottom = Panel("PINTextPanel_Right_Bottom", canvas, 200, 300);
            ptc.PINTextPanel_Right_Bottom.localPosition = new Vector3(0.65f, -0.4f, 0);
            ptc.PINText_Left = PinText("PINText_Left", "PINText(Left)Prefab");
            ptc.PINText_Right = PinText("PINText_Right", "PINText(Right)Prefab");
            // Unlike the pin point given to pc, this one carries UI_PinPoint_Controller and
            // becomes the pin text controller's prefab.
            GameObject point = MakeBox("PINPoint", null, -0.05f * Vector3.one, 0.05f * Vector3.one, true);
            point.AddComponent<UI_PinPoint_Controller>();
            ptc.PINPoint = Prefab(point, "PINPointPrefab");
        }

        /// <summary>
        /// Builds one tree row template: a toggle with no parent or handler, moved right by 10 per
        /// level (level 2 gives x 20), given its row controller and handed to Host.MakePrefab.
        /// </summary>
        static Toggle TreeItem(string name, int level)
        {
            Toggle item = MakeToggle(name, null, name + "Label", false, null);
            item.transform.localPosition = new Vector3(10 * level, 0, 0);
            item.gameObject.AddComponent<UI_TreeViewButtonController>();
            Host.MakePrefab(item.gameObject);
            return item;
        }

        // A root and a child with the text, which knows the root as its Parent.
        static GameObject PinText(string name, string tag)
        {
            RectTransform root = Panel(name, null, 200, 30);
            Text text = MakeText(name + "_Text", root, "");
            UI_PinTextAnimation animation = text.gameObject.AddComponent<UI_PinTextAnimation>();
            animation.Parent = root.gameObject;
            animation.ThisText = text;
            return Prefab(root.gameObject, tag);
        }
    }
}
