using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds one button per pin of the part shown, and adds or removes that pin's point in the scene.
/// </summary>
public class UI_PinController : MonoBehaviour
{

    // For displaying pins on the model
    // Central pin for visibility of pin point, base on animal group
    public GameObject PINPoint;

    // PIN Button for button necessity
    public GameObject PINButton;

    public RectTransform PINPanelLabel;        // Label of control panel
    public RectTransform PINPanel;              // PIN panel

    // Declaration of UI components
    public RectTransform ScrollViewPanel;   // ScrollViewPanel as whole panels

    // Populize PIN panel based on general_definitions.PinInfs
    public void PopulizePinPanel() {

        // for disconnected bone, no pin on their surface
        if (General_Definitions.Vars.DispPart.Pins.Length == 0) return;

        // Changing activity of "PINs control label" and "ScrollViewPanel"
        PINPanelLabel.gameObject.SetActive(true);
        // With no pins the method returns before this, so the label and scroll view keep their
        // state.
        ScrollViewPanel.gameObject.SetActive(true);

        // Creatign controll buttons
        for (int i = 0; i < General_Definitions.Vars.DispPart.Pins.Length; i++) {
            // Declaration of new objects
            GameObject MyButton = Instantiate(PINButton);

            // send PIN data to a temporary object to sava each button PIN data
            General_Definitions.ClsPinInf CurPinInf = General_Definitions.Vars.DispPart.Pins[i];

            // Adjusting object
            MyButton.transform.SetParent(PINPanel, false);
            // Pin points use the name "PinPoint_" + ID. AddPinToScene and UI_PinPoint_Controller
            // find them again by that name.
            MyButton.name = "PinBtn_" + CurPinInf.ID;

            // Setting button text
            if (General_Definitions.Vars.Language == General_Definitions.Languages.Turkish) {
                // Turkish shows the Latin description and every other language shows the English
                // one. The number is the array index, starting at 0.
                MyButton.GetComponentInChildren<Text>().text = i.ToString() + " - " + General_Definitions.Vars.DispPart.Pins[i].Desc_Latin;
            } else{
                MyButton.GetComponentInChildren<Text>().text = i.ToString() + " - " + General_Definitions.Vars.DispPart.Pins[i].Desc_Eng;
            }

            // Assigning data to the PINPoint
            MyButton.GetComponent<Button>().onClick.AddListener( 
              delegate { AddPinToScene(MyButton, CurPinInf); }
              );

            // Change color of added buttons
            if (CurPinInf.Added) {
                // On rebuild, pins already added are green. A pin added by click turns yellow and
                // a removed pin turns white.
                MyButton.GetComponent<Image>().color = new Color32(100, 200, 0, 255);

                GameObject MyPinPoint = Instantiate(PINPoint);

                CurPinInf.PinPointName = MyPinPoint.name = "PinPoint_" + CurPinInf.ID.ToString();
                // Position is stored relative to the animal group. A group at (0,1,0) and a
                // position of (0.2,0.3,0) give a world position of (0.2,1.3,0).
                MyPinPoint.transform.position = CurPinInf.Position + General_Definitions.Vars.CurAnimalGroup.transform.position;
            }
        }
    }

    // PIN button method
    public void AddPinToScene(GameObject SelectedPin, General_Definitions.ClsPinInf CurPinInf) {
        // Clicks are ignored outside DisplayMode, such as while a panel moves or a pin is being
        // edited.
        if (General_Definitions.Vars.PlayMode == General_Definitions.PlayModes.DisplayMode) {

            // add PINPoint Object to scene when button is clicked
            if (!CurPinInf.Added) {
                // mark the pin to be selected and define the pin point name
                GameObject MyPinPoint = Instantiate(PINPoint);

                CurPinInf.PinPointName = MyPinPoint.name = "PinPoint_" + CurPinInf.ID.ToString();
                CurPinInf.Added = true;
                // Change color of the button to yellow
                SelectedPin.GetComponent<Image>().color = new Color32(200, 200, 0, 255);

                // Changing to EditMode
                General_Definitions.Vars.PlayMode = General_Definitions.PlayModes.EditMode;
                General_Definitions.Vars.ActivePin = CurPinInf;
            }
            // remove PINTExt and PinPoint objects if the selected pin is exist
            else {

                // destroy "PINPointPrefab" object
                var MyPINPoint = GameObject.Find("PinPoint_" + CurPinInf.ID);
                // Find returns null when no point with that name exists, so Destroy runs only on a
                // found object.
                if (MyPINPoint != null){
                    Destroy(MyPINPoint);
                }

                // Change button color to white 
                SelectedPin.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                // mark the pin as not added
                CurPinInf.Added = false;
            }
        }
    }

    // Deleting PINs from the scene
    public void DeletePins() {
        // Finding PIN GameObjects in the scene
        var PINButtons = GameObject.FindGameObjectsWithTag("PINButtonPrefab");
        // Everything is found by tag. Destroy takes effect at the end of the frame.
        var PINPoints = GameObject.FindGameObjectsWithTag("PINPointPrefab");

        // Destroying PINs (buttons and PINPoints) from the scene
        foreach (var element in PINButtons) {
            Destroy(element);
        }
        foreach (var element in PINPoints) {
            Destroy(element);
        }

        // Changing activity of these two elements 
        PINPanelLabel.gameObject.SetActive(false);
        ScrollViewPanel.gameObject.SetActive(false);
    }

    // Deleting PINPoints from the scene
    public void DeletePins(General_Definitions.ClsBoneInf Bone) {

        // This overload destroys through each pin's PinPoint reference and leaves the buttons in
        // place.
        for (int i = 0; i < Bone.Pins.Length; i++) {
            Destroy(Bone.Pins[i].PinPoint);
        }

        // Changing activity of these two elements 
        PINPanelLabel.gameObject.SetActive(false);
        ScrollViewPanel.gameObject.SetActive(false);
    }

    public void BackToEntrance() {
        SceneManager.LoadScene("Entrance");
    }

    public void QuitApplication() {
        // Exit the game
        Application.Quit();
    }

}
