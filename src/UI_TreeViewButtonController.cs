using UnityEngine;
using General_Definitions;

// This class manages a tree view item buttons which are displayed
// on left top site of screen
public class UI_TreeViewButtonController : MonoBehaviour
{
    private ClsBoneInf ThisBone;                            // Corresponding bone of this tree view item button
    private UI_TreeViewController TreeViewController;       // Reference to UI_TreeViewController

    void Start()
    {
        foreach (ClsBoneInf bone in Vars.Bones)
        {
            // The bone is found by the button's object name, "Btn_" plus its code. The tree view
            // controller gives buttons exactly this name when it creates them.
            if (this.gameObject.name == "Btn_" + bone.Code)
            {
                ThisBone = bone;
                break;
            }
        }

        GameObject UI_Left_Canvas = GameObject.Find("UI_Left_Canvas");
        if (UI_Left_Canvas != null)
        {
            TreeViewController = UI_Left_Canvas.GetComponent<UI_TreeViewController>();
        }
    }

    // The function displays 3d model of corresponding bone of tree view item button
    // which is clicked
    // It also arranges the camera position and release type to animation mode
    public void DisplaySelectedBones()
    {
        // Clicking the part that is already shown does nothing, so the camera and tree are not
        // reset.
        if (ThisBone == Vars.DispPart)
            return;

        // The bones are hidden before the new part is shown. Vars.DispPart still refers to the old
        // part at this point, so its pins are the ones hidden.
        HideAllBones();
        DisplaySelectedBones(ThisBone);        
        Vars.DispPart = ThisBone;
        Vars.DisplayLevel = ThisBone.Level;
        // Selection works one level deeper than the part being displayed.
        Vars.SelectionLevel = Vars.DisplayLevel + 1;
        TreeViewController.PopulizeTreeViewPanel(ThisBone);
        Vars.ChangeCamPos = true;
        Vars.PlayMode = PlayModes.AnimationMode;
    }

    // The function displays 3d model of corresponding bone of tree view item button
    // which is clicked, together with its compared bone.
    public void DisplaySelectedBones(ClsBoneInf CurBone)
    {
        if (CurBone.BoneType == BoneTypes.SingleBone)
        {
            CurBone.Object.SetActive(true);
            if(CurBone.ComparedBone != null && CurBone.ComparedBone.BoneType == BoneTypes.SingleBone)
            {
                CurBone.ComparedBone.Object.SetActive(true);
            }
        }
        else
        {
            // For a group, only direct SubBones that are single bones are switched on. Nested
            // groups inside it are skipped.
            for (int i = 0; i < CurBone.SubBones.Length; i++)
            {
                if (CurBone.SubBones[i].BoneType == BoneTypes.SingleBone && !CurBone.SubBones[i].Object.activeSelf)
                {
                    CurBone.SubBones[i].Object.SetActive(true);
                }
            }
            // A compared bone is shown only when its type matches: a single bone for a single
            // bone, or a group for a group.
            if(CurBone.ComparedBone != null && CurBone.ComparedBone.BoneType == BoneTypes.GroupOfBone)
            {
                for (int i = 0; i < CurBone.ComparedBone.SubBones.Length; i++)
                {
                    if (CurBone.ComparedBone.SubBones[i].BoneType == BoneTypes.SingleBone && !CurBone.ComparedBone.SubBones[i].Object.activeSelf)
                    {
                        CurBone.ComparedBone.SubBones[i].Object.SetActive(true);
                    }
                }
            }
        }
    }

    // The function hides all bone and pins
    public void HideAllBones()
    {
        // Hide all pins of bones
        Vars.DispPart.HideAllPins();

        // Hiding the model's bones
        for (int i = 0; i < Vars.Bones.Length; i++)
        {
            // Only single bones own a scene object that gets switched off. Groups are hidden
            // through their members.
            if (Vars.Bones[i].BoneType == BoneTypes.SingleBone && Vars.Bones[i].Object.activeSelf)
            {
                Vars.Bones[i].Object.SetActive(false);
            }
        }

        // Hiding the compared model's bones
        for (int i = 0; i < Vars.CompBones.Length; i++)
        {
            if (Vars.CompBones[i].BoneType == BoneTypes.SingleBone && Vars.CompBones[i].Object.activeSelf)
            {
                Vars.CompBones[i].Object.SetActive(false);
            }
        }
    }
}  
