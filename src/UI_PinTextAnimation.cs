using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using General_Definitions;

// This class manages the pin texts whose lines comes from pin points displayed in 3d model
public class UI_PinTextAnimation : MonoBehaviour, IPointerClickHandler
{
    public GameObject Parent;       // This pin text's its parent
    public Text ThisText;           // The pin text itself
    public ClsPinInf ThisPin;       // The pin corresponding to this pin text

    // Start is called before the first frame update
    void Start()
    {
        // Find corresponding pin class
        if(Vars.DispPart != null)
        {
            foreach (ClsPinInf pin in Vars.DispPart.Pins)
            {
                // The text's parent was named by UI_PinTextController using the pin ID. The prefix
                // tells whether this is the left or the right text of that pin.
                if(Parent.name == "LeftPinTxt_" + pin.ID.ToString())
                {
                    ThisPin = pin;
                    ThisPin.PinTextLeft = ThisText;
                    break;
                }
                else if(Parent.name == "RightPinTxt_" + pin.ID.ToString())
                {
                    ThisPin = pin;
                    ThisPin.PinTextRight = ThisText;
                    break;
                }
            }
        }
    }

    // The function is triggered when pin text is clicked. So,
    // it selects the corresponding bone of this pin texts.
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        // Clicking the active pin's text turns it off. Clicking any other pin's text first turns
        // off the current one, so at most one pin is active.
        if (Vars.ActivePin != ThisPin)
        {
            if (Vars.ActivePin != null)
                Vars.ActivePin.DeActivate();
            ThisPin.Activate();
        }
        else
        {
            ThisPin.DeActivate();
        }
    }

    // When there any click on empty area, the pin text menu prefab will be deactivated
    private void LateUpdate()
    {
        // LateUpdate runs on every pin text, so a click on empty space deactivates the active pin.
        // Any click whose ray hits no collider counts as empty space.
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (!Physics.Raycast(ray, out hit))
            {
                if (Vars.ActivePin != null)
                {
                    Vars.ActivePin.DeActivate();
                }
            }
        }
    }
}
