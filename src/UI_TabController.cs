using UnityEngine;
using UnityEngine.UI;
using General_Definitions;

// This class manages Bottom Left Panel of VisAnaTool
// Skeleton and Options
public class UI_TabController : MonoBehaviour {

    public Camera MainCamera;
    public Camera SecondCamera;
    public Camera UICamera;

    public GameObject TabBones;                 // Skeleton Tab Panel
    public GameObject TabOptions;               // Options Tab Panel
    public Toggle TogglePinTexts;               // The toggle that determines whether pin texts and points should be displayed or not
    public Toggle ToggleBoneSelectionType;      // The toggle that determines selection type (Hierarchical or Single)
    public GameObject ColorPickerContainer;     // Color Picker that determines color of background 

    public Slider FontSlider;                   // The slider that determines final font size

    public Text HeaderLabel;                    // The header label
    public Text ButtonShowTabBoneLabel;         // The button label of Skeleton Tab Panel
    public Text ButtonShowTabOptionsLabel;      // The button label of Option Tab Panel
    public Text SearchPlaceHolder;              // The place holder of Search Text box
    public Text ChooseBoneTypeSelectionLabel;   // The label that determines selection type (Hierarchical or Single)
    public Text ChooseShowPinTextLabel;         // The label that determines whether pin texts and points should be displayed or not
    public Text ColorPickerLabel;               // The label of Color Picker
    public Text FontSizeSliderLabel;            // The label of Font Size Slider
    public Text TextBoxBoneShortDesc;           // The Text box that has short description of selected bone
    public Text TextBoxBoneLongDesc;            // The Text box that has long description of selected bone

    void Start()
    {
        DetermineObjectText();
    }

    // The function determines the texts of labels according to selected language
    public void DetermineObjectText()
    {
        // Both labels are looked up by name on every call. Either one may be absent from the
        // scene, which the null checks below allow for.
        Text LbInfo = GameObject.Find("TextBoxInf")?.GetComponent<Text>();
        Text LbCompBone = GameObject.Find("TextCompBone")?.GetComponent<Text>();

        // In Turkish mode the animal labels show the Latin name. Any language other than the two
        // handled here leaves all labels unchanged.
        if (Vars.Language == Languages.Turkish)
        {
            ButtonShowTabBoneLabel.text = "İskelet";
            ButtonShowTabOptionsLabel.text = "Seçenekler";
            SearchPlaceHolder.text = "Araştır ...";
            ChooseBoneTypeSelectionLabel.text = "Hiyerarşik seçim";
            ChooseShowPinTextLabel.text = "Kemik detaylarını göster";
            ColorPickerLabel.text = "Arka Plan Rengi";
            FontSizeSliderLabel.text = "Metin Boyutu";
            if(LbInfo != null)
                LbInfo.text = Vars.CurrAnimal.LatineName;
            if(LbCompBone != null)
                LbCompBone.text = Vars.CurrCompAnimal.LatineName;
        }
        else if (Vars.Language == Languages.English)
        {
            ButtonShowTabBoneLabel.text = "Skeleton";
            ButtonShowTabOptionsLabel.text = "Options";
            SearchPlaceHolder.text = "Search ...";
            ChooseBoneTypeSelectionLabel.text = "Hierarchical selection";
            ChooseShowPinTextLabel.text = "Show bone details";
            ColorPickerLabel.text = "Background Color";
            FontSizeSliderLabel.text = "Font Size";
            if (LbInfo != null)
                LbInfo.text = Vars.CurrAnimal.EngName;
            if(LbCompBone != null)
                LbCompBone.text = Vars.CurrCompAnimal.EngName;
        }
    }

    // The function displays Skeleton Tab Panel
    public void ShowTabBones()
    {
        TabBones.SetActive(true);
        TabOptions.SetActive(false);
    }

    // The function displays Options Tab Panel
    public void ShowTabOptions()
    {
        TabBones.SetActive(false);
        TabOptions.SetActive(true);
    }

    // The function changes display option of Pin Texts and Points
    public void ChangePinTextDisplayOption()
    {
        Vars.ShowPinTexts = TogglePinTexts.isOn;
        // Changing the option only raises a flag. The actual rebuild of the pin texts happens
        // wherever that flag is checked.
        Vars.PinTextsShouldBeReloaded = true;
    }

    // The function changes bone selection option
    public void ChangeBoneSelectionOption()
    {
        if (ToggleBoneSelectionType.isOn)
            Vars.SelectionType = SelectionTypes.Hierarchical_Selection;
        else
            Vars.SelectionType = SelectionTypes.Single_Bone_Selection;
    }

    // The function alters font sizes of short descriptions, long descriptions and labels
    // according to font size slider value
    public void ChangeFontSize()
    {
        // The slider value is cut down to an integer, and each level adds 2 points to the default
        // size. For example, level 3 gives the default plus 6.
        Vars.FontSizeLevel = (int)FontSlider.value;
        TextBoxBoneShortDesc.fontSize = Vars.DefaultValues.BoneShortDescFontSize + (Vars.FontSizeLevel * 2);
        TextBoxBoneLongDesc.fontSize = Vars.DefaultValues.BoneLongDescFontSize + (Vars.FontSizeLevel * 2);
        Vars.ResizeFonts();
    }
}
