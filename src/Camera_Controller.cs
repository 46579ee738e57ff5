/*
 * Runs the viewer cameras for a bone model and its comparison model: a main camera, a second
 * camera for the compared bone, and a direction camera that looks at a small set of axis labels.
 * Start reads bone and pin records from Vars.RetData into Vars.Bones and Vars.CompBones, links
 * them into trees, sets up the UI and places the cameras. Each LateUpdate does one of two things.
 * When Vars.ChangeCamPos is set, it computes target points for Vars.LookDirection and starts
 * coroutines that glide the cameras there. Otherwise, in display mode, it reloads pin texts when
 * flagged and turns mouse, keyboard or touch input into orbit, pan and zoom. The static flags in
 * Vars (ChangeCamPos, PlayMode, PinTextsShouldBeReloaded) link these steps; MoveCamera switches
 * PlayMode to DisplayMode when it ends, and only then does input take effect.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using General_Definitions;

public class Camera_Controller : MonoBehaviour {
    /// <summary>
    /// Filled in Start with every active object tagged "Player"; TakeAndStoreBoneInf matches bone
    /// records to these objects by name.
    /// </summary>
    public GameObject[] Parts;
    public GameObject PINControlCanvas, TopPanelCanvas, LeftPanelCanvas;
    public Camera MainCamera, UICamera, SecondCamera, DirectionCamera;
    public Text UIBoneShortDesc, UIBoneLongDesc, textBoxInf;
    public RectTransform RecTrans_UILeftCanvas;
    /// <summary>
    /// Looked up in Start on the object named "UI_Main_Canvas" and left null if that object is
    /// missing; LateUpdate calls it in display mode whenever pins must be reloaded.
    /// </summary>
    UI_PinTextController PinTextController;
    public GameObject DirectionsPosition;
    /// <summary>
    /// CameraFocusPoint is the pivot the main camera orbits and pans with. CameraPosition is the
    /// glide target. CameraPrevFocusPoint is the look-at point that MoveCamera moves step by step
    /// toward the target focus.
    /// </summary>
    public Vector3 CameraPrevFocusPoint, CameraFocusPoint, CameraPosition;
    public Vector3 SecondCameraPrevFocusPoint, SecondCameraFocusPoint, SecondCameraPosition;
    public Vector3 Movement, CurPosOfCam;
    public Vector3 DirectionsCameraPrevFocusPoint, DirectionsCameraFocusPoint, DirectionsCameraPosition;
    public float MoveHorizontal, MoveVertical, MoveDepth, CtrlCommand, ShiftCommand, MouseMoveHorizontal, MouseMoveVertical;
    /// <summary>
    /// Latches for the mouse button that started a drag. Only one is set at a time, and it is
    /// cleared when that same button is released.
    /// </summary>
    public bool LeftClicked = false, RightClicked = false, MiddleButtonClicked = false;
    private RaycastHit ClosestPointHit1, ClosestPointHit2;
    /// <summary>
    /// Speed is the degrees turned per unit of axis input, Smoothing scales the per-frame lerp
    /// fraction of the glides, and DistToDirCamera is how far the direction camera sits from
    /// DirectionsPosition.
    /// </summary>
    private float Speed = 5f, Smoothing = 5f, DistToDirCamera = 12;
    /// <summary>
    /// Handles to running glide coroutines, kept so that a new glide can stop the old one before it
    /// starts and two coroutines never fight over one camera.
    /// </summary>
    IEnumerator BoneMovementAnimation = null, CompBoneMovementAnimation = null, DirectionsMovementAnimation = null;
    public GameObject Dir_Right_Text, Dir_Left_Text, Dir_Top_Text, Dir_Bottom_Text, Dir_Front_Text, Dir_Back_Text;
    public GameObject Dir_Right, Dir_Left, Dir_Top, Dir_Bottom, Dir_Front, Dir_Back;
    private GUIStyle MyGUIStyle = null;
    public Dropdown DropDownLanguage;
    private Touch Barnak;
    public Vector3 pastFingerpos, currFingerpos;
    

    /// <summary>
    /// Handles one frame of desktop input in priority order. A scroll zoom returns at once. Holding
    /// Ctrl pans. Otherwise keyboard axes orbit and return, and if they are idle a drag with the
    /// latched mouse button orbits or rolls.
    /// </summary>
    private void CameraRotationUsingKeyBoard() {
        MouseMoveHorizontal = Input.GetAxis("Mouse X");
        MouseMoveVertical = Input.GetAxis("Mouse Y");

        // A button is latched only while none is held. For example, if the left button is pressed
        // and then the right, the right press is ignored until the left button goes up.
        if (!LeftClicked && !RightClicked && !MiddleButtonClicked) {
            LeftClicked = Input.GetMouseButtonDown(0);
            RightClicked = Input.GetMouseButtonDown(1);
            MiddleButtonClicked = Input.GetMouseButtonDown(2);
        }
        else {
            if (LeftClicked && Input.GetMouseButtonUp(0)) {
                LeftClicked=false;
            }
            else if (RightClicked && Input.GetMouseButtonUp(1)) {
                RightClicked=false;
            }
            else if (MiddleButtonClicked && Input.GetMouseButtonUp(2)) {
                MiddleButtonClicked=false;
            }
        }

        MoveHorizontal = Input.GetAxis("Horizontal");
        MoveVertical = Input.GetAxis("Vertical");
        MoveDepth = Input.GetAxis("Mouse ScrollWheel");
        CtrlCommand = Input.GetAxis("Ctrl");

        float SurfaceGap = Funcs.MAX(0.5f, 2f / Vars.DispPart.Level);
        // Scrolling back (negative) is refused once the camera is more than 4 times
        // DistanceToTheCenter away, and scrolling forward is refused near the surface. With
        // DistanceToTheCenter 2 and MoveDepth 0.1, the limit is 2.3, so a camera at 2.35 moves in
        // and one at 2.25 does not.
        if (!Funcs.IsZero(MoveDepth)) {
            float dist = Vector3.Distance(transform.position, Vars.DispPart.WorldPosition);
            if (Funcs.IsNegative(MoveDepth) && dist > 4f * Vars.DispPart.DistanceToTheCenter || Funcs.IsPositive(MoveDepth) && (dist < 1.1 * Vars.DispPart.DistanceToTheCenter + MoveDepth)) {
                return;
            }

            // Moves along the camera's own forward axis. The second camera takes the same step,
            // and only the main camera's distance is checked.
            Movement = new Vector3(0f, 0f, MoveDepth);
            transform.Translate(Movement, Space.Self);
            SecondCamera.transform.Translate(Movement, Space.Self);
            // LateUpdate picks this up on a later frame and rebuilds the pin labels for the new
            // view.
            Vars.PinTextsShouldBeReloaded = true;
            return;
        }

        if (!Funcs.IsZero(CtrlCommand)) {
            SurfaceGap = 0.05f;
            // Side raycasts find the nearest collider on each side. A step toward a surface closer
            // than SurfaceGap is skipped.
            bool LeftBoundReached = Physics.Raycast(transform.position, -transform.right, out ClosestPointHit1);
            bool RightBoundReached = Physics.Raycast(transform.position, +transform.right, out ClosestPointHit2);
            // A positive horizontal axis moves the camera toward -right, so the left ray guards
            // that case and the right ray guards the other. With MoveHorizontal 1, the step is 0.1
            // to the left, and it is skipped if a collider on that side is closer than 0.05.
            if (!(Funcs.IsPositive(MoveHorizontal) && LeftBoundReached && ClosestPointHit1.distance < SurfaceGap || Funcs.IsNegative(MoveHorizontal) && RightBoundReached && ClosestPointHit2.distance < SurfaceGap)) {
                Movement = new Vector3(-MoveHorizontal * 0.1f, 0f, 0f);
                CurPosOfCam = transform.position;
                transform.Translate(Movement, Space.Self);
                // Translate takes a local offset, so the world-space step is read back from the
                // position change and added to the focus point. The orbit pivot then pans with the
                // camera.
                Movement = transform.position - CurPosOfCam;
                CameraFocusPoint += Movement;
                Vars.PinTextsShouldBeReloaded = true;
            }

            // The same guard on the vertical axis: a positive vertical axis moves the camera down
            // (-up), which the first ray checks.
            bool TopBoundReached = Physics.Raycast(transform.position, -transform.up, out ClosestPointHit1);
            bool BottomBoundReached = Physics.Raycast(transform.position, +transform.up, out ClosestPointHit2);
            if (!(Funcs.IsPositive(MoveVertical) && TopBoundReached && ClosestPointHit1.distance < SurfaceGap || Funcs.IsNegative(MoveVertical) && BottomBoundReached && ClosestPointHit2.distance < SurfaceGap)) {
                Movement = new Vector3(0f, -MoveVertical * 0.1f, 0f);
                CurPosOfCam = transform.position;
                transform.Translate(Movement, Space.Self);
                Movement = transform.position - CurPosOfCam;
                CameraFocusPoint += Movement;
                Vars.PinTextsShouldBeReloaded = true;
            }
        }
        else {
            // Yaw and then pitch are applied in the same frame, about each camera's own axes. All
            // three cameras get the same angles, so the compared view and the direction labels
            // stay lined up with the main view. For example, Horizontal 1 with Speed 5 turns 5
            // degrees the other way about up.
            if (!Funcs.IsZero(MoveHorizontal) || !Funcs.IsZero(MoveVertical)) {
                transform.RotateAround(CameraFocusPoint, transform.up, -MoveHorizontal * Speed);
                SecondCamera.transform.RotateAround(SecondCameraFocusPoint, SecondCamera.transform.up, -MoveHorizontal * Speed);
                DirectionCamera.transform.RotateAround(DirectionsPosition.transform.position, DirectionCamera.transform.up, -MoveHorizontal * Speed);
                RotateDirectionLabels();
                Vars.PinTextsShouldBeReloaded = true;
                
                transform.RotateAround(CameraFocusPoint, transform.right, MoveVertical * Speed);
                SecondCamera.transform.RotateAround(SecondCameraFocusPoint, SecondCamera.transform.right, MoveVertical * Speed);
                DirectionCamera.transform.RotateAround(DirectionsPosition.transform.position, DirectionCamera.transform.right, MoveVertical * Speed);
                RotateDirectionLabels();
                Vars.PinTextsShouldBeReloaded = true;

                // Returning here keeps a mouse drag from adding a second rotation in a frame where
                // the keyboard already turned the view.
                return;
            }
            
            // Only one drag acts per frame, checked in this order: middle drag rolls about the
            // forward axis, left drag yaws on horizontal motion, and right drag pitches on
            // vertical motion.
            if (MiddleButtonClicked && !Funcs.IsZero(MouseMoveHorizontal)) {
                transform.RotateAround(CameraFocusPoint, transform.forward, MouseMoveHorizontal * Speed);
                SecondCamera.transform.RotateAround(SecondCameraFocusPoint, SecondCamera.transform.forward, MouseMoveHorizontal * Speed);
                DirectionCamera.transform.RotateAround(DirectionsPosition.transform.position, DirectionCamera.transform.forward, MouseMoveHorizontal * Speed);
                RotateDirectionLabels();
                Vars.PinTextsShouldBeReloaded = true;
            }
            else if (LeftClicked && !Funcs.IsZero(MouseMoveHorizontal)) {
                transform.RotateAround(CameraFocusPoint, transform.up, MouseMoveHorizontal * Speed);
                SecondCamera.transform.RotateAround(SecondCameraFocusPoint, SecondCamera.transform.up, MouseMoveHorizontal * Speed);
                DirectionCamera.transform.RotateAround(DirectionsPosition.transform.position, DirectionCamera.transform.up, MouseMoveHorizontal * Speed);
                RotateDirectionLabels();
                Vars.PinTextsShouldBeReloaded = true;
            }
            else if (RightClicked && !Funcs.IsZero(MouseMoveVertical)) {
                transform.RotateAround(CameraFocusPoint, transform.right, -MouseMoveVertical * Speed);
                SecondCamera.transform.RotateAround(SecondCameraFocusPoint, SecondCamera.transform.right, -MouseMoveVertical * Speed);
                DirectionCamera.transform.RotateAround(DirectionsPosition.transform.position, DirectionCamera.transform.right, -MouseMoveVertical * Speed);
                RotateDirectionLabels();
                Vars.PinTextsShouldBeReloaded = true;
            }
        }
    }

    /// <summary>
    /// One finger orbits the view and two fingers pinch to zoom. Any other number of touches does
    /// nothing.
    /// </summary>
    private void CameraRotationUsingTouch() {
        if (Input.touchCount == 1) {
            Touch screenTouch = Input.GetTouch(0);
            if (screenTouch.phase == TouchPhase.Began) {
                // Finger positions are kept in viewport units (0 to 1), so the full screen width
                // maps to 360 degrees. Dragging right across half the width gives fingerDelta.x =
                // -0.5, which is a 180-degree yaw.
                pastFingerpos = MainCamera.ScreenToViewportPoint(screenTouch.position);
            }
            else if (screenTouch.phase == TouchPhase.Moved) {
                Vector3 fingerDelta = pastFingerpos - MainCamera.ScreenToViewportPoint(screenTouch.position);
                transform.RotateAround(CameraFocusPoint, transform.up, -fingerDelta.x * 360);
                SecondCamera.transform.RotateAround(SecondCameraFocusPoint, SecondCamera.transform.up, -fingerDelta.x * 360);
                DirectionCamera.transform.RotateAround(DirectionsPosition.transform.position, DirectionCamera.transform.up, -fingerDelta.x * 360);
                transform.RotateAround(CameraFocusPoint, transform.right, fingerDelta.y * 360);
                SecondCamera.transform.RotateAround(SecondCameraFocusPoint, SecondCamera.transform.right, fingerDelta.y * 360);
                DirectionCamera.transform.RotateAround(DirectionsPosition.transform.position, DirectionCamera.transform.right, fingerDelta.y * 360);
                RotateDirectionLabels();
                Vars.PinTextsShouldBeReloaded = true;
                // Storing the current point makes the next Moved phase measure only the motion
                // since this frame.
                pastFingerpos = MainCamera.ScreenToViewportPoint(screenTouch.position);
            }
            else if (screenTouch.phase == TouchPhase.Ended) {
                pastFingerpos = Vector2.zero;
            }
        }
        else if (Input.touchCount == 2) {
            Touch t1 = Input.GetTouch(0);
            Touch t2 = Input.GetTouch(1);
            // Subtracting deltaPosition recovers each finger's position in the previous frame, so
            // the pinch compares the finger spacing before and now.
            Vector2 t1p = t1.position - t1.deltaPosition;
            Vector2 t2p = t2.position - t2.deltaPosition;
            float delta = (t1p - t2p).magnitude;
            float mag = (t1.position - t2.position).magnitude;
            // Spreading the fingers zooms in, at one unit per 100 pixels. A spacing that grows
            // from 300 to 350 pixels gives MoveDepth 0.5.
            MoveDepth = (mag - delta)/100;
            Debug.Log(MoveDepth);
            
            float dist = Vector3.Distance(transform.position, Vars.DispPart.WorldPosition);
            // The same distance limits as the scroll zoom. Unlike the scroll zoom, this path moves
            // only the main camera.
            if (Funcs.IsNegative(MoveDepth) && dist > 4f * Vars.DispPart.DistanceToTheCenter || Funcs.IsPositive(MoveDepth) && (dist < 1.1 * Vars.DispPart.DistanceToTheCenter + MoveDepth)) {
                return;
            }
            Movement = new Vector3(0f, 0f, MoveDepth);
            transform.Translate(Movement, Space.Self);
            Vars.PinTextsShouldBeReloaded = true;
        }
    }
    
    void OnGUI(){
    }

    /// <summary>
    /// Turns every bone record whose CODE starts with BoneStartCode into a ClsBoneInf, in list
    /// order, and hands it to Funcs.PushBack on BoneArr. BoneArr is passed by ref so any array that
    /// Funcs.PushBack assigns reaches the caller's field. Single bones are tied to the Parts object
    /// with the same name. A record with an empty ROOT is stored as the animal root, or as the
    /// comparison root when AnimalInScene is false.
    /// </summary>
    private void TakeAndStoreBoneInf(string BoneStartCode, ref ClsBoneInf[] BoneArr, bool AnimalInScene) {
        foreach (DBInfBones RetBone in Vars.RetData.ListOfBones) {
            if (RetBone.CODE.StartsWith(BoneStartCode)) {
                ClsBoneInf BoneData = new ClsBoneInf {
                    Bone = RetBone,
                    
                    Name = RetBone.Name,
                    
                    Code = RetBone.CODE,
                    
                    CompBoneCode = RetBone.COMP_BONE_CODE,
                    
                    Level = RetBone.LEVEL,
                    
                    ParentCode = RetBone.ROOT,
                    
                    LatineName = RetBone.LATINE_NAME,
                    
                    EngName = RetBone.ENG_NAME,
                    
                    LatineLongDesc = RetBone.LATINE_DESC,
                    
                    EngLongDesc = RetBone.ENG_DESC
                };
                // Record values are narrowed to float for Unity vectors. The bone's center and
                // bounds come straight from the record here.
                BoneData.DistanceToTheCenter = (float)RetBone.MAX_DIST_TO_CENTER;
                
                BoneData.Volume = RetBone.BONE_VOLUME;
                
                BoneData.BoneCenter.x = (float)RetBone.BONE_CENTER_X;
                BoneData.BoneCenter.y = (float)RetBone.BONE_CENTER_Y;
                BoneData.BoneCenter.z = (float)RetBone.BONE_CENTER_Z;
                
                BoneData.BoneMaxBound.x = (float)RetBone.BONE_MAX_BOUND_X;
                BoneData.BoneMaxBound.y = (float)RetBone.BONE_MAX_BOUND_Y;
                BoneData.BoneMaxBound.z = (float)RetBone.BONE_MAX_BOUND_Z;
                
                BoneData.BoneMinBound.x = (float)RetBone.BONE_MIN_BOUND_X;
                BoneData.BoneMinBound.y = (float)RetBone.BONE_MIN_BOUND_Y;
                BoneData.BoneMinBound.z = (float)RetBone.BONE_MIN_BOUND_Z;

                // A group has no scene object of its own and starts with empty child arrays,
                // which are filled later when the tree is linked.
                if (RetBone.BONE_TYPE == (int)BoneTypes.GroupOfBone) {
                    BoneData.BoneType = BoneTypes.GroupOfBone;
                    BoneData.SubBones = new ClsBoneInf[0];
                    BoneData.NextBones = new ClsBoneInf[0];
                }
                else {
                    BoneData.BoneType = BoneTypes.SingleBone;

                    bool Gotcha = false;
                    // Linear search by object name, where the first match wins. A bone with no
                    // matching object is still added, with Object left unset.
                    for (int i = 0; i < Parts.Length; i++) {
                        if (Parts[i].name == BoneData.Name) {
                            BoneData.Object = Parts[i];
                            
                            Vector3 ColorInHsv;
                            Renderer rend = BoneData.Object.GetComponent<Renderer>();
                            // sharedMaterial is the asset shared by every renderer that uses it,
                            // so the original emission is saved here for later restoring.
                            BoneData.BoneMat = rend.sharedMaterial;
                                                        
                            BoneData.OrigEmColor = BoneData.BoneMat.GetColor("_EmissionColor");
                            Color.RGBToHSV(BoneData.OrigEmColor, out ColorInHsv.x, out ColorInHsv.y, out ColorInHsv.z);
                            // Doubles the HSV brightness and caps it at 0.75. A value of 0.3
                            // becomes 0.6, while 0.5 would become 1.0 and is cut to 0.75.
                            ColorInHsv.z = (float)Funcs.MIN(0.75, ColorInHsv.z*2);
                            BoneData.ShineEmColor = Color.HSVToRGB(ColorInHsv.x, ColorInHsv.y, ColorInHsv.z);
                            
                            
                            // Reading .material, unlike sharedMaterial, makes Unity give this
                            // renderer its own material instance; its current color is stored as
                            // ObjectColor.
                            BoneData.ObjectColor = BoneData.Object.GetComponent<Renderer>().material.color;

                            Gotcha = true;
                            break;
                        }
                    }
                    
                    if (Gotcha == false) {
                        // Logs the bone name when no scene object has that name.
                        Debug.Log(BoneData.Name + " isimli nesne sahnede bulunamadı...");
                    }
                }
                
                Funcs.PushBack<ClsBoneInf>(ref BoneArr, BoneData);
                // When more than one record has an empty parent code, the last one read becomes
                // the root.
                if (BoneData.ParentCode == "") {
                    if (AnimalInScene) {
                        Vars.CurrAnimal = BoneData;
                    }
                    else {
                        Vars.CurrCompAnimal = BoneData;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Setup order matters. Parts must be gathered before bones are read, bones must be read before
    /// DetermineOtherInf links them and sets Vars.DispPart, and that must come before pins, UI and
    /// camera placement use it.
    /// </summary>
    private void Start() {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

        Vars.Bones = new ClsBoneInf[0];
        Vars.CompBones = new ClsBoneInf[0];
        // FindGameObjectsWithTag returns only active objects, so parts under groups that were
        // inactive at this point are not found.
        Parts = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] AnimalGroup = GameObject.FindGameObjectsWithTag("AnimalGroup");
        // Keeps active only the group named for the current animal type and its comparison group.
        // Every other tagged group is switched off.
        for (int i = 0; i < AnimalGroup.Length; i++) {
            if (AnimalGroup[i].name == Vars.GroupNames[(int)Vars.AnimalType] || AnimalGroup[i].name == Vars.CompGroupNames[(int)Vars.AnimalType]) {
                AnimalGroup[i].SetActive(true);
            }
            else {
                AnimalGroup[i].SetActive(false);
            }
        }

        // The bone code prefix for the selected animal type picks which records belong to the main
        // model; the comparison prefix picks the second model.
        string Src = Vars.GroupCodes[(int)Vars.AnimalType];
        TakeAndStoreBoneInf(Src, ref Vars.Bones, true);
        
        string Comp = Vars.CompGroupCodes[(int)Vars.AnimalType];
        TakeAndStoreBoneInf(Comp, ref Vars.CompBones, false);
        
        // ChangeCamPos starts the first glide on the first LateUpdate, and AnimationMode keeps
        // input off until that glide ends.
        Vars.DisplayLevel = 1;
        Vars.SelectionLevel = 2;
        Vars.NavDir = NavDirection.Down;
        Vars.ChangeCamPos = true;
        Vars.PinTextsShouldBeReloaded = true;
        Vars.PlayMode = PlayModes.AnimationMode;
        
        CameraPrevFocusPoint = SecondCameraPrevFocusPoint = DirectionsCameraPrevFocusPoint = Vector3.zero;
        
        // GameObject.Find only returns active objects, which is why these lookups come after the
        // groups are switched on above.
        Vars.CurAnimalGroup = GameObject.Find(Vars.GroupNames[(int)Vars.AnimalType]);
        Vars.CurCompAnimalGroup = GameObject.Find(Vars.CompGroupNames[(int)Vars.AnimalType]);
        
        UIBoneShortDesc.text = "";
        UIBoneLongDesc.text = "";
        DetermineOtherInf();
        DeterminePinInf();

        if (Vars.AdminMode) {
            PINControlCanvas.SetActive(true);
            LeftPanelCanvas.SetActive(false);
            LeftPanelCanvas.GetComponent<UI_TabController>().ChangeBoneSelectionOption();
        }
        else {
            PINControlCanvas.SetActive(false);
            LeftPanelCanvas.SetActive(true);
            
            UI_TreeViewController TreeView = LeftPanelCanvas.GetComponent<UI_TreeViewController>();
            TreeView.AddAllBonesToTreeViewPanel();
            TreeView.PopulizeTreeViewPanel(Vars.DispPart);

            UI_TabController Tab = LeftPanelCanvas.GetComponent<UI_TabController>();
            Tab.ChangePinTextDisplayOption();
            Tab.ChangeBoneSelectionOption();
        }

        // Pin texts depend on this controller, so the canvas must exist for display mode to reload
        // pins.
        GameObject UI_Main_Canvas = GameObject.Find("UI_Main_Canvas");
        if (UI_Main_Canvas != null) {
            PinTextController = UI_Main_Canvas.GetComponent<UI_PinTextController>();
        }

        // Initial placement is 6 times the bone's radius along +x from each model. The second line
        // relies on Vars.DispPart.ComparedBone having been linked by DetermineOtherInf.
        transform.position = Vars.DispPart.WorldPosition + new Vector3(6 * Vars.DispPart.DistanceToTheCenter, 0f, 0f);
        SecondCamera.transform.position = Vars.DispPart.ComparedBone.WorldPosition + new Vector3(6 * Vars.DispPart.ComparedBone.DistanceToTheCenter, 0f, 0f);
        DirectionCamera.transform.position = DirectionsPosition.transform.position + new Vector3(DistToDirCamera, 0f, 0f);

        RotateDirectionLabels();

        // English shows the English names and Turkish the Latin ones, as textBoxInf does in
        // LateUpdate.
        GameObject.Find("TextBoxInf").GetComponent<Text>().text = (Vars.Language == Languages.English) ? Vars.CurrAnimal.EngName : Vars.CurrAnimal.LatineName;
        GameObject.Find("TextCompBone").GetComponent<Text>().text = (Vars.Language == Languages.English) ? Vars.CurrCompAnimal.EngName : Vars.CurrCompAnimal.LatineName;
        // Dropdown entry 0 stands for English and entry 1 for the other language.
        if (Vars.Language == Languages.English) {
            DropDownLanguage.value = 0;
        }
        else {
            DropDownLanguage.value = 1;
        }
    }
    /// <summary>
    /// Runs after all Update calls each frame. A pending camera change takes the whole frame;
    /// otherwise, in display mode, it refreshes pins and handles input.
    /// </summary>
    private void LateUpdate() {
        try {
            if (Vars.ChangeCamPos) {
                DetermineActiveBonePoints();
                // Clears the button latches so a button held during the glide does not keep
                // orbiting when the glide ends.
                LeftClicked = RightClicked = MiddleButtonClicked = false;
                Vars.ChangeCamPos = false;
                if (BoneMovementAnimation != null) {
                    StopCoroutine(BoneMovementAnimation);
                }

                BoneMovementAnimation = MoveCamera(CameraPosition, CameraFocusPoint);
                // Input stays off in AnimationMode until MoveCamera reaches its target and
                // switches to DisplayMode.
                Vars.PlayMode = PlayModes.AnimationMode;
                StartCoroutine(BoneMovementAnimation);

                DetermineDirectionCameraPoint();
                if (DirectionsMovementAnimation != null) {
                    StopCoroutine(DirectionsMovementAnimation);
                }
                DirectionsMovementAnimation = MoveDirectionsCamera(DirectionsCameraPosition, DirectionsCameraFocusPoint);
                StartCoroutine(DirectionsMovementAnimation);

                // The second camera glides only when the displayed bone has a counterpart;
                // otherwise it stays where it was.
                if (Vars.DispPart.ComparedBone != null) {
                    DetermineCompBonePoints();
                    if (CompBoneMovementAnimation != null) {
                        StopCoroutine(CompBoneMovementAnimation);
                    }
                    CompBoneMovementAnimation = MoveSecondCamera(SecondCameraPosition, SecondCameraFocusPoint);
                    StartCoroutine(CompBoneMovementAnimation);
                }
                return;
            }
        }
        catch (Exception ExMessage) {
            // An exception while setting up a glide is only logged, and the frame goes on to the
            // display-mode code below.
            Debug.Log(ExMessage.Message);
        }

        if (Vars.PlayMode == PlayModes.DisplayMode) {
            if (Vars.PinTextsShouldBeReloaded) {
                // Pins are hidden first, so labels for the old view do not stay on screen while
                // the new set is built.
                Vars.DispPart.HideAllPins();
                PinTextController.AddPinTextAndPoints();
                PinTextController.PopulizePinTextPanels();
                Vars.PinTextsShouldBeReloaded = false;
            }
            
            // Pointer positions inside the left panel's width, measured from the screen's left
            // edge, are left to the UI and do not move the camera.
            if (Input.mousePosition.x >= RecTrans_UILeftCanvas.rect.width) {
                if (Input.touchCount>0) {
                    RaycastHit ClosestPointHit;
                    Ray MyRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // A touch that hits no collider resets the info text to the animal's name in
                    // the chosen language and clears the selection of sub-bones.
                    if (!Physics.Raycast(MyRay, out ClosestPointHit)) {
                        textBoxInf.text = (Vars.Language == Languages.English) ? Vars.CurrAnimal.EngName : Vars.CurrAnimal.LatineName;
                        Vars.DispPart.DeSelectAllSubBones();
                    }
                    CameraRotationUsingTouch();
                }
                else {
                    CameraRotationUsingKeyBoard();
                }
            }
        }
    }

    /// <summary>
    /// Attaches each pin record to its owning bone, found by record ID among Vars.Bones, and keeps
    /// only pins whose owner code has the current animal prefix. Stored pin positions are offsets
    /// from the animal group, so with Position (1,2,0) and the group at (10,0,0), WorldPosition is
    /// (11,2,0).
    /// </summary>
    public void DeterminePinInf() {
        string Src = Vars.GroupCodes[(int)Vars.AnimalType];
        foreach (DBInfPins RetPin in Vars.RetData.ListOfPins) {
            ClsPinInf Pin = new ClsPinInf();
            FindBone(RetPin.BONE_ID, ref Pin.BoneOwner, false);
            if (Pin.BoneOwner != null) {
                if (Pin.BoneOwner.Code.StartsWith(Src)) {
                    Pin.ID = RetPin.ID;
                    Pin.Desc_Latin = RetPin.DESC_LATIN;
                    Pin.Desc_Eng = RetPin.DESC_ENG;
                    Pin.Position.x = (float)RetPin.TransX;
                    Pin.Position.y = (float)RetPin.TransY;
                    Pin.Position.z = (float)RetPin.TransZ;
                    // A zero position marks a pin that has not been placed. It is still added to
                    // its bone, but without a world position and without setting Added.
                    if (Pin.Position != Vector3.zero) {
                        Pin.WorldPosition = Pin.Position + Vars.CurAnimalGroup.transform.position;
                        Pin.Added = true;
                    }
                    Funcs.PushBack<ClsPinInf>(ref Pin.BoneOwner.Pins, Pin);
                }
            }
        }
    }
    /// <summary>
    /// Builds both bone trees in passes whose order matters. First, parents are linked and each
    /// bone goes into its parent's NextBones. Next, each single bone computes its bounds and is
    /// pushed into SubBones of every ancestor. Only then do groups compute bounds, and after that
    /// counterparts are linked by code.
    /// </summary>
    public void DetermineOtherInf() {
        foreach (ClsBoneInf CurrBone in Vars.Bones) {
            if (CurrBone.ParentCode != "") {
                FindBone(CurrBone.ParentCode, ref CurrBone.Parent, false);
                Funcs.PushBack<ClsBoneInf>(ref CurrBone.Parent.NextBones, CurrBone);
            }
            else {
                // The bone with no parent code becomes the displayed part. If several have none,
                // the last one in Vars.Bones wins.
                Vars.DispPart = CurrBone;
            }
        }
        
        foreach (ClsBoneInf CurrBone in Vars.Bones) {
            if (CurrBone.BoneType == BoneTypes.SingleBone) {
                CurrBone.DetermineObjectBounds(false);
                ClsBoneInf GroupBone = CurrBone;
                // Walks up to the root, so a group lists every single bone below it. For a chain A
                // to B to C with C single, C is pushed into both B.SubBones and A.SubBones.
                while (GroupBone.Parent != null) {
                    GroupBone = GroupBone.Parent;
                    Funcs.PushBack<ClsBoneInf>(ref GroupBone.SubBones, CurrBone);
                }
            }
        }
        
        foreach (ClsBoneInf CurrBone in Vars.Bones) {
            if (CurrBone.BoneType == BoneTypes.GroupOfBone) {
                CurrBone.DetermineObjectBounds(false);
            }
        }

        foreach (ClsBoneInf CurrBone in Vars.Bones) {
            // Sets ComparedBone to the comparison bone with the matching code, or to null when
            // there is none.
            FindBoneInCompBones(CurrBone.CompBoneCode, ref CurrBone.ComparedBone);
        }

        foreach (ClsBoneInf CurrBone in Vars.CompBones) {
            if (CurrBone.ParentCode != "") {
                FindBone(CurrBone.ParentCode, ref CurrBone.Parent, true);
                Funcs.PushBack<ClsBoneInf>(ref CurrBone.Parent.NextBones, CurrBone);
            }
        }
        
        foreach (ClsBoneInf CurrBone in Vars.CompBones) {
            if (CurrBone.BoneType == BoneTypes.SingleBone) {
                CurrBone.DetermineObjectBounds(true);
                ClsBoneInf GroupBone = CurrBone;
                while (GroupBone.Parent != null) {
                    GroupBone = GroupBone.Parent;
                    Funcs.PushBack<ClsBoneInf>(ref GroupBone.SubBones, CurrBone);
                }
            }
        }
        
        foreach (ClsBoneInf CurrBone in Vars.CompBones) {
            if (CurrBone.BoneType == BoneTypes.GroupOfBone) {
                CurrBone.DetermineObjectBounds(true);
            }
        }

        foreach (ClsBoneInf CurrBone in Vars.Bones) {
            if (CurrBone.NextBones.Length != 0) {
                // Array.Sort orders children by ClsBoneInf's own comparison. Only the main tree's
                // child lists are sorted.
                Array.Sort(CurrBone.NextBones);
            }
        }
    }
    /// <summary>
    /// Clears the ref first, then takes the first bone in the chosen array whose Code equals
    /// BoneCode. If none matches, the ref stays null and the code is logged.
    /// </summary>
    public void FindBone(string BoneCode, ref ClsBoneInf Bone, bool IsComparedBone) {
        Bone = null;
        ClsBoneInf[] Src;
        if (IsComparedBone) {
            Src = Vars.CompBones;
        }
        else {
            Src = Vars.Bones;
        }
        foreach (ClsBoneInf CurrBone in Src) {
            if (CurrBone.Code == BoneCode) {
                Bone = CurrBone;
                break;
            }
        }
        if (Bone == null) {
            Debug.Log(BoneCode + " kodlu kemik bulunamadı...");
        }
    }
    /// <summary>
    /// The same lookup by the record's ID. If no bone matches, the ref is left null and nothing is
    /// logged.
    /// </summary>
    public void FindBone(int BoneID, ref ClsBoneInf Bone, bool IsComparedBone) {
        Bone = null;
        ClsBoneInf[] Src;
        if (IsComparedBone) {
            Src = Vars.CompBones;
        }
        else {
            Src = Vars.Bones;
        }
        foreach (ClsBoneInf CurrBone in Src) {
            if (CurrBone.Bone.ID == BoneID) {
                Bone = CurrBone;
                break;
            }
        }
    }
    /// <summary>
    /// Searches only Vars.CompBones, returning the first code match or null, and does not log.
    /// </summary>
    public void FindBoneInCompBones(string CompBoneCode, ref ClsBoneInf CompBone) {
        CompBone = null;
        foreach (ClsBoneInf CurrCompBone in Vars.CompBones) {
            if (CurrCompBone.Code == CompBoneCode) {
                CompBone = CurrCompBone;
                break;
            }
        }
    }
    /// <summary>
    /// Returns the position in Vars.Bones of the first bone with this code, or -1 if there is none.
    /// </summary>
    public int FindIndexOfBone(string BoneCode) {
        int i = 0;
        foreach (ClsBoneInf Bone in Vars.Bones) {
            if (Bone.Code == BoneCode) {
                return i;
            }
            i++;
        }
        return -1;
    }
    /// <summary>
    /// Glides by covering a fixed share of the remaining gap each frame: T is Smoothing times
    /// fixedDeltaTime, which is 0.1 at the default 0.02. From 10 units away that leaves 9, then
    /// 8.1, and so on. The loop stops below 0.01/Level (0.0025 at Level 4), then snaps exactly onto
    /// the target.
    /// </summary>
    private IEnumerator MoveCamera(Vector3 Position, Vector3 LookAtPos) {
        while (!Funcs.IsLT(Vector3.Distance(transform.position, Position), 0.01f / Vars.DispPart.Level)) {
            float T = Smoothing * Time.fixedDeltaTime;
            transform.position = Vector3.Lerp(transform.position, Position, T);
            CameraPrevFocusPoint = Vector3.Lerp(CameraPrevFocusPoint, LookAtPos, T);
            // When looking straight up or down, world up is parallel to the view direction and
            // LookAt has no stable roll, so the camera's own up is used.
            if (Vars.LookDirection == LookDirections.Bottom || Vars.LookDirection == LookDirections.Top) {
                transform.LookAt(CameraPrevFocusPoint, transform.up);                
            }
            else {
                transform.LookAt(CameraPrevFocusPoint, Vector3.up);
            }
            yield return null;
        }
        transform.position = Position;
        CameraPrevFocusPoint = LookAtPos;
        if (Vars.LookDirection == LookDirections.Bottom || Vars.LookDirection == LookDirections.Top) {
            transform.LookAt(CameraPrevFocusPoint, transform.up);                
        }
        else {
            transform.LookAt(CameraPrevFocusPoint, Vector3.up);
        }
        // Reaching the target enables input and asks for the pins to be rebuilt for the new view.
        Vars.PlayMode = PlayModes.DisplayMode;
        Vars.PinTextsShouldBeReloaded = true;
    }
    private IEnumerator MoveSecondCamera(Vector3 SecondCamPosition, Vector3 SecondCamLookAtPos) {
        // The loop also ends if the displayed bone loses its counterpart during the glide; the
        // camera then snaps to the target.
        while (Vars.DispPart.ComparedBone != null && !Funcs.IsLT(Vector3.Distance(SecondCamera.transform.position, SecondCamPosition), 0.01f / Vars.DispPart.ComparedBone.Level)) {
            float T = Smoothing * Time.fixedDeltaTime;
            SecondCamera.transform.position = Vector3.Lerp(SecondCamera.transform.position, SecondCamPosition, T);
            SecondCameraPrevFocusPoint = Vector3.Lerp(SecondCameraPrevFocusPoint, SecondCamLookAtPos, T);
            if (Vars.LookDirection == LookDirections.Bottom || Vars.LookDirection == LookDirections.Top) {
                SecondCamera.transform.LookAt(SecondCameraPrevFocusPoint, SecondCamera.transform.up);                
            }
            else {
                SecondCamera.transform.LookAt(SecondCameraPrevFocusPoint, Vector3.up);
            }
            yield return null;
        }
        SecondCamera.transform.position = SecondCamPosition;
        SecondCameraPrevFocusPoint = SecondCamLookAtPos;
        if (Vars.LookDirection == LookDirections.Bottom || Vars.LookDirection == LookDirections.Top) {
            SecondCamera.transform.LookAt(SecondCameraPrevFocusPoint, SecondCamera.transform.up);                
        }
        else {
            SecondCamera.transform.LookAt(SecondCameraPrevFocusPoint, Vector3.up);
        }
    }
    private IEnumerator MoveDirectionsCamera(Vector3 DirectionsCamPosition, Vector3 DirectionsCamLookAtPos) {
        // Uses a fixed stop distance of 0.01, and turns the labels every frame so they keep facing
        // the moving camera.
        while (!Funcs.IsLT(Vector3.Distance(DirectionCamera.transform.position, DirectionsCamPosition), 0.01f )) {
            float T = Smoothing * Time.fixedDeltaTime;
            DirectionCamera.transform.position = Vector3.Lerp(DirectionCamera.transform.position, DirectionsCamPosition, T);
            DirectionsCameraPrevFocusPoint = Vector3.Lerp(DirectionsCameraPrevFocusPoint, DirectionsCamLookAtPos, T);
            if (Vars.LookDirection == LookDirections.Bottom || Vars.LookDirection == LookDirections.Top) {
                DirectionCamera.transform.LookAt(DirectionsCameraPrevFocusPoint, DirectionCamera.transform.up);                
            }
            else {
                DirectionCamera.transform.LookAt(DirectionsCameraPrevFocusPoint, Vector3.up);
            }
            RotateDirectionLabels();
            yield return null;
        }
        DirectionCamera.transform.position = DirectionsCamPosition;
        DirectionsCameraPrevFocusPoint = DirectionsCamLookAtPos;
        if (Vars.LookDirection == LookDirections.Bottom || Vars.LookDirection == LookDirections.Top) {
            DirectionCamera.transform.LookAt(DirectionsCameraPrevFocusPoint, DirectionCamera.transform.up);                
        }
        else {
            DirectionCamera.transform.LookAt(DirectionsCameraPrevFocusPoint, Vector3.up);
        }
        RotateDirectionLabels();
    }
    /// <summary>
    /// Puts the main camera DistMult radii from the displayed part along the axis for
    /// Vars.LookDirection, with Forward on the +x side. The larger of the two models' radii is used
    /// so both views stand back the same amount. With radii 2 and 3 and DistMult 4, Forward gives
    /// an offset of 12 on x.
    /// </summary>
    private void DetermineActiveBonePoints() {
        try {
            float AuxDistToCenter;
            
            if (Vars.DispPart.ComparedBone == null) {
                AuxDistToCenter = Vars.DispPart.DistanceToTheCenter;
            }
            else{
                AuxDistToCenter = Funcs.MAX(Vars.DispPart.DistanceToTheCenter, Vars.DispPart.ComparedBone.DistanceToTheCenter);
            }
            
            if (Vars.LookDirection == LookDirections.Forward) {
                CameraPosition = Vars.DispPart.WorldPosition + new Vector3(Vars.DistMult * AuxDistToCenter, 0f, 0f);
            }
            else if (Vars.LookDirection == LookDirections.Backward) {
                CameraPosition = Vars.DispPart.WorldPosition - new Vector3(Vars.DistMult * AuxDistToCenter, 0f, 0f);
            }
            else if (Vars.LookDirection == LookDirections.Left) {
                CameraPosition = Vars.DispPart.WorldPosition - new Vector3(0f, 0f, Vars.DistMult * AuxDistToCenter);
            }
            else if (Vars.LookDirection == LookDirections.Right) {
                CameraPosition = Vars.DispPart.WorldPosition + new Vector3(0f, 0f, Vars.DistMult * AuxDistToCenter);
            }
            else if (Vars.LookDirection == LookDirections.Top) {
                CameraPosition = Vars.DispPart.WorldPosition + new Vector3(0f, Vars.DistMult * AuxDistToCenter, 0f);
            }
            else if (Vars.LookDirection == LookDirections.Bottom) {
                CameraPosition = Vars.DispPart.WorldPosition - new Vector3(0f, Vars.DistMult * AuxDistToCenter, 0f);
            }
                        
            // The focus is always the part's world position, whichever direction is chosen.
            CameraFocusPoint = Vars.DispPart.WorldPosition;
        }
        catch (Exception ExMessage) {
            Debug.Log(ExMessage.Message);
        }
    }
    /// <summary>
    /// Mirrors DetermineActiveBonePoints for the compared bone using the same shared radius, so it
    /// needs ComparedBone to be non-null, which LateUpdate checks first.
    /// </summary>
    private void DetermineCompBonePoints() {
        float AuxDistToCenter = Funcs.MAX(Vars.DispPart.DistanceToTheCenter, Vars.DispPart.ComparedBone.DistanceToTheCenter);
        if (Vars.LookDirection == LookDirections.Forward) {
            SecondCameraPosition = Vars.DispPart.ComparedBone.WorldPosition + new Vector3(Vars.DistMult * AuxDistToCenter, 0f, 0f);
        }
        else if (Vars.LookDirection == LookDirections.Backward) {
            SecondCameraPosition = Vars.DispPart.ComparedBone.WorldPosition - new Vector3(Vars.DistMult * AuxDistToCenter, 0f, 0f);
        }
        else if (Vars.LookDirection == LookDirections.Left) {
            SecondCameraPosition = Vars.DispPart.ComparedBone.WorldPosition - new Vector3(0f, 0f, Vars.DistMult * AuxDistToCenter);
        }
        else if (Vars.LookDirection == LookDirections.Right) {
            SecondCameraPosition = Vars.DispPart.ComparedBone.WorldPosition + new Vector3(0f, 0f, Vars.DistMult * AuxDistToCenter);
        }
        else if (Vars.LookDirection == LookDirections.Top) {
            SecondCameraPosition = Vars.DispPart.ComparedBone.WorldPosition + new Vector3(0f, Vars.DistMult * AuxDistToCenter, 0f);
        }
        else if (Vars.LookDirection == LookDirections.Bottom) {
            SecondCameraPosition = Vars.DispPart.ComparedBone.WorldPosition - new Vector3(0f, Vars.DistMult * AuxDistToCenter, 0f);
        }

        SecondCameraFocusPoint = Vars.DispPart.ComparedBone.WorldPosition;
    }
    /// <summary>
    /// Uses the same direction table as the main camera but at a fixed distance, since the
    /// direction labels do not change size.
    /// </summary>
    private void DetermineDirectionCameraPoint() {
        if (Vars.LookDirection == LookDirections.Forward) {
            DirectionsCameraPosition = DirectionsPosition.transform.position + new Vector3(DistToDirCamera, 0f, 0f);
        }
        else if (Vars.LookDirection == LookDirections.Backward) {
            DirectionsCameraPosition = DirectionsPosition.transform.position - new Vector3(DistToDirCamera, 0f, 0f);
        }
        else if (Vars.LookDirection == LookDirections.Left) {
            DirectionsCameraPosition = DirectionsPosition.transform.position - new Vector3(0f, 0f, DistToDirCamera);
        }
        else if (Vars.LookDirection == LookDirections.Right) {
            DirectionsCameraPosition = DirectionsPosition.transform.position + new Vector3(0f, 0f, DistToDirCamera);
        }
        else if (Vars.LookDirection == LookDirections.Top) {
            DirectionsCameraPosition = DirectionsPosition.transform.position + new Vector3(0f, DistToDirCamera, 0f);
        }
        else if (Vars.LookDirection == LookDirections.Bottom) {
            DirectionsCameraPosition = DirectionsPosition.transform.position - new Vector3(0f, DistToDirCamera, 0f);
        }
        
        DirectionsCameraFocusPoint = DirectionsPosition.transform.position;
    }
    private void RotateDirectionLabels() {
        // LerpUnclamped with t = 2 gives the point mirrored through the label, away from the
        // camera. With the camera at (12,0,0) and a label at (1,0,0), it is (-10,0,0). Looking at
        // it points the label's forward away from the camera, with up matching the camera's up.
        Vector3 MyPoint = Vector3.LerpUnclamped(DirectionCamera.transform.position, Dir_Right_Text.transform.position, 2f);
        Dir_Right_Text.transform.LookAt(MyPoint, DirectionCamera.transform.up);
        
        MyPoint = Vector3.LerpUnclamped(DirectionCamera.transform.position, Dir_Left_Text.transform.position, 2f);
        Dir_Left_Text.transform.LookAt(MyPoint, DirectionCamera.transform.up);
        
        MyPoint = Vector3.LerpUnclamped(DirectionCamera.transform.position, Dir_Top_Text.transform.position, 2f);
        Dir_Top_Text.transform.LookAt(MyPoint, DirectionCamera.transform.up);
        
        MyPoint = Vector3.LerpUnclamped(DirectionCamera.transform.position, Dir_Bottom_Text.transform.position, 2f);
        Dir_Bottom_Text.transform.LookAt(MyPoint, DirectionCamera.transform.up);
        
        MyPoint = Vector3.LerpUnclamped(DirectionCamera.transform.position, Dir_Front_Text.transform.position, 2f);
        Dir_Front_Text.transform.LookAt(MyPoint, DirectionCamera.transform.up);
        
        MyPoint = Vector3.LerpUnclamped(DirectionCamera.transform.position, Dir_Back_Text.transform.position, 2f);
        Dir_Back_Text.transform.LookAt(MyPoint, DirectionCamera.transform.up);
    }
}
