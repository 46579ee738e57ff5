using UnityEngine;
using UnityEngine.UI;
using General_Definitions;

// This class manages the left top panel of VisAnaTool. So, it
// organizes all bone groups and bones in three level grap
public class UI_TreeViewController : MonoBehaviour
{
    public Toggle[] BoneGroupButton;            // 1. Bone Group button prefab
    public Toggle[] BoneButton;                 // 2. Bone button prefab
    public RectTransform BoneShortDescText;     // Bone short description
    public RectTransform TreeViewPanel;         // Tree View Panel
    public RectTransform ScrollViewPanel;       // Scroll View Panel
    public GameObject MainCam;                  // Main camera
    public Text TextBoxBoneShortDesc;           // Short description Text
    public Text TextBoxBoneLongDesc;            // Long description Text
    public Text TextBoxSearchText;              // Search Text
    public InputField InputFieldTextBox;        // Search input field

    // The function generates bone group and bone buttons - tree view items
    public void AddAllBonesToTreeViewPanel()
    {
        AddTreeViewButtons(Vars.CurrAnimal);
        ChangeTreeViewButtonLabels();
    }

    // Once a tree view item is clicked, this function filters all
    // tree view items and displays descendeds of it
    public void PopulizeTreeViewPanel(ClsBoneInf CurBone)
    {
        // Codes are dotted paths. For example, "a.b.c" is checked as "a", then "a.b", then
        // "a.b.c", and each ancestor along the way is opened.
        char[] delimeter = new char[] { '.' };
        string ParentChildText = "";
        string[] BoneCodes = CurBone.Code.Split(delimeter, System.StringSplitOptions.RemoveEmptyEntries);

        foreach (ClsBoneInf bone in Vars.Bones)
        {
            // Every button is hidden and every group toggle is cleared first. After this, only the
            // selected path and the children of each node on it are visible.
            bone.TreeViewButton.gameObject.SetActive(false);
            if (bone.BoneType == BoneTypes.GroupOfBone)
            {
                bone.TreeViewButton.isOn = false;
            }
        }

        Camera_Controller CamController = MainCam.GetComponent<Camera_Controller>();
        ClsBoneInf SelectedBone = null;
        for (int i = 0; i < BoneCodes.Length; i++)
        {
            if (ParentChildText == "")
            {
                ParentChildText = BoneCodes[0];
            }
            else
            {
                ParentChildText = ParentChildText + "." + BoneCodes[i];
            }

            // FindBone must resolve every prefix, because SelectedBone is used straight after
            // without a null check.
            CamController.FindBone(ParentChildText, ref SelectedBone, false);

            Toggle toggle = SelectedBone.TreeViewButton;
            toggle.gameObject.SetActive(true);
            toggle.isOn = true;

            foreach (ClsBoneInf SubBone in SelectedBone.NextBones)
            {
                SubBone.TreeViewButton.gameObject.SetActive(true);
            }
        }

        if (Vars.Language == Languages.Turkish)
        {
            TextBoxBoneShortDesc.text = CurBone.LatineName;
            TextBoxBoneLongDesc.text = CurBone.LatineLongDesc;
        }
        else if (Vars.Language == Languages.English)
        {
            TextBoxBoneShortDesc.text = CurBone.EngName;
            TextBoxBoneLongDesc.text = CurBone.EngLongDesc;
        }

        // Clearing the search box starts FilterForSearchText, which, when the box is empty, calls
        // back into this method.
        InputFieldTextBox.text = "";
    }

    // The function generates bone group and bone buttons - tree view items
    // It also arranges the hierarchy. So, all tree view items are viewed in hierarchical way
    public void AddTreeViewButtons(ClsBoneInf CurBone)
    {
        // A bone that already has a button is skipped. This stops the recursion from making
        // duplicates and lets repeated calls be harmless.
        if (CurBone == null || CurBone.TreeViewButton != null)
            return;

        Toggle TreeViewItemToggle;        
        if (CurBone.BoneType == BoneTypes.GroupOfBone)
        {
            // The prefab is picked by bone level, so each array needs an entry for every level
            // that occurs.
            TreeViewItemToggle = Instantiate(BoneGroupButton[CurBone.Level]);
        }
        else
        {
            TreeViewItemToggle = Instantiate(BoneButton[CurBone.Level]);
        }

        TreeViewItemToggle.name = "Btn_" + CurBone.Code;

        // The label is set to opaque black. Its text is filled in later by
        // ChangeTreeViewButtonLabels.
        TreeViewItemToggle.GetComponentInChildren<Text>().color = new Color(0, 0, 0);
        TreeViewItemToggle.transform.SetParent(TreeViewPanel.transform, false);
        CurBone.TreeViewButton = TreeViewItemToggle;
        foreach (ClsBoneInf SubBone in CurBone.NextBones)
        {
            AddTreeViewButtons(SubBone);
        }
    }

    // The function populizes all text labels of all tree view items according to selected language
    public void ChangeTreeViewButtonLabels()
    {
        foreach (ClsBoneInf Bone in Vars.Bones)
        {
            // Turkish mode shows the Latin names in the tree.
            if (Vars.Language == Languages.Turkish) // Latine
            {
                Bone.TreeViewButton.GetComponentInChildren<Text>().text = Bone.LatineName;
            }
            else if (Vars.Language == Languages.English)
            {
                Bone.TreeViewButton.GetComponentInChildren<Text>().text = Bone.EngName;
            }
        }
    }

    // This function generates a single new tree view item with its label
    public void AddTreeViewButton(ClsBoneInf CurBone)
    {
        Toggle TreeViewItemToggle;
        if (CurBone.BoneType == BoneTypes.GroupOfBone)
        {
            TreeViewItemToggle = Instantiate(BoneGroupButton[CurBone.Level]);
        }
        else
        {
            TreeViewItemToggle = Instantiate(BoneButton[CurBone.Level]);
        }

        TreeViewItemToggle.name = "Btn_" + CurBone.Code;
        if (Vars.Language == Languages.Turkish)
        {
            TreeViewItemToggle.GetComponentInChildren<Text>().text = CurBone.LatineName;
        }
        else if (Vars.Language == Languages.English)
        {
            TreeViewItemToggle.GetComponentInChildren<Text>().text = CurBone.EngName;
        }

        TreeViewItemToggle.GetComponentInChildren<Text>().color = new Color(0, 0, 0);
        TreeViewItemToggle.transform.SetParent(TreeViewPanel.transform, false);
        CurBone.TreeViewButton = TreeViewItemToggle;
    }

    // This function is triggered when value of input field is changed
    // So, bones are filtered according to short description since short description of
    // tree view item is displayed as text. Once the value of input field is empty, all
    // items are displayed, again.
    public void FilterForSearchText()
    {
        // An empty search restores the tree for the current part instead of showing every bone.
        if (InputFieldTextBox.text == "")
        {
            PopulizeTreeViewPanel(Vars.DispPart);
            return;
        }

        foreach (ClsBoneInf bone in Vars.Bones)
        {
            bone.TreeViewButton.gameObject.SetActive(false);
            if (bone.BoneType == BoneTypes.GroupOfBone)
            {
                bone.TreeViewButton.isOn = false;
            }
        }

        string BoneName = "";
        foreach (ClsBoneInf bone in Vars.Bones)
        {
            if (Vars.Language == Languages.Turkish)
                BoneName = bone.LatineName;
            else if (Vars.Language == Languages.English)
                BoneName = bone.EngName;

            // The match is a case-insensitive substring search in the current culture, run against
            // the name in the shown language.
            if (BoneName.IndexOf(InputFieldTextBox.text, System.StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                bone.TreeViewButton.gameObject.SetActive(true);
            }
        }
    }
}
