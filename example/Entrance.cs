/*
 * Builds the entrance scene in code: a full-screen camera with its controller, four labelled
 * animal cubes, and canvases for the licence check, the main menu, one information text per
 * language, and loading. Each piece is handed to the camera controller through its fields, and the
 * buttons call that controller's methods, so the scene's behaviour lives there. Like the atlas
 * scene, it begins by clearing the hover handlers of the previous scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        // The log-in and licence check, the language choice, the information panel and the
        // carousel of the four animals; the camera sees the one in front.
        public static void BuildEntrance()
        {
            // Drops the hover handlers registered by the previous scene.
            Commands.NewScene();
            // A single full-screen camera; its controller gets its log-in address from LicenceUrl.
            Camera camera = MakeCamera("Main Camera", new Rect(0, 0, 1, 1), 0, new Vector3(0, 0, 12), Vector3.zero);
            camera.gameObject.tag = "MainCamera";
            Entrance_Camera_Controller c = camera.gameObject.AddComponent<Entrance_Camera_Controller>();
            c.APILoginUrl = LicenceUrl;

            // This order fixes AnimalButtons and CurrentAnimalText: 0 Horse, 1 Dog, 2 Cattle, 3
            // Sheep, matching the Btn fields set after the loop.
            string[] animals = { "Horse", "Dog", "Cattle", "Sheep" };
            c.AnimalButtons = new GameObject[4];
            c.CurrentAnimalText = new Text[4];
            // One 32 by 32 texture is shared by all four animals as their hand cursor.
            Texture2D hand = new Texture2D(32, 32);
            hand.name = "HandCursor";
            for (int i = 0; i < 4; i++)
            {
                // Each animal is a cube from -1 to 1 built with no parent, with its name as a
                // child text.
                GameObject animal = MakeBox(animals[i], null, -Vector3.one, Vector3.one, true);
                animal.AddComponent<Entrance_Object_Controller>().HandCursorTexture = hand;
                c.AnimalButtons[i] = animal;
                c.CurrentAnimalText[i] = MakeText(animals[i] + "Text", animal.transform, animals[i]);
            }
            c.BtnHorse = c.AnimalButtons[0];
            c.BtnDog = c.AnimalButtons[1];
            c.BtnCattle = c.AnimalButtons[2];
            c.BtnSheep = c.AnimalButtons[3];

            RectTransform licence = Panel("LicenceCheckCanvas", null, 1280, 720);
            c.LicenceCheckCanvas = licence.gameObject;
            // Every part of the licence canvas, from the user fields to the information text,
            // starts hidden.
            c.FPUserInf = Hidden(Panel("FPUserInf", licence, 400, 80));
            c.UserNameText = MakeInput("UserNameText", c.FPUserInf, "UserNamePlaceHolder");
            c.UserNamePlaceHolder = (Text)c.UserNameText.placeholder;
            c.PasswordText = MakeInput("PasswordText", c.FPUserInf, "PasswordPlaceHolder");
            c.PasswordPlaceHolder = (Text)c.PasswordText.placeholder;
            c.FPDemo = Hidden(Panel("FPDemo", licence, 400, 40));
            // The demo, OK, forgotten password and change password buttons each call their own
            // method on c, and their labels are kept for later text changes.
            c.ButtonDemo = Label(MakeButton("BtnDemo", c.FPDemo, "ButtonDemo", "", c.SetDemo));
            c.FPOK = Hidden(Panel("FPOK", licence, 400, 40));
            c.BtnCheckPassword = MakeButton("BtnCheckPassword", c.FPOK, "ButtonOK", "", c.CheckLicence);
            c.ButtonOK = Label(c.BtnCheckPassword);
            c.BtnForgottenPassword = MakeButton("BtnForgottenPassword", c.FPOK, "ButtonForgottenPassword", "", c.ForgottenPassword);
            c.ButtonForgottenPassword = Label(c.BtnForgottenPassword);
            c.FPSetEMail = Hidden(Panel("FPSetEMail", licence, 400, 80));
            c.TBSetEMailText = MakeInput("TBSetEMailText", c.FPSetEMail, "TBSetEMailPlaceHolder");
            c.TBSetEMailPlaceHolder = (Text)c.TBSetEMailText.placeholder;
            c.TBSetEMailAgainText = MakeInput("TBSetEMailAgainText", c.FPSetEMail, "TBSetEMailAgainPlaceHolder");
            c.TBSetEMailAgainPlaceHolder = (Text)c.TBSetEMailAgainText.placeholder;
            c.FPChgPass = Hidden(Panel("FPChgPass", licence, 400, 120));
            c.CPNewPasswordText = MakeInput("CPNewPasswordText", c.FPChgPass, "CPNewPasswordPlaceHolder");
            c.CPNewPasswordPlaceHolder = (Text)c.CPNewPasswordText.placeholder;
            c.CPNewPasswordAgainText = MakeInput("CPNewPasswordAgainText", c.FPChgPass, "CPNewPasswordAgainPlaceHolder");
            c.CPNewPasswordAgainPlaceHolder = (Text)c.CPNewPasswordAgainText.placeholder;
            c.CPButtonOK = Label(MakeButton("BtnChangePassword", c.FPChgPass, "CPButtonOK", "", c.ChangePassword));
            c.FPInfText = Hidden(Panel("FPInfText", licence, 400, 60));
            c.InfText = MakeText("InfText", c.FPInfText, "");

            RectTransform main = Panel("MainEntranceCanvas", null, 1280, 720);
            c.MainEntranceCanvas = main.gameObject;
            c.NameOfAtlas_1 = MakeText("NameOfAtlas_1", main, "");
            // The first title line gets a gradient at angle 90, and SetDirty is pointed at the
            // same text.
            UITextGradient gradient = c.NameOfAtlas_1.gameObject.AddComponent<UITextGradient>();
            gradient.m_color1 = new Color(0.97f, 0.85f, 0.31f);
            gradient.m_angle = 90;
            c.NameOfAtlas_1.gameObject.AddComponent<SetDirty>().m_graphic = c.NameOfAtlas_1;
            c.NameOfAtlas_2 = MakeText("NameOfAtlas_2", main, "");
            // Each change of the language choice calls ChangeLanguage on c, and the chosen value
            // is not passed along.
            c.DropDownLanguage = MakeLanguageDropdown(main, value => c.ChangeLanguage());
            c.BtnInf = MakeButton("BtnInf", main, null, "i", c.GetInformation);
            c.BtnNewVersion = MakeButton("BtnNewVersion", main, "BtnNewVersionText", "", c.DownloadNewVersion);
            c.BtnNewVersionText = Label(c.BtnNewVersion);

            // One hidden information canvas per language code, TR and EN, each with its own close
            // button.
            c.InfCanvas_TR = InformationCanvas("TR", "3B VETOS: atın, sığırın, koyunun ve köpeğin kemiklerini karşılaştıran etkileşimli bir atlas.", c);
            c.InfCanvas_EN = InformationCanvas("EN", "3D VETOS: an interactive atlas comparing the bones of the horse, cattle, sheep and dog.", c);

            // The loading canvas starts hidden; its progress bar runs from 0 to 1 with no change
            // handler.
            RectTransform loading = Hidden(Panel("LoadingCanvas", null, 1280, 720));
            c.LoadingCanvas = loading.gameObject;
            c.ProgressBar = MakeSlider("ProgressBar", loading, 0, 1, null);
            c.ProgressTextLeft = MakeText("ProgressTextLeft", loading, "");
            c.ProgressTextRight = MakeText("ProgressTextRight", loading, "");
        }

        /// <summary>
        /// Builds one hidden full-screen canvas with the given text and an X button that calls
        /// QuitInformation on c, and returns its object.
        /// </summary>
        static GameObject InformationCanvas(string language, string text, Entrance_Camera_Controller c)
        {
            RectTransform canvas = Hidden(Panel("InfCanvas_" + language, null, 1280, 720));
            MakeText("InfCanvasText_" + language, canvas, text);
            MakeButton("BtnCloseInf_" + language, canvas, null, "X", c.QuitInformation);
            return canvas.gameObject;
        }
    }
}
