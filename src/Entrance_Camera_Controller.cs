/*
 * Runs the entry screen in two stages. First comes a licence panel that talks to a JSON POST
 * endpoint for demo checks, login, password change and password reset. Then comes an ellipse of
 * four 3D animal buttons that the user turns in 90-degree steps before the "Animals" scene is
 * loaded. Start sets the language and a platform tag and places the buttons. If Vars.FirstEntrance
 * is already true it opens the entrance directly; otherwise it loads the local client ID and asks
 * the server about the device. Every request goes through SendRequestToAPI, which branches on
 * Vars.requestType, so that field must be set before each coroutine starts. Shared static state in
 * Vars links this class to ShowErrorMessage and to later scenes.
 */
using General_Definitions;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine.Networking;


/// <summary>
/// Sits on a scene object and owns both the licence canvas and the rotating entrance. Update reads
/// input every frame, but it only acts on the entrance once ShowMainEntrance is true.
/// </summary>
public class Entrance_Camera_Controller : MonoBehaviour
{
    //borders of the movement elipsis
    private Vector2 EllipsisBounds = new Vector2(6, 5);
    //step of degree differences to rotate button animly to create animation
    private int DegDiffStep = 3;

    //position angles of the buttons on the ellipsis' initial view
    private int[] BtnAngles = new int[] { 90, 180, 270, 0 };
    //number of animal buttons on the ellipsis
    private int TotalAnimalNum = 4;
    //the name of active Gameobject to use on next screen (3d atlas)
    public string ActiveAnimalName = "";

    /// <summary>
    /// ChangeLanguage rewrites these labels and placeholders whenever the language changes.
    /// </summary>
    public Text NameOfAtlas_1;
    public Text NameOfAtlas_2;
    public Text UserNamePlaceHolder;
    public InputField UserNameText;
    public Text PasswordPlaceHolder;
    public InputField PasswordText;
    public Text ButtonOK;
    public Text ButtonDemo;
    public Text ButtonForgottenPassword;
    public Text TBSetEMailPlaceHolder;
    public InputField TBSetEMailText;
    public Text TBSetEMailAgainPlaceHolder;
    public InputField TBSetEMailAgainText;
    public Text CPNewPasswordPlaceHolder;
    public InputField CPNewPasswordText;
    public Text CPNewPasswordAgainPlaceHolder;
    public InputField CPNewPasswordAgainText;
    public Text CPButtonOK;

    /// <summary>
    /// The FP panels are parts of the licence canvas. SendRequestToAPI and the password flows
    /// switch them on and off depending on the server's answer.
    /// </summary>
    public Text InfText;
    public RectTransform FPDemo;
    public RectTransform FPUserInf;
    public RectTransform FPOK;
    public RectTransform FPChgPass;
    public RectTransform FPSetEMail;
    public RectTransform FPInfText;
    public Dropdown DropDownLanguage;
    public GameObject LicenceCheckCanvas;
    public GameObject InfCanvas_TR;
    public GameObject InfCanvas_EN;
    public GameObject MainEntranceCanvas;
    public GameObject BtnCattle;
    public GameObject BtnHorse;
    public GameObject BtnDog;
    public GameObject BtnSheep;
    public Button BtnInf;
    public Button BtnNewVersion;
    public Button BtnCheckPassword;
    public Button BtnForgottenPassword;
    public Text BtnNewVersionText;
    public Slider ProgressBar;
    public Text ProgressTextLeft;
    public Text ProgressTextRight;
    public GameObject LoadingCanvas;

    //around of Z axis difference between where horizontal input key starts and stops
    private float HorizontalHit;
    /// <summary>
    /// Keyboard horizontal axis. Update samples it only on frames where it does not return early,
    /// so its value stays frozen for the whole of a running rotation and fixes that rotation's
    /// direction.
    /// </summary>
    private float MoveHorizontal;
    //to not allow buttons to be moved simultaneously
    private bool LeftClicked;
    /// <summary>
    /// True while a rotation or a scene load runs. Update returns early while it is set, which
    /// keeps a second rotation or a second load coroutine from starting.
    /// </summary>
    private bool ButtonAnimation;
    //enumerator functions to proces simultaneously
    private IEnumerator ButtonMovementAnimation;
    //one by one get and enable buttons gameobjects
    public GameObject[] AnimalButtons;
    //one by one get and control buttons' texts
    public Text[] CurrentAnimalText;

    /// <summary>
    /// Sent to the server as CPU_Architecture and used to pick the new-version button text. It
    /// stays empty on platforms Start does not list, such as the Windows editor.
    /// </summary>
    string Player_Type = "";

    /// <summary>
    /// Public and serialized, so a value set in the inspector replaces this initializer.
    /// </summary>
    public string APILoginUrl = "https://api.vetos.example/v1/Login";

    /// <summary>
    /// Changed only by EnableMainEntrance and DisableMainEntrance. While false, Update ignores
    /// rotation input and scene loading.
    /// </summary>
    bool ShowMainEntrance;

    //instantiate the camera perspective and  buttons rotation
    void Start()
    {
        // Index 0 is taken to be English and 1 Turkish. ChangeLanguage reads the caption text, not
        // the index, so the dropdown's option order must match these indices.
        if(Vars.Language == Languages.English)
        {
            DropDownLanguage.value = 0;
        }
        else
        {
            DropDownLanguage.value = 1;
        }

        // Maps the running platform to the tag sent with every request.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Player_Type = "Mac";

        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            Player_Type = "Win_x64";
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Player_Type = "WebGL";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Player_Type = "Android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Player_Type = "IPad";
        }


        //start by locating buttons around of ellipsis's initial view
        //and move between around next and prev buttons
        LocateButtons(0);


        //if new version of atlas, its availablility will be sent by this BtnNewVersion
        //otherwise it must be hidden
        BtnNewVersion.gameObject.SetActive(false);
        // Also calls ChangeLanguage, so all texts match Vars.Language before the licence canvas is
        // shown.
        DisableMainEntrance();
        ////Demo API Request
        LicenceCheckCanvas.SetActive(true);

        // FirstEntrance is set to true after a successful demo start or login. When it is already
        // true, no request is sent and the stored Vars.RetData decides whether the new-version
        // button appears.
        if(Vars.FirstEntrance == true)
        {
            ClearLicenceCheck();

            if(Vars.RetData.NewVersion == true)
            {
                BtnNewVersion.gameObject.SetActive(true);
            }
        }
        else if (Vars.FirstEntrance == false)
        {
            // Only this path contacts the server at start-up. Its answer decides which licence
            // panels become visible.
            CheckDemo();
        }
    }

    /// <summary>
    /// Adds Diff to every button angle, places each button on the ellipse and fades its label by
    /// distance from 90 degrees. Adding 360 before the modulo keeps negative steps in range, for
    /// example (0 - 3 + 360) % 360 = 357.
    /// </summary>
    private void LocateButtons(int Diff)
    {
        float x, z, TransPerc;

        //for each button run this procedure
        for (int i = 0; i < TotalAnimalNum; i++)
        {
            //The order of each button's position from the right is determined
            BtnAngles[i] = (BtnAngles[i] + Diff + 360) % 360;

            //The x and z position of the button is defined according to the ellips formula.
            x = EllipsisBounds.x * Mathf.Cos(Mathf.Deg2Rad * BtnAngles[i]);
            z = EllipsisBounds.y * Mathf.Sin(Mathf.Deg2Rad * BtnAngles[i]);
            // Buttons stay at height 0, so only the X/Z plane is used.
            AnimalButtons[i].transform.position = new Vector3(x, 0, z);

            // in order for the button not to stand with the side to the front and remain vertical 
            AnimalButtons[i].transform.LookAt(transform.position + new Vector3(AnimalButtons[i].transform.position.x, 0, 0));

            // in order for the button text not to stand with the side to the front and remain vertical 
            Color NameOfAnimalAlpha = CurrentAnimalText[i].color;
            // The label is fully opaque at 90 degrees, fades linearly to transparent at 45 and
            // 135, and is invisible everywhere else. Example: at 72, TransPerc = (90 - 72) / 45 =
            // 0.4, so alpha = 0.6; at 120, TransPerc = 30 / 45 ≈ 0.67, so alpha ≈ 0.33.
            if (BtnAngles[i] >= 45 && BtnAngles[i] <= 90)
            {
                TransPerc = (90 - BtnAngles[i]) / 45.0f;
            }
            else if (BtnAngles[i] > 90 && BtnAngles[i] <= 135)
            {
                TransPerc = (BtnAngles[i] - 90) / 45.0f;
            }
            else
            {
                TransPerc = 1;
            }
            NameOfAnimalAlpha.a = 1 - TransPerc;

            // Only the button at exactly 90 degrees reaches alpha 1. During a rotation that
            // happens on the last frame, which refills the name that RotateButtons cleared.
            if (Funcs.IsEQ(NameOfAnimalAlpha.a, 1) == true)
            {
                ActiveAnimalName = AnimalButtons[i].name;
            }

            CurrentAnimalText[i].color = NameOfAnimalAlpha;

        }
    }

    //Function to do rotation animation
    private IEnumerator RotateButtons()
    {
        // Cleared first, so nothing reads the previous selection while the buttons are between
        // resting positions.
        ActiveAnimalName = "";

        // The shared flag lets code outside this class see that the entrance is moving.
        Vars.EntranceAnimating = true;
        ButtonAnimation = true;

        int TotalDegDiff = 0;

        //Animation will continue till  the end of 90 degrees
        do
        {
            //if this step is not at the end step
            if ((TotalDegDiff + DegDiffStep) <= 90)
            {
                //regarding to direction, buttons will be located one step ahaed or behind
                if (Funcs.IsPositive(MoveHorizontal) || Funcs.IsZero(MoveHorizontal) && Funcs.IsPositive(HorizontalHit))
                {
                    LocateButtons(DegDiffStep);
                }
                else
                {
                    LocateButtons(DegDiffStep * -1);
                }
                // Counts the degrees applied so far. With a step of 3 it reaches exactly 90 after
                // 30 frames and the loop ends.
                TotalDegDiff = TotalDegDiff + DegDiffStep;
            }

            //this is the last step of rotating
            else
            {
                //if something went wrong and buttons could not be located exactly at the end point, 
                //this exactness is sorted out by correcting it
                if (Funcs.IsPositive(MoveHorizontal) || Funcs.IsZero(MoveHorizontal) && Funcs.IsPositive(HorizontalHit))
                {
                    // Applies only the remainder. With a step of 4, for example, 22 steps give 88,
                    // and the final step adds 90 - 88 = 2.
                    LocateButtons(90 - TotalDegDiff);
                }
                else
                {
                    // The same remainder with a negative sign for the other direction, so the
                    // buttons always end exactly one quarter turn away from where they started.
                    LocateButtons(TotalDegDiff - 90);
                }
                //Only after correcting the exactness TotalDegDiff be 90
                TotalDegDiff = 90;
            }


            // Waiting one frame per step is what makes the movement visible instead of a jump.
            yield return null;

        } while (TotalDegDiff < 90);

        // Clearing this lets Update accept input again. If a key is still held, the next quarter
        // turn starts on the following frame.
        Vars.EntranceAnimating = false;
        ButtonAnimation = false;
    }

    //Function to do change scene with loader animation
    private IEnumerator LoadAsyncScene()
    {
        LoadingCanvas.SetActive(true);

        if (Vars.Language == Languages.English)
        {
            ProgressTextLeft.text = "Loading... ";
        }
        else
        {
            ProgressTextLeft.text = "Yükleniyor... ";
        }
        // Blocks Update, which would otherwise start this coroutine again every frame while
        // Vars.LoadNewSceneNow stays true.
        ButtonAnimation = true;
        // Single mode replaces all open scenes with "Animals".
        AsyncOperation AsyncLoad = SceneManager.LoadSceneAsync("Animals", LoadSceneMode.Single);

        while (!AsyncLoad.isDone)
        {
            // AsyncOperation.progress stops at 0.9 until the scene activates, so dividing by 0.9
            // stretches it to 0..1. Example: progress 0.45 gives a bar value of 0.5 and "50%".
            ProgressBar.value = Mathf.Clamp01(AsyncLoad.progress / 0.9f);
            ProgressTextRight.text = Math.Round(ProgressBar.value * 100, 0).ToString() + "%";
            yield return null;
        }

        ButtonAnimation = false;

        LoadingCanvas.SetActive(false);
    }

    //still button based application
    void Update()
    {
        // While the licence canvas is shown, Tab toggles focus inside each pair of fields and
        // Return submits the visible panel.
        if (LicenceCheckCanvas.gameObject.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                if (UserNameText.isFocused)
                {
                    PasswordText.Select();
                }
                else if (PasswordText.isFocused)
                {
                    UserNameText.Select();
                }
                else if (TBSetEMailText.isFocused)
                {
                    TBSetEMailAgainText.Select();
                }
                else if (TBSetEMailAgainText.isFocused)
                {
                    TBSetEMailText.Select();
                }
                else if (CPNewPasswordText.isFocused)
                {
                    CPNewPasswordAgainText.Select();
                }
                else if (CPNewPasswordAgainText.isFocused)
                {
                    CPNewPasswordText.Select();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                // FPOK is tested first. The password-change responses hide FPOK, so Return then
                // reaches ChangePassword.
                if(FPOK.gameObject.activeSelf == true)
                {
                    CheckLicence();
                }
                else if(FPChgPass.gameObject.activeSelf == true)
                {
                    ChangePassword();
                }
            }
        }

        //if any animation progress or EntrancePage is not available to show, it shouldn't be processed
        if (ButtonAnimation == true || ShowMainEntrance == false)
        {
            return;
        }

        //if load new scene is activated, new async scene must be loaded
        if (Vars.LoadNewSceneNow == true)
        {
            StartCoroutine(LoadAsyncScene());
            return;
        }

        //commands about left mouse button that starts being clicked
        //to inded an initial situation for the mouse based horizontal axis command
        if (LeftClicked == false)
        {
            // Latches true on the frame the left button goes down and stays true until release, so
            // mouse X movement only counts while dragging.
            LeftClicked = Input.GetMouseButtonDown(0);
        }
        else if (LeftClicked == true && Input.GetMouseButtonUp(0))
        {
            LeftClicked = false;
        }

        //if the key or mouse is moved a specific degree of
        //In order for the button to be in a position facing the front of the tekrar 
        //if any one is clicked somewhere on the screen, the buttons around it should not be moved simultaneously.
        MoveHorizontal = Input.GetAxis("Horizontal");
        HorizontalHit = Input.GetAxis("Mouse X");
        // Any key input, or any mouse movement during a drag, starts one quarter turn. Resetting
        // LeftClicked means a single drag turns the buttons only once, and another press is needed
        // for the next turn.
        if (Funcs.IsZero(MoveHorizontal) == false || (LeftClicked == true && Funcs.IsZero(HorizontalHit) == false))
        {
            LeftClicked = false;
            ButtonMovementAnimation = RotateButtons();
            StartCoroutine(ButtonMovementAnimation);
        }
    }

    /// <summary>
    /// Closes both information canvases whichever one is open, then gives control back to the
    /// entrance.
    /// </summary>
    public void QuitInformation()
    {
        EnableMainEntrance();

        InfCanvas_TR.SetActive(false);
        InfCanvas_EN.SetActive(false);
    }

    /// <summary>
    /// Locks the entrance first, so the buttons cannot rotate or be clicked behind the information
    /// canvas. Then it opens the canvas for the current language.
    /// </summary>
    public void GetInformation()
    {
        DisableMainEntrance();

        if(Vars.Language == Languages.Turkish)
        { 
            InfCanvas_TR.SetActive(true);
        }
        else
        {
            InfCanvas_EN.SetActive(true);
        }
    }

    /// <summary>
    /// Picks the language from the dropdown caption; any caption other than "Türkçe" gives English.
    /// It writes Vars.Language for other code and rewrites every text here. The demo-days label
    /// uses Vars.RemainingDemoLicence as it is at the time of the call, which is why
    /// SendRequestToAPI calls this again after storing a new value.
    /// </summary>
    public void ChangeLanguage()
    {
        if (DropDownLanguage.captionText.text == "Türkçe")
        {
            Vars.Language = Languages.Turkish;
            NameOfAtlas_1.text = "<size=70><color=#F8D950>3D VETOS</color></size>\n3B VETERİNER OSTEOLOJİ";
            NameOfAtlas_2.text = "<i>İnteraktif - Komparatif</i><size=20> (v" + Application.version + ")</size>";
            UserNamePlaceHolder.text = "E-Posta Adresi / Kullanıcı Adı...";
            PasswordPlaceHolder.text = "Parola...";
            TBSetEMailPlaceHolder.text = "E-Posta Adresi...";
            TBSetEMailAgainPlaceHolder.text = "E-Posta Adresi (Tekrar)...";
            CPNewPasswordPlaceHolder.text = "Yeni Parola...";
            CPNewPasswordAgainPlaceHolder.text = "Yeni Parola (Tekrar)...";

            if (Player_Type == "WebGL")
            {
                BtnNewVersionText.text = "Yeni Versiyon Yüklenmek için Hazır";
            }
            else
            {
                BtnNewVersionText.text = "Yeni Versiyon İndirme için Hazır";
            }
            ButtonOK.text = "Tamam";
            CPButtonOK.text = "Parolayı Değiştir";

            ButtonForgottenPassword.text = "Parolamı Unuttum !!!";
            ButtonDemo.text = "Demo Kullanım (" + Vars.RemainingDemoLicence + " gün)";
            // Labels follow CurrentAnimalText index order 0..3 (horse, dog, cattle, sheep), which
            // must match the order of the buttons in the inspector arrays.
            CurrentAnimalText[0].text = "At";
            CurrentAnimalText[1].text = "Köpek";
            CurrentAnimalText[2].text = "Sığır";
            CurrentAnimalText[3].text = "Koyun";
        }
        else
        {
            Vars.Language = Languages.English;
            NameOfAtlas_1.text = "<size=70><color=#F8D950>3D VETOS</color></size>\n3D VETERINARY OSTEOLOGY";
            NameOfAtlas_2.text = "<i>Interactive - Comparative</i><size=20> (v" + Application.version + ")</size>";
            UserNamePlaceHolder.text = "E-Mail / User Name...";
            PasswordPlaceHolder.text = "Password...";
            TBSetEMailPlaceHolder.text = "E-Mail...";
            TBSetEMailAgainPlaceHolder.text = "E-Mail (Again)...";
            CPNewPasswordPlaceHolder.text = "New Password...";
            CPNewPasswordAgainPlaceHolder.text = "New Password (Again)...";

            if(Player_Type == "WebGL")
            {
                BtnNewVersionText.text = "New Version is Available for Reloading";
            }
            else
            {
                BtnNewVersionText.text = "New Version is Available for Download";
            }
            ButtonOK.text = "OK";
            CPButtonOK.text = "Change Password";
            ButtonForgottenPassword.text = "Forgotten Password !!!";
            ButtonDemo.text = "Demo Usage (" + Vars.RemainingDemoLicence + " days)";
            CurrentAnimalText[0].text = "Horse";
            CurrentAnimalText[1].text = "Dog";
            CurrentAnimalText[2].text = "Cattle";
            CurrentAnimalText[3].text = "Sheep";
        }

        // Clears any shown message, so a switch does not leave text in the old language.
        InfText.text = "";
    }

    public void DownloadNewVersion()
    {
        // Opens whatever address the last stored server response carried in Vars.RetData.
        Application.OpenURL(Vars.RetData.NewVersionUrl);
    }

    /// <summary>
    /// Called after every successful licence outcome. It hides the licence canvas and enables the
    /// entrance.
    /// </summary>
    public void ClearLicenceCheck()
    {
        LicenceCheckCanvas.SetActive(false);
        EnableMainEntrance();
    }

    private void DisableMainEntrance()
    {
        // Disabling the mesh colliders stops clicks on the 3D buttons. Clearing ShowMainEntrance
        // stops keyboard and drag rotation in Update.
        BtnDog.GetComponent<MeshCollider>().enabled = false;
        BtnHorse.GetComponent<MeshCollider>().enabled = false;
        BtnSheep.GetComponent<MeshCollider>().enabled = false;
        BtnCattle.GetComponent<MeshCollider>().enabled = false;
        BtnNewVersion.enabled = false;
        BtnInf.enabled = false;
        ShowMainEntrance = false;
        ChangeLanguage();
    }

    private void EnableMainEntrance()
    {
        BtnDog.GetComponent<MeshCollider>().enabled = true;
        BtnHorse.GetComponent<MeshCollider>().enabled = true;
        BtnSheep.GetComponent<MeshCollider>().enabled = true;
        BtnCattle.GetComponent<MeshCollider>().enabled = true;
        // The dropdown is only re-enabled here, never disabled in DisableMainEntrance.
        DropDownLanguage.enabled = true;
        BtnNewVersion.enabled = true;
        BtnInf.enabled = true;
        ShowMainEntrance = true;
    }

    /// <summary>
    /// Checks in a fixed order: new password present, repeat present, both equal, strength, then
    /// the email fields if that panel is shown. The first failure sets its code, shows the message
    /// and stops before any request is sent.
    /// </summary>
    public void ChangePassword()
    {
        Vars.ReturnCode = ReturnCodes.SomethingWrong;

        if (CPNewPasswordText.text == "")
        {
            Vars.ReturnCode = ReturnCodes.EmptyNewPassword;
            ShowErrorMessage();
            return;
        }

        if (CPNewPasswordAgainText.text == "")
        {
            Vars.ReturnCode = ReturnCodes.EmptyNewPasswordAgain;
            ShowErrorMessage();
            return;
        }

        if (CPNewPasswordAgainText.text != CPNewPasswordText.text)
        {
            Vars.ReturnCode = ReturnCodes.NewPasswordNotEqual;
            ShowErrorMessage();
            return;
        }

        bool HasLetter = false, HasDigit = false, HasWhiteSpace = false, HasPunctuation = false, HasRightLength = false;
        // Length must be between 6 and 32 characters, inclusive.
        HasRightLength = CPNewPasswordText.text.Length >= 6 && CPNewPasswordText.text.Length <= 32;
        // Examples: "abc123" passes; "abcdef" fails for lack of a digit; "abc 123" fails on the
        // space; "abc.123" fails on the punctuation mark. Char.IsLetter also accepts non-ASCII
        // letters such as 'ş'.
        foreach (char t in CPNewPasswordText.text)
        {
            if (Char.IsDigit(t))
            {
                HasDigit = true;
            }
            if (Char.IsLetter(t))
            {
                HasLetter = true;
            }
            if (t == ' ')
            {
                HasWhiteSpace = true;
            }
            if (Char.IsPunctuation(t))
            {
                HasPunctuation = true;
            }
        }

        if ((HasLetter && HasDigit && HasRightLength) == false || HasWhiteSpace || HasPunctuation)
        {
            Vars.ReturnCode = ReturnCodes.NewPasswordNotSuitable;
            ShowErrorMessage();
            return;
        }

        // The email panel is only shown after a PasswordAndEMailShouldBeChanged answer. In every
        // other case the fields are cleared, so an empty EMail is sent.
        if (FPSetEMail.gameObject.activeSelf == true)
        {
            if (TBSetEMailText.text == "")
            {
                Vars.ReturnCode = ReturnCodes.EmptyEMail;
                ShowErrorMessage();
                return;
            }

            if (TBSetEMailAgainText.text == "")
            {
                Vars.ReturnCode = ReturnCodes.EmptyEMailAgain;
                ShowErrorMessage();
                return;
            }

            if (TBSetEMailText.text != TBSetEMailAgainText.text)
            {
                Vars.ReturnCode = ReturnCodes.NewEMailNotEqual;
                ShowErrorMessage();
                return;
            }

            // The only format test is that '@' and '.' appear somewhere in the text, so "a.b@c" is
            // accepted.
            bool HasAt = TBSetEMailText.text.Contains('@'.ToString());
            bool HasPoint = TBSetEMailText.text.Contains('.'.ToString());

            if (HasAt == false || HasPoint == false)
            {
                Vars.ReturnCode = ReturnCodes.NewEMailDontLookLikeEmail;
                ShowErrorMessage();
                return;
            }
        }
        else
        {
            TBSetEMailText.text = "";
            TBSetEMailAgainText.text = "";
        }

        // Set before the call because the response handler branches on it. The current user name
        // and password are sent together with the new password.
        Vars.requestType = RequestType.ChangePassword;
        CheckUserNameAndPassword(UserNameText.text, PasswordText.text, Vars.LicenceInf.VetosClientID, "ChangePassword", CPNewPasswordText.text, TBSetEMailText.text);
    }

    /// <summary>
    /// Needs only a user name that looks like an email address. The request it builds carries no
    /// password.
    /// </summary>
    public void ForgottenPassword()
    {
        Vars.ReturnCode = ReturnCodes.SomethingWrong;

        if (UserNameText.text == "")
        {
            Vars.ReturnCode = ReturnCodes.EmptyUserName;
            ShowErrorMessage();
            return;
        }

        bool HasAt = UserNameText.text.Contains('@'.ToString());
        bool HasPoint = UserNameText.text.Contains('.'.ToString());

        if (HasAt == false || HasPoint == false)
        {
            Vars.ReturnCode = ReturnCodes.DontLookLikeEmail;
            ShowErrorMessage();
            return;
        }

        // Hides the message left over from an earlier step before the request goes out.
        FPInfText.gameObject.SetActive(false);
        InfText.text = "";

        LoginRequest Request = new LoginRequest();
        Request.UserName = UserNameText.text;
        Request.DeviceId = Vars.LicenceInf.VetosClientID;
        Request.RequestType = "ForgottenPassword";
        Request.CPU_Architecture = Player_Type;

        Vars.requestType = RequestType.ForgottenPassword;
        string bodyJsonString = JsonUtility.ToJson(Request);
        StartCoroutine(SendRequestToAPI(APILoginUrl, bodyJsonString));
    }

    /// <summary>
    /// Runs from the OK button or from Return. Empty fields are caught here and never sent.
    /// </summary>
    public void CheckLicence()
    {
        Vars.ReturnCode = ReturnCodes.SomethingWrong;

        if (UserNameText.text == "")
        {
            Vars.ReturnCode = ReturnCodes.EmptyUserName;
            ShowErrorMessage();
            return;
        }

        if (PasswordText.text == "")
        {
            Vars.ReturnCode = ReturnCodes.EmptyPassword;
            ShowErrorMessage();
            return;
        }

        Vars.requestType = RequestType.CheckUser;
        CheckUserNameAndPassword(UserNameText.text, PasswordText.text, Vars.LicenceInf.VetosClientID, "CheckLicence", "", "");
    }

    /// <summary>
    /// Shared by login and password change, which differ only in the request type and in the new
    /// password and email values. CurVersion is not set on this request.
    /// </summary>
    public void CheckUserNameAndPassword(string _UserName, string _Password, string _DeviceID, string _RequestType, string _NewPassword, string _EMail)
    {
        FPInfText.gameObject.SetActive(false);
        InfText.text = "";

        LoginRequest Request = new LoginRequest();
        Request.UserName = _UserName;
        Request.Password = _Password;
        Request.DeviceId = _DeviceID;
        Request.RequestType = _RequestType;
        Request.NewPassword = _NewPassword;
        Request.EMail = _EMail;
        Request.CPU_Architecture = Player_Type;

        string bodyJsonString = JsonUtility.ToJson(Request);
        StartCoroutine(SendRequestToAPI(APILoginUrl, bodyJsonString));
    }

    /// <summary>
    /// Turns Vars.ReturnCode into text in the current language. Success notices such as
    /// PasswordResetted are shown through it too. A language other than Turkish or English leaves
    /// the text empty.
    /// </summary>
    public void ShowErrorMessage()
    {
        string Detail = "";
        FPInfText.gameObject.SetActive(true);

        if(Vars.Language == Languages.Turkish)
        {
            switch (Vars.ReturnCode)
            {
                case ReturnCodes.SomethingWrong: Detail = "Lisans kontrolü sağlanamadı. Lütfen internet bağlantınızı kontrol edin."; break;
                // In the Turkish branch this case also moves focus to the user name field.
                case ReturnCodes.UserDoesNotExist: Detail = "'" + UserNameText.text + "' kullanıcısı bulunamadı."; UserNameText.Select(); break;
                case ReturnCodes.WrongPassword: Detail = "Hatalı şifre."; break;
                case ReturnCodes.EmptyNewPassword: Detail = "Yeni Parola alanı boş olamaz..."; break;
                case ReturnCodes.EmptyNewPasswordAgain: Detail = "Yeni Parola (Tekrar) alanı boş olamaz..."; break;
                case ReturnCodes.NewPasswordNotEqual: Detail = "Yeni Parola ile Yeni Parola (Tekrar) alanları aynı olmalı..."; break;
                case ReturnCodes.EmptyEMail: Detail = "E-Posta Adresi alanı boş olamaz..."; break;
                case ReturnCodes.EmptyEMailAgain: Detail = "E-Posta Adresi (Tekrar) alanı boş olamaz..."; break;
                case ReturnCodes.NewEMailNotEqual: Detail = "E-Posta Adresi ile E-Posta Adresi (Tekrar) alanları aynı olmalı..."; break;
                case ReturnCodes.EMailAlreadyExist: Detail = "E-Posta Adresi daha önce kullanılmış. Farklı bir E-posta adresi deneyin..."; break;
                case ReturnCodes.NewEMailDontLookLikeEmail: Detail = "Yeni E-Posta adresi: '" + TBSetEMailText.text + "' bir e-posta adresine benzemiyor..."; break;
                case ReturnCodes.NewPasswordNotSuitable: Detail = "Yeni Parola sadece harf ve rakamlardan oluşmalı, boşluk veya noktalama işareti içermemeli ve en az 6 an fazla 32 karakter uzunluğunda olmalı..."; break;
                case ReturnCodes.LicenceExpired: Detail = "Lisans süresi doldu."; break;
                case ReturnCodes.EmptyUserName: Detail = "Kullanıcı adı alanı boş olamaz..."; UserNameText.Select(); break;
                case ReturnCodes.EmptyPassword: Detail = "Şifre alanı boş olamaz..."; break;
                case ReturnCodes.UnKnownMacAddres: Detail = "Bilgisayarın MAC Adresi alınmadı..."; break;
                case ReturnCodes.DiffComputer: Detail = "Atlas farklı bir bilgisayarda kullanılmaya çalışılıyor..."; break;
                case ReturnCodes.SQLiteDBFileNotFound: Detail = "Yerel veri tabanı bulunamadı..."; break;
                case ReturnCodes.PasswordShouldBeChanged: Detail = "Şifre değiştirilmeli..."; break;
                case ReturnCodes.DemoLicenceCouldNotSet: Detail = "Demo kaydı gerçekleştirilemedi. Lütfen internet bağlantınızın olduğuna emin olun ve tekrar deneyin..."; break;
                case ReturnCodes.DontLookLikeEmail: Detail = "Kullanıcı: '" + UserNameText.text + "' bir e-posta adresine benzemiyor..."; break;
                case ReturnCodes.PasswordResetted: Detail = UserNameText.text + " adresine giriş bilgilerini içeren bir e-posta gönderildi. Lütfen talimatları takip ederek giriş sağlayın..."; break;
                case ReturnCodes.BoneAndPinInfCouldNotTaken: Detail = "Kemik bilgileri alınamadı. Lütfen internet bağlantınızın olduğuna emin olun ve tekrar deneyin..."; break;
                default: Detail = "Lisans kontrolü yapılamadı. Bilinmeyen hata."; break;
            }
        }
        else if(Vars.Language == Languages.English)
        {
            switch (Vars.ReturnCode)
            {
                case ReturnCodes.SomethingWrong: Detail = "Licence cannot be checked. Please check your internet connection."; break;
                case ReturnCodes.UserDoesNotExist: Detail = "User '" + UserNameText.text + "' cannot found."; break;
                case ReturnCodes.WrongPassword: Detail = "Wrong password."; break;
                case ReturnCodes.EmptyNewPassword: Detail = "New password box cannot be empty..."; break;
                case ReturnCodes.EmptyNewPasswordAgain: Detail = "New password (again) box cannot be empty..."; break;
                case ReturnCodes.NewPasswordNotEqual: Detail = "New password and New password (again) must be same..."; break;
                case ReturnCodes.EmptyEMail: Detail = "E-Mail box cannot be empty..."; break;
                case ReturnCodes.EmptyEMailAgain: Detail = "E-Mail (Again) box cannot be empty..."; break;
                case ReturnCodes.NewEMailNotEqual: Detail = "E-Mail and E-Mail (again) must be same..."; break;
                case ReturnCodes.EMailAlreadyExist: Detail = "E-Mail has been used previously. Please try a different E-mail..."; break;
                case ReturnCodes.NewEMailDontLookLikeEmail: Detail = "New E-Mail: '" + TBSetEMailText.text + "' do not look like an e-mail address..."; break;
                case ReturnCodes.NewPasswordNotSuitable: Detail = "New Password must consist of only letters and numbers, must not contain spaces or punctuation marks, and must be at least 6 and not more than 32 characters long..."; break;
                case ReturnCodes.LicenceExpired: Detail = "Licence expired."; break;
                case ReturnCodes.EmptyUserName: Detail = "Please give a Username..."; break;
                case ReturnCodes.EmptyPassword: Detail = "Please give a Password..."; break;
                case ReturnCodes.UnKnownMacAddres: Detail = "MAC Address couldn'd get..."; break;
                case ReturnCodes.DiffComputer: Detail = "You are trying to use the Atlas on different computer..."; break;
                case ReturnCodes.SQLiteDBFileNotFound: Detail = "Local database couldn't found..."; break;
                case ReturnCodes.PasswordShouldBeChanged: Detail = "Password Should Be Changed..."; break;
                case ReturnCodes.DemoLicenceCouldNotSet: Detail = "Demo record counld not be applied. Please check your internet connection and try again..."; break;
                case ReturnCodes.DontLookLikeEmail: Detail = "User Name: '" + UserNameText.text + "' do not look like an e-mail address..."; break;
                case ReturnCodes.PasswordResetted: Detail = "An e-mail including a temporary password has been sent to '" + UserNameText.text + "'. Please follow the instructions..."; break;
                case ReturnCodes.BoneAndPinInfCouldNotTaken: Detail = "Bone information could not be taken. Please check your internet connection and try again..."; break;
                default: Detail = "Licence cannot be checked. Unknown error."; break;
            }
        }



        InfText.text = Detail;
    }

    private void LoadLicence()
    {
        // The licence file holds the client ID sent as DeviceId in every request.
        BinaryFormatter bf = new BinaryFormatter();
        if (File.Exists(Application.persistentDataPath + "/LicenceInf.dat"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/LicenceInf.dat", FileMode.Open);
            Vars.LicenceInf = (LicenceInformation)bf.Deserialize(file);
            file.Close();
        }
        else
        {
            // On first run a new GUID becomes the client ID and is saved, so the same ID is reused
            // until the file is deleted, after which the server sees a new device.
            Vars.LicenceInf = new LicenceInformation();
            Guid NewID = System.Guid.NewGuid();
            Vars.LicenceInf.VetosClientID = NewID.ToString();
            FileStream file = File.Open(Application.persistentDataPath + "/LicenceInf.dat", FileMode.Create);
            bf.Serialize(file, Vars.LicenceInf);
            file.Close();
        }
    }

    /// <summary>
    /// Loads or creates the client ID first, because the request needs it. This is the only request
    /// that sends Application.version.
    /// </summary>
    public void CheckDemo()
    {
        LoadLicence();

        LoginRequest Request = new LoginRequest();
        Request.RequestType = "CheckDemo";
        Request.DeviceId = Vars.LicenceInf.VetosClientID;
        Request.CurVersion = Application.version;
        Request.CPU_Architecture = Player_Type;

        Vars.requestType = RequestType.CheckDemo;

        string bodyJsonString = JsonUtility.ToJson(Request);
        StartCoroutine(SendRequestToAPI(APILoginUrl, bodyJsonString));
    }

    /// <summary>
    /// DemoFirstEntrance is set only when the device was not found at start-up. In that case the
    /// demo must first be registered on the server; otherwise the running demo is entered directly.
    /// </summary>
    public void SetDemo()
    {
        if(Vars.DemoFirstEntrance == true)
        {
            LoginRequest Request = new LoginRequest();
            Request.RequestType = "SetDemo";
            Request.DeviceId = Vars.LicenceInf.VetosClientID;
            Request.CPU_Architecture = Player_Type;

            Vars.requestType = RequestType.SetDemo;

            string bodyJsonString = JsonUtility.ToJson(Request);
            StartCoroutine(SendRequestToAPI(APILoginUrl, bodyJsonString));
        }
        else
        {
            Vars.FirstEntrance = true;
            ClearLicenceCheck();
        }
    }

    // send request and get response from api
    private IEnumerator SendRequestToAPI(string url, string bodyJsonString)
    {
        // The JSON is sent as a raw UTF-8 body, and the reply is buffered so it can be read as
        // text.
        var request = new UnityWebRequest(url, "POST");
        byte[] bodyRaw = Encoding.UTF8.GetBytes(bodyJsonString);
        request.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        // Waits until the request finishes or fails.
        yield return request.SendWebRequest();

        ReturnData data = new ReturnData();

        // Only an HTTP 200 answer is parsed. Any other status, including a failed connection,
        // gives SomethingWrong and leaves data as a freshly constructed ReturnData.
        if (request.responseCode == 200)
        {
            data = JsonUtility.FromJson<ReturnData>(request.downloadHandler.text);
            Vars.ReturnCode = data.ReturnCode;
        } 
        else
        {
            Vars.ReturnCode = ReturnCodes.SomethingWrong;
        }

        // Vars.requestType is read after the wait, so it must still hold the type of this request
        // when the answer arrives.
        if (Vars.requestType == RequestType.CheckDemo)
        {
            Vars.RetData = data;

            // A failed call or missing bone or pin data disables the login controls and shows the
            // message, which leaves no way forward from this screen.
            if (Vars.ReturnCode == ReturnCodes.SomethingWrong || Vars.RetData.IsBoneInfTaken == false || Vars.RetData.IsPinInfTaken == false)
            {
                UserNameText.enabled = false;
                PasswordText.enabled = false;
                BtnCheckPassword.enabled = false;
                BtnForgottenPassword.enabled = false;
                ShowErrorMessage();
            }
            else if (Vars.RetData.IsDeviceIDFound == false)
            {
                Vars.DemoFirstEntrance = true;
                Vars.RemainingDemoLicence = Vars.RetData.RemDemoDuration;
                ChangeLanguage();
                FPDemo.gameObject.SetActive(true);
                FPUserInf.gameObject.SetActive(true);
                FPOK.gameObject.SetActive(true);

                if (Vars.RetData.NewVersion == true)
                {
                    BtnNewVersion.gameObject.SetActive(true);
                }
            }
            else if (Vars.RetData.IsDemoLicenceContinue == true)
            {
                Vars.RemainingDemoLicence = Vars.RetData.RemDemoDuration;
                ChangeLanguage();
                FPDemo.gameObject.SetActive(true);
                FPUserInf.gameObject.SetActive(true);
                FPOK.gameObject.SetActive(true);

                if (Vars.RetData.NewVersion == true)
                {
                    BtnNewVersion.gameObject.SetActive(true);
                }
            }
            else
            {
                // Demo over: the user name returned in AddInf is filled in and focus moves to the
                // password, and the demo panel stays hidden.
                UserNameText.text = Vars.RetData.AddInf;
                PasswordText.Select();
                FPUserInf.gameObject.SetActive(true);
                FPOK.gameObject.SetActive(true);

                if (Vars.RetData.NewVersion == true)
                {
                    BtnNewVersion.gameObject.SetActive(true);
                }
            }
        }
        else if (Vars.requestType == RequestType.SetDemo)
        {
            // On a 200 answer data.ReturnCode equals Vars.ReturnCode. On failure the code is
            // replaced so the message names the demo step.
            if (data.ReturnCode == ReturnCodes.EverythingOK)
            {
                Vars.FirstEntrance = true;
                ClearLicenceCheck();
            }
            else
            {
                Vars.ReturnCode = ReturnCodes.DemoLicenceCouldNotSet;
                ShowErrorMessage();
            }

        }
        else if (Vars.requestType == RequestType.CheckUser || Vars.requestType == RequestType.ChangePassword)
        {
            // Both a normal login and a finished password change open the entrance.
            if (data.ReturnCode == ReturnCodes.EverythingOK || data.ReturnCode == ReturnCodes.PasswordChanged)
            {
                ClearLicenceCheck();
                Vars.FirstEntrance = true;
            }
            else if (data.ReturnCode == ReturnCodes.PasswordShouldBeChanged)
            {
                // The credentials are locked because ChangePassword sends them again as they
                // stand. The change-password panel replaces the OK and demo panels.
                UserNameText.interactable = false;
                PasswordText.interactable = false;
                FPDemo.gameObject.SetActive(false);
                FPOK.gameObject.SetActive(false);
                FPSetEMail.gameObject.SetActive(false);
                FPChgPass.gameObject.SetActive(true);
                CPNewPasswordText.Select();
            }
            else if (data.ReturnCode == ReturnCodes.PasswordAndEMailShouldBeChanged)
            {
                UserNameText.interactable = false;
                PasswordText.interactable = false;
                FPDemo.gameObject.SetActive(false);
                FPOK.gameObject.SetActive(false);
                // Same as the case above, but the email panel is also shown, so ChangePassword
                // validates and sends a new address.
                FPSetEMail.gameObject.SetActive(true);
                FPChgPass.gameObject.SetActive(true);
                CPNewPasswordText.Select();
            }
            else
            {
                ShowErrorMessage();
            }
        }
        else if (Vars.requestType == RequestType.ForgottenPassword)
        {
            if (Vars.ReturnCode == ReturnCodes.PasswordResetted)
            {
                // After a reset the old password is cleared and focus moved to the field, ready
                // for the emailed password. The confirmation goes through the message area.
                PasswordText.text = "";
                FPDemo.gameObject.SetActive(false);
                ShowErrorMessage();
                PasswordText.Select();
            }
            else
            {
                ShowErrorMessage();
            }
        }
    }
}
