using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows and hides the side panels by resizing camera viewports. The left panel is UICamera,
/// growing from width 0 to 0.2 at x = 0. The right panel is SecondCamera, growing to width 0.4
/// against the right edge. MainCamera fills whatever space is left.
/// </summary>
public class UI_Controller : MonoBehaviour
{
    // Declearation of camera variables
    public Camera MainCamera;                               // Main camera
    public Camera SecondCamera;                             // Comparer camera
    public Camera UICamera;                                 // UI camera

    // Dropdownlist for changing language
    public Dropdown DropDownLanguage;

    // UI components
    public GameObject LeftPanelCanvas;                      // Left panel
    public GameObject MainPanelCanvas;                      // Main panel
    public RectTransform RecTransShowHideButtonLeftPanel;   // Show hide button for left panel
    public RectTransform RecTransShowHideButtonRightPanel;  // Show hide button for right panel

    // Coroutines
    IEnumerator RightPanelCoroutine;
    IEnumerator LeftPanelCoroutine;

    // ///////////////////////////////////////////
    // Declaration of new variables
    float MovementDelta = 0.01f;                            // Viewport step per frame while a panel moves
    float LeftPanelRectWidth = 0.2f;                        // Viewport width of the left panel
    float RightPanelRectWidth = 0.4f;                       // Viewport width of the right panel

    // Declaration of new objects
    UI_PinTextController PinTextController;                 // For accessing PinTextController

    // Controlling Buttons
    public Text CompButtonLabel;                            // For changing label text of match button automatically
    public Text ShowHidePanelLabel;                         // For changing label text of Show/Hide panel automatically

    // Start is called before the first frame update
    void Start()
    {
        // Allocation of required variables and objects
        GameObject UIMainCanvas = GameObject.Find("UI_Main_Canvas");
        if (UIMainCanvas != null) {
            PinTextController = UIMainCanvas.GetComponent<UI_PinTextController>();
        }

    }

    private void ButtonsToOrigColor() {
        // For making Text Buttons gray and font color black
        PinTextController.DisablePinTexts();
    }

    /// <summary>
    /// LoadScene finishes on the next frame, so this flag is cleared before the entrance scene
    /// starts.
    /// </summary>
    public void BackToEntrance() {
        // Load Entrance scene
        SceneManager.LoadScene("Entrance");
        // clean some variables in general definitions
        General_Definitions.Vars.LoadNewSceneNow = false;
    }

    // Enable buttons tooltip when mouse is on top of them
    public void OnMouseEnter_CompButton() {
        if (General_Definitions.Vars.Language == General_Definitions.Languages.Turkish) {
            CompButtonLabel.text = "Karşılaştır";
        }
        else {
            CompButtonLabel.text = "Compare";
        }
    }
    public void OnMouseExit_CompButton() {
        // Empty text hides the tooltip.
        CompButtonLabel.text = "";
    }
    public void OnMouseEnter_ShowHidePanelButton() {
        if (General_Definitions.Vars.Language == General_Definitions.Languages.Turkish) {
            ShowHidePanelLabel.text = "Göster/Gizle";
        }
        else {
            ShowHidePanelLabel.text = "Show/Hide";
        }
    }
    public void OnMouseExit_ShowHidePanelButton() {
        ShowHidePanelLabel.text = "";
    }

    /// <summary>
    /// Dropdown index 1 selects Turkish. Every other index selects English.
    /// </summary>
    public void ChangeLanguage() {
        // Change General_Definitions Language value btween Turkish and English
        if (DropDownLanguage.value == 1) {
            General_Definitions.Vars.Language = General_Definitions.Languages.Turkish;
        }
        else {
            General_Definitions.Vars.Language = General_Definitions.Languages.English;
        }

        // Update Tree view buttons
        UI_TreeViewController TreeViewController = LeftPanelCanvas.GetComponent<UI_TreeViewController>();
        UI_TabController TabController = LeftPanelCanvas.GetComponent<UI_TabController>();
        TreeViewController.ChangeTreeViewButtonLabels();                  // Change tree view buttonst label
        TreeViewController.PopulizeTreeViewPanel(General_Definitions.Vars.DispPart);    // Building treeviewpanel
        TabController.DetermineObjectText();                              // Change text of TabObject tree view control

        // Changing left and right pointer labels
        General_Definitions.Vars.DispPart.ChangePinLabels();
        // Reloading left and right pin panels
        General_Definitions.Vars.PinTextsShouldBeReloaded = true;
        
    }

    // Show Hide left panel
    public void Show_Hide_Left_Panel() {
        // AnimationMode holds while the panel moves, and UI_DrawLines draws no lines in it. The
        // coroutine sets DisplayMode when the move ends.
        General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.AnimationMode;

        Camera_Controller CamController = MainCamera.GetComponent<Camera_Controller>();
        // Clears the camera controller's mouse-button flags before the panel moves.
        CamController.LeftClicked   = CamController.RightClicked    = CamController.MiddleButtonClicked = false;

        LeftPanelCoroutine = Move_Left_Panel();
        StartCoroutine(LeftPanelCoroutine);
    }
    // Show Hide right panel (comparison panel)
    public void Show_Hide_Right_Panel() {
        General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.AnimationMode;

        Camera_Controller CamController = MainCamera.GetComponent<Camera_Controller>();
        CamController.LeftClicked = CamController.RightClicked = CamController.MiddleButtonClicked = false;

        RightPanelCoroutine = Move_Right_Panel();
        StartCoroutine(RightPanelCoroutine);

        // Change the distance between main camera and target when the comparison panel showen or hiden
        if (General_Definitions.Vars.ShowRightPanel) {
            General_Definitions.Vars.DistMult = 2;
        }
        else {
            General_Definitions.Vars.DistMult = 3;
        }
        // Asks for the main camera to be repositioned using the new DistMult.
        General_Definitions.Vars.ChangeCamPos = true;
    }

    // Show-Hide left panel motion
    IEnumerator Move_Left_Panel() {
        // Hiding: UICamera shrinks by one step per frame. MainCamera's x moves left by the same
        // step and it widens by that step, so the two viewports stay joined.
        if (General_Definitions.Vars.ShowLeftPanel) {
            // IsZero is used instead of ==, because repeated float subtraction of 0.01f is not
            // guaranteed to land exactly on 0.
            while (!General_Definitions.Funcs.IsZero(UICamera.rect.width)) {
                MainCamera.rect = new Rect(MainCamera.rect.x - MovementDelta, 0, MainCamera.rect.width + MovementDelta, 1);  //  0                   ,  1
                UICamera.rect = new Rect(0, 0, UICamera.rect.width - MovementDelta, 1);                                       //  LeftPanelRectWidth  ,  1

                // Each step turns the button by MovementDelta / LeftPanelRectWidth * 180, which is
                // 0.01 / 0.2 * 180 = 9 degrees. Over 20 steps that makes a half turn.
                RecTransShowHideButtonLeftPanel.transform.Rotate(Vector3.forward, -(MovementDelta / LeftPanelRectWidth) * 180);

                yield return null;
            }
            General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.DisplayMode;
            General_Definitions.Vars.ShowLeftPanel = false;
            StopCoroutine(LeftPanelCoroutine);
            yield break;
        }
        else {
            while (General_Definitions.Funcs.IsLT(UICamera.rect.width, LeftPanelRectWidth)) {
                MainCamera.rect = new Rect(MainCamera.rect.x + MovementDelta, 0, MainCamera.rect.width - MovementDelta, 1);  //  LeftPanelRectWidth ,  1
                UICamera.rect = new Rect(0, 0, UICamera.rect.width + MovementDelta, 1);                                       //  0                  ,  1

                RecTransShowHideButtonLeftPanel.transform.Rotate(Vector3.forward, (MovementDelta / LeftPanelRectWidth) * 180);

                yield return null;
            }
            General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.DisplayMode;
            General_Definitions.Vars.ShowLeftPanel = true;
            StopCoroutine(LeftPanelCoroutine);
        }
    }

    // Show-Hide right panel motion
    IEnumerator Move_Right_Panel() {
        // Hiding: MainCamera keeps its x and widens, while SecondCamera's x moves right as it
        // narrows, so its right edge stays at 1. Shown state is x = 0.6, width 0.4; hidden state
        // is x = 1, width 0.
        if (General_Definitions.Vars.ShowRightPanel) {
            while (!General_Definitions.Funcs.IsZero(SecondCamera.rect.width)) {
                MainCamera.rect = new Rect(MainCamera.rect.x, 0, MainCamera.rect.width + MovementDelta, 1);                      //  0                   ,  1
                SecondCamera.rect = new Rect(SecondCamera.rect.x + MovementDelta, 0, SecondCamera.rect.width - MovementDelta, 1);  //  RightPanelRectWidth ,  1

                // 0.01 / 0.4 * 180 = 4.5 degrees per frame, so 40 frames make a half turn. This
                // turns opposite to the showing branch.
                RecTransShowHideButtonRightPanel.transform.Rotate(Vector3.forward, (MovementDelta / RightPanelRectWidth) * 180);

                yield return null;
            }
            General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.DisplayMode;
            General_Definitions.Vars.ShowRightPanel = false;
            StopCoroutine(RightPanelCoroutine);
            yield break;
        }
        else {
            while (General_Definitions.Funcs.IsLT(SecondCamera.rect.width, RightPanelRectWidth)) {
                MainCamera.rect = new Rect(MainCamera.rect.x, 0, MainCamera.rect.width - MovementDelta, 1);                      //  RightPanelRectWidth ,  1
                SecondCamera.rect = new Rect(SecondCamera.rect.x - MovementDelta, 0, SecondCamera.rect.width + MovementDelta, 1);   //  0                 ,  1

                RecTransShowHideButtonRightPanel.transform.Rotate(Vector3.forward, -(MovementDelta / RightPanelRectWidth) * 180);

                yield return null;
            }
            General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.DisplayMode;
            General_Definitions.Vars.ShowRightPanel = true;
            StopCoroutine(RightPanelCoroutine);
        }
    }

}
