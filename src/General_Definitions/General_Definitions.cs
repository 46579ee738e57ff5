/*
 * Declares the serializable record types for bones, pins, licence data and the request and reply
 * payloads, plus a static Vars class whose fields hold state shared across the program and a
 * ClsPinInf class that controls how one pin looks in the scene. Vars.ResizeFonts walks every bone
 * in Vars.Bones and every pin it owns, applying the default sizes from Vars.DefaultValues plus an
 * offset from Vars.FontSizeLevel. ClsPinInf.Activate and DeActivate enlarge and then shrink a pin
 * by the same factor and record or clear it in Vars.ActivePin, so each Activate should be followed
 * by one DeActivate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace General_Definitions
{

    /// <summary>
    /// Holds the client identifier for the licence and starts as an empty string.
    /// </summary>
    [Serializable]
    public class LicenceInformation
    {
        public string VetosClientID = "";
    }

    /// <summary>
    /// One pin record: the pin's own ID, the ID of the bone it belongs to, Latin and English
    /// descriptions, and a translation as three doubles.
    /// </summary>
    [Serializable]
    public class DBInfPins
    {
        public int ID;
        public int BONE_ID;
        public string DESC_LATIN;
        public string DESC_ENG;

        public double TransX;
        public double TransY;
        public double TransZ;
    }

    /// <summary>
    /// One bone record, with identifying codes and names, a type and level, Latin and English text,
    /// and geometry given as a center, max and min bound corners, a volume and a maximum distance
    /// to the center.
    /// </summary>
    [Serializable]
    public class DBInfBones
    {
        public int ID;
        public string Name;
        public string CODE;
        public string ROOT;
        public string COMP_BONE_CODE;
        public int BONE_TYPE;
        public int LEVEL;
        public string LATINE_NAME;
        public string ENG_NAME;
        public string LATINE_DESC;
        public string ENG_DESC;

        public double BONE_CENTER_X;
        public double BONE_CENTER_Y;
        public double BONE_CENTER_Z;

        public double BONE_MAX_BOUND_X;
        public double BONE_MAX_BOUND_Y;
        public double BONE_MAX_BOUND_Z;

        public double BONE_MIN_BOUND_X;
        public double BONE_MIN_BOUND_Y;
        public double BONE_MIN_BOUND_Z;

        public double BONE_VOLUME;
        public double MAX_DIST_TO_CENTER;
    }
    

    /// <summary>
    /// Reply payload that carries a result code, version and licence flags, and any bone and pin
    /// records that were returned.
    /// </summary>
    [Serializable]
    public class ReturnData
    {
        /// <summary>
        /// Starts as SomethingWrong, so a reply whose code is never set reads as a failure rather
        /// than success.
        /// </summary>
        public ReturnCodes ReturnCode = ReturnCodes.SomethingWrong;
        public string AddInf = "";
        public bool NewVersion;
        public bool IsBoneInfTaken;
        public bool IsPinInfTaken;
        /// <summary>
        /// Both lists start empty (capacity 0) rather than null, so a fresh ReturnData can be
        /// looped over without a null check.
        /// </summary>
        public List<DBInfBones> ListOfBones = new List<DBInfBones>(0);
        public List<DBInfPins> ListOfPins = new List<DBInfPins>(0);
        public string NewVersionUrl = string.Empty;
        public bool IsDeviceIDFound;
        public bool IsDemoLicenceContinue;
        public int RemDemoDuration;
    }

    /// <summary>
    /// Request payload for bone data, giving the user, device, bone code, client version and CPU
    /// architecture.
    /// </summary>
    [Serializable]
    public class BoneRequest
    {
        public string UserName;
        public string DeviceId;
        public string BoneCode;
        public string CurVersion;
        public string CPU_Architecture;
    }

    /// <summary>
    /// Request payload for login-type calls; RequestType is a free string here, and NewPassword and
    /// EMail sit beside the usual credentials.
    /// </summary>
    [Serializable]
    public class LoginRequest
    {
        public string UserName;
        public string Password;
        public string DeviceId;
        public string RequestType;
        public string NewPassword;
        public string EMail;

        public string CurVersion;
        public string CPU_Architecture;

    }

    /// <summary>
    /// Global state; every member is static, so all code reads and writes the same single copy.
    /// </summary>
    public static class Vars
    {
        public static AnimalTypes AnimalType = AnimalTypes.Horse;

        public static ClsBoneInf[] Bones;
        public static ClsBoneInf[] CompBones;

        public static ReturnData RetData;

        public static ClsBoneInf DispPart = null;


        public static PlayModes PlayMode = PlayModes.AnimationMode;
        
        public static SelectionTypes SelectionType = SelectionTypes.Single_Bone_Selection;
        public static LookDirections LookDirection = LookDirections.Forward;
         
        public static int DisplayLevel = 1;
        public static int SelectionLevel = 2;

        public static bool ChangeCamPos = false; //order of animal position change coming from navigation panel
        
        public static Languages Language = Languages.English;

        public static ClsBoneInf CurrAnimal = null; //points to current shown animal

        public static ClsBoneInf CurrCompAnimal = null; //points to current shown companion animal

        public static ClsPinInf ActivePin = null;
        
        public static NavDirection NavDir = NavDirection.Down; //Direction of navigation panel

        public static GameObject CurAnimalGroup = null;
        public static GameObject CurCompAnimalGroup = null;

        /// <summary>
        /// The index pairs each group name with its code: GroupNames[0] "Sheep_Group" pairs with
        /// "A" and GroupNames[3] "Dog_Group" with "D". The Comp arrays are those same pairs in
        /// reverse order, so CompGroupNames[0] "Dog_Group" goes with CompGroupCodes[0] "D".
        /// </summary>
        public static string[] GroupNames = { "Sheep_Group", "Beef_Group", "Horse_Group", "Dog_Group" };
        public static string[] CompGroupNames = { "Dog_Group", "Horse_Group", "Beef_Group", "Sheep_Group" }; 
        public static string[] GroupCodes = { "A", "B", "C", "D" };
        public static string[] CompGroupCodes = { "D", "C", "B", "A" };

        public static bool AdminMode = false;
        public static bool ShowLeftPanel = true;
        public static bool ShowRightPanel = false;
      
        public static bool PinTextsShouldBeReloaded = true; //true: user asked pin text reloading

        public static bool OnBoneScreen = true; //true: current screen is BoneScreen
        public static bool IsCollide = false;  //true: two objects collide with each other
         
        public static bool ShowPinTexts = false; // true: show bone named during selection 
        public static float DistMult = 2.0f; //zoom multiplier and limiter
        public static ReturnCodes ReturnCode = ReturnCodes.EverythingOK;


        public static bool FirstEntrance = false; //true: this is the first time to access to the system    
        public static string ToolTipText = ""; //Stores text of info panel 
         
        public static bool EntranceAnimating = false; // controls coroutine, 
         
        public static bool LoadNewSceneNow = false;
        public static bool DemoFirstEntrance = false;
        public static int RemainingDemoLicence = 0;
        public static bool NewVersion = false;
        public static string NewVersionLink = "";

        public static RequestType requestType = RequestType.CheckDemo;

        public static List<ClsBoneInf> AllBones = null;
        public static List<ClsPinInf> AllPins = null;


        public static LicenceInformation LicenceInf;
        
        public static bool touchHasControl = false;

        public static ClsBoneInf LastActiveBone = null;

        public static int FontSizeLevel = 0;

        public static ClsDefaultValues DefaultValues = new ClsDefaultValues();
      
        /// <summary>
        /// Re-applies sizes to every bone's tree view button and every pin, starting from
        /// DefaultValues and adding 2 for each FontSizeLevel step. Vars.Bones must be non-null, and
        /// each TreeViewButton needs a Text child, or the loop throws.
        /// </summary>
        public static void ResizeFonts()
        {

            // With FontSizeLevel 2: pin text 14+4=18, selected pin text 18+4=22, and below, button
            // height 20+4=24 and button font 14+4=18.
            int PinTextFontSize = DefaultValues.PinTextFontSize + Vars.FontSizeLevel * 2;
            int PinTextSelectedFontSize = DefaultValues.PinTextSelectedFontSize + Vars.FontSizeLevel * 2;


            foreach (var bone in Vars.Bones)
            {
                RectTransform TreeViewButtonRect = bone.TreeViewButton.GetComponent<RectTransform> ();
                // Only the height of the button rect changes; its width keeps its current
                // sizeDelta.x.
                TreeViewButtonRect.sizeDelta = new Vector2(TreeViewButtonRect.sizeDelta.x, DefaultValues.PanelBoneTextHeight + Vars.FontSizeLevel * 2);
                bone.TreeViewButton.GetComponentInChildren<Text>().fontSize =  DefaultValues.TreeViewButtonFontSize + Vars.FontSizeLevel * 2;

              foreach (var pin in bone.Pins)
                 {
                     // The sizes are stored on the pin as well, so a later Activate or DeActivate
                     // uses the new values instead of the old ones.
                     pin.FontSize = PinTextFontSize;
                     pin.SelectedFontSize = PinTextSelectedFontSize;
                     // A pin label may exist on one side only, so each side is checked for null on
                     // its own.
                     if (pin.LeftPinText != null)
                     { 
                         pin.LeftPinText.GetComponentInChildren<Text>().fontSize = PinTextFontSize;
                     }
                     if (pin.RightPinText != null)
                     {
                         pin.RightPinText.GetComponentInChildren<Text>().fontSize = PinTextFontSize;
                     }
                 }

              
             }


        }
        
    }

    /// <summary>
    /// Base sizes. ResizeFonts adds the FontSizeLevel offset to these and never changes them.
    /// </summary>
    public class ClsDefaultValues
    {
        public int TreeViewButtonFontSize = 14;
        public int PinTextFontSize = 14;
        public int PinTextSelectedFontSize = 18;
        public int PanelBoneTextHeight = 20;
        public int BoneShortDescFontSize = 24;
        public int BoneLongDescFontSize = 18;
    }

    /// <summary>
    /// Runtime state for one pin: its owning bone, its local and world positions, the scene objects
    /// that show it, and the font sizes used when it is plain or selected.
    /// </summary>
    public class ClsPinInf
    {
         public ClsBoneInf BoneOwner = null;
         public bool Added = false;
         public int ID = -1;
         public string BONE_Code = "";
         public string Desc_Latin = "";
         public string Desc_Eng = "";
         public Vector3 Position = new Vector3(0,0,0);  //pin positions relative to local animal position
         public Vector3 WorldPosition = new Vector3(0, 0, 0);  //pin position relative to world position
         public GameObject PinPoint = null; // point of the pin in 3d scene
         public GameObject LeftPinText = null; //label displaying pin type in 3d scene (only located left panel)
         public GameObject RightPinText = null; //label displaying pin type in 3d scene (only located right panel)
         public PinTextLocatedPanel LocatedPanel = PinTextLocatedPanel.Nothing; //defines the panel that this pin text located 
         public bool ShowLink = false; //true: Show link
         public string PinPointName = ""; //text of Pin Point gameobject 
         public int Index = -1; //list index of this pin

         public int FontSize = 14;
         public int SelectedFontSize = 18;

         
         /// <summary>
         /// These Text references are separate from the LeftPinText and RightPinText objects.
         /// Activate and DeActivate style only these, while ResizeFonts works through the
         /// GameObjects.
         /// </summary>
         public Text PinTextLeft;
         public Text PinTextRight;

         /// <summary>
         /// Scale factor for the selected pin point: Activate multiplies by it and DeActivate
         /// divides by it.
         /// </summary>
         float Multiplier = 3f;

         
                 
         /// <summary>
         /// Turns off the pin point and both labels and marks the pin as shown in no panel. It does
         /// not change scale, fonts or Vars.ActivePin.
         /// </summary>
         public void HidePin() //Just hides Pin
         {
             // A pin not yet Added is left as it is, and its panel and link flags keep their
             // values.
             if (!Added) return;

             if (PinPoint != null)
             {
                 PinPoint.SetActive(false);
             }
             if (LeftPinText != null)
             {
                 LeftPinText.SetActive(false);

             }
             if (RightPinText != null)
             {
                 RightPinText.SetActive(false);
             }

             this.LocatedPanel = PinTextLocatedPanel.Nothing;
             this.ShowLink = false;
         }

         /// <summary>
         /// Highlights the pin: bold text at SelectedFontSize with no wrapping, and a pin point
         /// three times larger.
         /// </summary>
         public void Activate()
         {
             // The scale is multiplied, not set. A localScale of (1,1,1) becomes (3,3,3), and
             // calling Activate twice without DeActivate gives (9,9,9).
             Vector3 temp = new Vector3(Multiplier, Multiplier, Multiplier);

             if (PinTextLeft != null)
             {
                 PinTextLeft.horizontalOverflow = HorizontalWrapMode.Overflow;
                 PinTextLeft.fontSize = SelectedFontSize;
                 PinTextLeft.fontStyle = FontStyle.Bold;

             }
             if (PinTextRight != null)
             {
                 PinTextRight.horizontalOverflow = HorizontalWrapMode.Overflow;
                 PinTextRight.fontSize = SelectedFontSize;
                 PinTextRight.fontStyle = FontStyle.Bold;
             }

             if (PinPoint != null)
             {
                 PinPoint.transform.localScale = Vector3.Scale(PinPoint.transform.localScale, temp);
             }
             // Only one pin is tracked here, so activating another pin replaces this reference
             // without deactivating the earlier one.
             Vars.ActivePin = this;
         }

         /// <summary>
         /// Undoes Activate: wrapped, normal-weight text at FontSize, and the pin point scaled back
         /// down.
         /// </summary>
         public void DeActivate()
         {
             // Multiplier is a float, so 1/Multiplier is float division (about 0.333). Then
             // (3,3,3) returns to about (1,1,1), with possible float rounding.
             Vector3 temp = new Vector3(1/Multiplier, 1/Multiplier, 1/Multiplier);
             if (PinTextLeft != null)
             {
                 PinTextLeft.horizontalOverflow = HorizontalWrapMode.Wrap;
                 PinTextLeft.fontSize = FontSize;
                 PinTextLeft.fontStyle = FontStyle.Normal;

             }
             if (PinTextRight != null)
             {
                 PinTextRight.horizontalOverflow = HorizontalWrapMode.Wrap;
                 PinTextRight.fontSize = FontSize;
                 PinTextRight.fontStyle = FontStyle.Normal;

             }

             if (PinPoint != null)
             {
                 PinPoint.transform.localScale = Vector3.Scale(PinPoint.transform.localScale, temp);
             }
             // Clears the global active pin unconditionally, even when a different pin is the one
             // stored there.
             Vars.ActivePin = null;
         }



    } 
}
