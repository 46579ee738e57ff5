using UnityEngine;

/// <summary>
/// Sits on each clickable animal on the entrance screen. The GameObject name must be exactly
/// "Cattle", "Sheep", "Horse" or "Dog", and must equal the camera controller's ActiveAnimalName,
/// for a click to select it.
/// </summary>
public class Entrance_Object_Controller : MonoBehaviour
{


    // Things that need to be allocated manualy
    public Transform Target;
    Vector3 LookAtPos;
    public float CtrlCommand;
    private GameObject MainCamera;
    public Texture2D HandCursorTexture;
    private Entrance_Camera_Controller Ent_Cam_Controller;

    // Start is called before the first frame
    void Start()
    {
        // The camera is found by the name "Main Camera", so renaming it breaks this lookup.
        MainCamera = GameObject.Find("Main Camera");
        Ent_Cam_Controller = MainCamera.GetComponent<Entrance_Camera_Controller>();
    }

    // Select the animal when it is clicked
    private void OnMouseUpAsButton() {
        // Holding Ctrl while clicking turns admin mode on. Any other click turns it off, so the
        // mode is decided again on every click.
        CtrlCommand = Input.GetAxis("Ctrl");
        if (General_Definitions.Funcs.IsZero(CtrlCommand)) {
            General_Definitions.Vars.AdminMode = false;
        }
        else {
            General_Definitions.Vars.AdminMode = true;
        }

        // Only the animal the entrance camera currently faces can be chosen. Clicks on other
        // animals still update AdminMode.
        if (this.gameObject.name == Ent_Cam_Controller.ActiveAnimalName) {
            // Set the animal type from the clicked object
            if (this.gameObject.name == "Cattle") {
                // The "Cattle" object maps to the Beef type.
                General_Definitions.Vars.AnimalType = General_Definitions.AnimalTypes.Beef;
            }
            else if (this.gameObject.name == "Sheep") {
                General_Definitions.Vars.AnimalType = General_Definitions.AnimalTypes.Sheep;
            }
            else if (this.gameObject.name == "Horse") {
                General_Definitions.Vars.AnimalType = General_Definitions.AnimalTypes.Horse;
            }
            else if (this.gameObject.name == "Dog") {
                General_Definitions.Vars.AnimalType = General_Definitions.AnimalTypes.Dog;
            }

            // set activation for loading new scene
            General_Definitions.Vars.LoadNewSceneNow = true;
            // set control on the next scene to mobile if any touch is detectet on mobile
            if (Input.touchCount > 0) { General_Definitions.Vars.touchHasControl = true; }
        }
    }

    // Chenge cursor when target is found
    void OnMouseOver() {
        // No hand cursor is shown while the entrance view is animating.
        if (!General_Definitions.Vars.EntranceAnimating) {
            if (this.gameObject.name == Ent_Cam_Controller.ActiveAnimalName) {
                Cursor.SetCursor(HandCursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }
    }
    // Changes cursor back to mauser
    public void OnMouseExit() {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
