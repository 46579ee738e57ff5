/*
 * Drives the Entrance scene end to end through text commands. Each test starts a licence server
 * that refuses every request, then loads the scene in one of two ways: fresh, so the start-up
 * check runs, or with reply data already in Vars. Typing, clicks, keys, mouse input and frame
 * steps all go through Commands.Run, and results are read back from scene objects, Vars and Host.
 * Begin returns the running server, so every test wraps its body in using to stop it. All of this
 * shares static state, which is why AssemblyInfo turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Example;
using General_Definitions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The entrance jobs, driven through the example's commands
// against the licence stand-in, which refuses everything.
public class EntranceTests
{
    /// <summary>
    /// The refusal text every request ends in while the language is English; the Turkish form is
    /// checked inline where it's needed.
    /// </summary>
    const string Expired = "Licence expired.";

    // Starts the refusing licence stand-in on a free port and builds "Entrance" pointed at it:
    // either as a fresh start (the check runs) or behind the check (data in, FirstEntrance true).
    static IDisposable Begin(bool behindCheck)
    {
        // Binding port 0 lets the OS choose a free port; the probe is stopped at once so the
        // licence server can bind that same number.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The server handle goes back to the caller, whose using block stops the server when the
        // test ends.
        IDisposable server = LicenceServer.Server.Start(port);
        // Reset runs before the URL and Vars are set, so the values below are the ones the scene
        // loads with.
        TestScene.Reset();
        // Points every licence request the scene makes at the local server on the port just
        // chosen.
        Scenes.LicenceUrl = "http://127.0.0.1:" + port + "/v1/Login";
        if (behindCheck)
        {
            Vars.RetData = TestScene.Data();
            Vars.FirstEntrance = true;
            // As the start's CheckDemo (LoadLicence) leaves it; requests behind the check read it.
            Vars.LicenceInf = new LicenceInformation { VetosClientID = "test-device" };
        }
        // Loading comes last so the scene starts with the URL and Vars already in place.
        Host.LoadScene("Entrance");
        return server;
    }

    static GameObject Obj(string name)
    {
        // Matches by name among the loaded scene's objects; First throws when nothing matches, so
        // a renamed object fails the test straight away.
        return Host.SceneObjects.First(o => o.name == name);
    }

    static string Txt(string name)
    {
        return Obj(name).GetComponent<Text>().text;
    }

    static Entrance_Camera_Controller Cam
    {
        // Looked up on every read, so it follows the scene loaded by the current Begin instead of
        // holding an old component.
        get { return Obj("Main Camera").GetComponent<Entrance_Camera_Controller>(); }
    }

    // Runs the commands as a user gives them; each must go through without a complaint.
    static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            // An empty string from Commands.Run means the command went through; anything else is
            // the complaint, shown in the failure message next to the command.
            string output = Commands.Run(line);
            Assert.True(output == "", line + ": " + output);
        }
    }

    // Runs the commands and a couple of frames for a reply; the shown message, or null when hidden.
    static string Info(params string[] lines)
    {
        Do(lines);
        Do("frames 2");
        // Null means FPInfText is hidden; an empty string means the panel is shown with no text,
        // as after a language change.
        return Obj("FPInfText").activeSelf ? Txt("InfText") : null;
    }

    /// <summary>
    /// Turns objects on directly to rebuild the layout a successful reply would leave, since the
    /// server here never sends one.
    /// </summary>
    static void Show(params string[] names)
    {
        foreach (string name in names)
        {
            Obj(name).SetActive(true);
        }
    }

    [Fact]
    public void RefusedStartCheckShowsLogInForm()
    {
        using (Begin(false))
        {
            // With no preloaded data the scene runs its own check; three frames give the request
            // time to go out and be refused.
            Do("frames 3");
            // The refusal is recorded as LicenceExpired, and the licence file is still written to
            // persistentDataPath.
            Assert.Equal(ReturnCodes.LicenceExpired, Vars.RetData.ReturnCode);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "LicenceInf.dat")));
            Assert.True(Obj("LicenceCheckCanvas").activeSelf);
            Assert.True(Obj("FPUserInf").activeSelf);
            Assert.True(Obj("FPOK").activeSelf);
            // After a refusal the demo button and info panel stay hidden, the password field has
            // focus and the info button is disabled.
            Assert.False(Obj("FPDemo").activeSelf);
            Assert.False(Obj("FPInfText").activeSelf);
            Assert.True(Obj("UserNameText").GetComponent<InputField>().enabled);
            Assert.True(Obj("PasswordText").GetComponent<InputField>().isFocused);
            Assert.False(Obj("BtnInf").GetComponent<Button>().enabled);
        }
    }

    [Fact]
    public void LogInChecksFieldsThenIsRefusedInEitherLanguage()
    {
        using (Begin(false))
        {
            Do("frames 3");
            // Fields are checked in order before any request: the empty user name first, then the
            // empty password. Only when both are filled does a CheckUser request go out and get
            // refused.
            Assert.Equal("Please give a Username...", Info("click BtnCheckPassword"));
            Assert.Equal("Please give a Password...", Info("type UserNameText someone@x.org", "click BtnCheckPassword"));
            Assert.Equal(Expired, Info("type PasswordText secret1", "click BtnCheckPassword"));
            Assert.Equal(RequestType.CheckUser, Vars.requestType);
            Assert.True(Obj("LicenceCheckCanvas").activeSelf);
            // Switching language blanks the info text instead of hiding the panel, so Info returns
            // an empty string.
            Assert.Equal("", Info("choose DropDownLanguage 1"));
            // The same refusal, now in Turkish (dropdown index 1).
            Assert.Equal("Lisans süresi doldu.", Info("click BtnCheckPassword"));
        }
    }

    [Fact]
    public void ForgottenPasswordChecksUserNameThenIsRefused()
    {
        using (Begin(false))
        {
            Do("frames 3");
            Assert.Equal("Please give a Username...", Info("click BtnForgottenPassword"));
            // One has no dot after the @ and the other no @ at all; both fail the e-mail shape
            // check, so no request is sent.
            foreach (string user in new[] { "someone@xorg", "someone.x.org" })
            {
                Assert.Equal("User Name: '" + user + "' do not look like an e-mail address...",
                    Info("type UserNameText " + user, "click BtnForgottenPassword"));
            }
            Assert.Equal(Expired, Info("type UserNameText someone@x.org", "click BtnForgottenPassword"));
            Assert.Equal(RequestType.ForgottenPassword, Vars.requestType);
        }
    }

    [Fact]
    public void ChangePasswordRulesThenIsRefused()
    {
        using (Begin(true))
        {
            // Started behind the check, so no start-up request is waiting; the change-password
            // form is then shown by hand.
            Do("frames 2");
            // As a PasswordShouldBeChanged reply leaves it.
            Show("LicenceCheckCanvas", "FPUserInf", "FPChgPass");
            // With FPOK hidden, the submit is handled as a password change rather than a log-in;
            // the Return test below relies on the same switch.
            Obj("FPOK").SetActive(false);
            const string Ok = "click BtnChangePassword";
            Assert.Equal("New password box cannot be empty...", Info(Ok));
            Assert.Equal("New password (again) box cannot be empty...", Info("type CPNewPasswordText abc123", Ok));
            Assert.Equal("New password and New password (again) must be same...", Info("type CPNewPasswordAgainText abc124", Ok));
            // abc12 is too short, abcdef has no digit, abc12. has punctuation and abc 123 has a
            // space; all four get the same combined message.
            foreach (string bad in new[] { "abc12", "abcdef", "abc12.", "abc 123" })
            {
                Assert.Equal("New Password must consist of only letters and numbers, must not contain spaces or punctuation marks, "
                    + "and must be at least 6 and not more than 32 characters long...",
                    Info("type CPNewPasswordText " + bad, "type CPNewPasswordAgainText " + bad, Ok));
            }
            // Showing FPSetEMail adds the e-mail pair to the checks, which run only once the new
            // password passes.
            Show("FPSetEMail");
            Assert.Equal("E-Mail box cannot be empty...", Info("type CPNewPasswordText abc123", "type CPNewPasswordAgainText abc123", Ok));
            Assert.Equal("E-Mail (Again) box cannot be empty...", Info("type TBSetEMailText a@b.org", Ok));
            Assert.Equal("E-Mail and E-Mail (again) must be same...", Info("type TBSetEMailAgainText c@d.org", Ok));
            Assert.Equal("New E-Mail: 'ab.org' do not look like an e-mail address...",
                Info("type TBSetEMailText ab.org", "type TBSetEMailAgainText ab.org", Ok));
            // requestType is still CheckDemo here, so none of the rejected inputs sent a request.
            Assert.Equal(RequestType.CheckDemo, Vars.requestType);
            Assert.Equal(Expired, Info("type TBSetEMailText a@b.org", "type TBSetEMailAgainText a@b.org", Ok));
            Assert.Equal(RequestType.ChangePassword, Vars.requestType);
            // The form stays open after the refusal so the user can try again.
            Assert.True(Obj("FPChgPass").activeSelf);
        }
    }

    [Fact]
    public void DemoRequestIsRefusedElseEntranceOpens()
    {
        using (Begin(true))
        {
            Do("frames 2");
            // As a CheckDemo reply for a new device leaves it: the form with the demo button, entrance closed.
            Vars.FirstEntrance = false;
            Vars.DemoFirstEntrance = true;
            Show("LicenceCheckCanvas", "FPDemo", "FPUserInf", "FPOK");
            Obj("BtnInf").GetComponent<Button>().enabled = false;
            // A refused SetDemo shows the connection message and leaves the form up.
            Assert.Equal("Demo record counld not be applied. Please check your internet connection and try again...", Info("click BtnDemo"));
            Assert.Equal(RequestType.SetDemo, Vars.requestType);
            Assert.True(Obj("LicenceCheckCanvas").activeSelf);
            // With DemoFirstEntrance false, BtnDemo sends nothing and opens the entrance: the form
            // closes, FirstEntrance turns true and BtnInf is enabled again.
            Vars.DemoFirstEntrance = false;
            Do("click BtnDemo");
            Assert.False(Obj("LicenceCheckCanvas").activeSelf);
            Assert.True(Vars.FirstEntrance);
            Assert.True(Obj("BtnInf").GetComponent<Button>().enabled);
        }
    }

    [Fact]
    public void LanguageSwitchChangesEveryEntranceText()
    {
        // The version suffix comes from Application.version, so the expected title follows
        // whatever version the build carries.
        string v = " (v" + Application.version + ")</size>";
        var texts = new (string Name, string En, string Tr)[]
        {
            ("NameOfAtlas_1", "<size=70><color=#F8D950>3D VETOS</color></size>\n3D VETERINARY OSTEOLOGY",
                "<size=70><color=#F8D950>3D VETOS</color></size>\n3B VETERİNER OSTEOLOJİ"),
            ("NameOfAtlas_2", "<i>Interactive - Comparative</i><size=20>" + v, "<i>İnteraktif - Komparatif</i><size=20>" + v),
            ("UserNamePlaceHolder", "E-Mail / User Name...", "E-Posta Adresi / Kullanıcı Adı..."),
            ("PasswordPlaceHolder", "Password...", "Parola..."),
            ("TBSetEMailPlaceHolder", "E-Mail...", "E-Posta Adresi..."),
            ("TBSetEMailAgainPlaceHolder", "E-Mail (Again)...", "E-Posta Adresi (Tekrar)..."),
            ("CPNewPasswordPlaceHolder", "New Password...", "Yeni Parola..."),
            ("CPNewPasswordAgainPlaceHolder", "New Password (Again)...", "Yeni Parola (Tekrar)..."),
            ("BtnNewVersionText", "New Version is Available for Download", "Yeni Versiyon İndirme için Hazır"),
            ("ButtonOK", "OK", "Tamam"),
            ("CPButtonOK", "Change Password", "Parolayı Değiştir"),
            ("ButtonForgottenPassword", "Forgotten Password !!!", "Parolamı Unuttum !!!"),
            ("ButtonDemo", "Demo Usage (7 days)", "Demo Kullanım (7 gün)"),
        };
        // Listed in carousel order, matching the order of Cam.CurrentAnimalText.
        string[] animalsEn = { "Horse", "Dog", "Cattle", "Sheep" };
        string[] animalsTr = { "At", "Köpek", "Sığır", "Koyun" };
        using (Begin(false))
        {
            Do("frames 3");
            // The demo button text is expected to read 7 days in both languages, matching this
            // value.
            Vars.RemainingDemoLicence = 7;
            // Turkish first and then back to English, so a switch that works in only one direction
            // fails.
            foreach (int lang in new[] { 1, 0 })
            {
                Do("choose DropDownLanguage " + lang);
                Assert.Equal(lang == 1 ? Languages.Turkish : Languages.English, Vars.Language);
                foreach (var t in texts)
                {
                    Assert.Equal(lang == 1 ? t.Tr : t.En, Txt(t.Name));
                }
                Assert.Equal(lang == 1 ? animalsTr : animalsEn, Cam.CurrentAnimalText.Select(t => t.text).ToArray());
            }
        }
    }

    [Fact]
    public void InformationPanelOpensAndCloses()
    {
        using (Begin(true))
        {
            Do("frames 2");
            Button inf = Obj("BtnInf").GetComponent<Button>();
            // While the English panel is open, BtnInf and the horse's MeshCollider are both
            // disabled; closing the panel turns both back on.
            Do("click BtnInf");
            Assert.True(Obj("InfCanvas_EN").activeSelf);
            Assert.False(Obj("InfCanvas_TR").activeSelf);
            Assert.False(inf.enabled);
            Assert.False(Obj("Horse").GetComponent<MeshCollider>().enabled);
            Do("click BtnCloseInf_EN");
            Assert.False(Obj("InfCanvas_EN").activeSelf);
            Assert.True(inf.enabled);
            Assert.True(Obj("Horse").GetComponent<MeshCollider>().enabled);
            // After switching to Turkish, the same button opens the TR panel and leaves the EN one
            // closed.
            Do("choose DropDownLanguage 1", "click BtnInf");
            Assert.True(Obj("InfCanvas_TR").activeSelf);
            Assert.False(Obj("InfCanvas_EN").activeSelf);
            Do("click BtnCloseInf_TR");
            Assert.False(Obj("InfCanvas_TR").activeSelf);
            Assert.True(inf.enabled);
        }
    }

    [Fact]
    public void CarouselTurnsByKeysAndMouseDrag()
    {
        using (Begin(true))
        {
            // The pointer is placed before any turn, so the mouse drags below start from a known
            // position.
            Do("frames 2", "mouse 5 5");
            Assert.Equal("Horse", Cam.ActiveAnimalName);
            // Horizontal +1 turns one step so that Sheep, last in the order, comes to the front,
            // and -1 turns back. Dragging with Mouse X -1 brings Dog, the next one, to the front,
            // and +1 turns back.
            var turns = new (string[] Commands, string Front)[]
            {
                (new[] { "axis Horizontal 1", "axis Horizontal 0" }, "Sheep"),
                (new[] { "axis Horizontal -1", "axis Horizontal 0" }, "Horse"),
                (new[] { "down 0", "axis Mouse X -1", "axis Mouse X 0", "up 0" }, "Dog"),
                (new[] { "down 0", "axis Mouse X 1", "axis Mouse X 0", "up 0" }, "Horse"),
            };
            string[] order = { "Horse", "Dog", "Cattle", "Sheep" };
            foreach (var turn in turns)
            {
                Do(turn.Commands);
                // EntranceAnimating is true right after the input and false after 40 frames, by
                // which point the turn has finished.
                Assert.True(Vars.EntranceAnimating);
                Do("frames 40");
                Assert.False(Vars.EntranceAnimating);
                Assert.Equal(turn.Front, Cam.ActiveAnimalName);
                for (int i = 0; i < 4; i++)
                {
                    // Only the front animal's label is fully opaque; every other label has faded
                    // to alpha 0, compared to 3 decimal places.
                    Assert.Equal(order[i] == turn.Front ? 1f : 0f, Cam.CurrentAnimalText[i].color.a, 3);
                }
            }
        }
    }

    [Fact]
    public void ClickingFrontAnimalLoadsAnimalsWithProgressCtrlClickSetsAdmin()
    {
        using (Begin(true))
        {
            Do("frames 2");
            // Set true first to show that a plain click clears it.
            Vars.AdminMode = true;
            Text right = Obj("ProgressTextRight").GetComponent<Text>();
            // point aims the pointer at Horse; down and up together make the click.
            Do("point Horse", "down 0", "up 0");
            Assert.False(Vars.AdminMode);
            Assert.Equal(AnimalTypes.Horse, Vars.AnimalType);
            Assert.True(Obj("LoadingCanvas").activeSelf);
            Assert.Equal("Loading... ", Txt("ProgressTextLeft"));
            var shown = new List<string> { right.text };
            // Runs at most ten frames and stops once Animals is the active scene, recording the
            // right-hand progress text after each frame.
            for (int i = 0; i < 10 && Host.ActiveSceneName == "Entrance"; i++)
            {
                Do("frames 1");
                shown.Add(right.text);
            }
            Assert.Equal("Animals", Host.ActiveSceneName);
            // Distinct keeps first-seen order, so progress must show 0%, 50% and 100% in that
            // order, with no other values.
            Assert.Equal(new[] { "0%", "50%", "100%" }, shown.Distinct().ToArray());
        }
        using (Begin(true))
        {
            // A fresh scene with Ctrl held: the same click sets AdminMode and LoadNewSceneNow.
            Do("frames 2", "axis Ctrl 1", "point Horse", "down 0", "up 0");
            Assert.True(Vars.AdminMode);
            Assert.True(Vars.LoadNewSceneNow);
        }
    }

    [Fact]
    public void TabMovesFocusBetweenPairsReturnSends()
    {
        using (Begin(false))
        {
            Do("frames 3");
            // Both extra forms are shown so that all three input pairs are active.
            Show("FPChgPass", "FPSetEMail");
            var pairs = new[] { ("UserNameText", "PasswordText"), ("TBSetEMailText", "TBSetEMailAgainText"),
                ("CPNewPasswordText", "CPNewPasswordAgainText") };
            // Tab moves focus from the first field of a pair to the second, and a second Tab moves
            // it back.
            foreach (var (a, b) in pairs)
            {
                Do("type " + a + " someone@x.org", "key Tab");
                Assert.True(Obj(b).GetComponent<InputField>().isFocused, a + " -> " + b);
                Do("key Tab");
                Assert.True(Obj(a).GetComponent<InputField>().isFocused, b + " -> " + a);
            }
            // Return with FPOK shown submits the log-in, which is refused.
            Assert.Equal(Expired, Info("type PasswordText secret1", "key Return"));
            Assert.Equal(RequestType.CheckUser, Vars.requestType);
            // With FPOK hidden, Return submits the change-password form instead. Its first check
            // fails on the empty second field, because only CPNewPasswordText was typed into in
            // the loop.
            Obj("FPOK").SetActive(false);
            Assert.Equal("New password (again) box cannot be empty...", Info("key Return"));
        }
    }

    [Fact]
    public void NewVersionButtonOpensTheAddress()
    {
        using (Begin(true))
        {
            // Set before any frame runs, so the scene sees the flag when it first updates.
            Vars.RetData.NewVersion = true;
            Vars.RetData.NewVersionUrl = "https://downloads.example.org/atlas-2.0";
            Do("frames 2");
            Assert.True(Obj("BtnNewVersion").activeSelf);
            Do("click BtnNewVersion");
            // Host.OpenedUrls records every address opened; exactly one is expected, the one set
            // in NewVersionUrl.
            Assert.Equal(new[] { "https://downloads.example.org/atlas-2.0" }, Host.OpenedUrls);
        }
    }

    [Fact]
    public void TitleVertexColoursFollowTheGradient()
    {
        using (Begin(true))
        {
            Do("frames 2");
            GameObject title = Obj("NameOfAtlas_1");
            UITextGradient gradient = title.GetComponent<UITextGradient>();
            gradient.m_color1 = new Color(1f, 0.5f, 0f, 1f);
            gradient.m_color2 = new Color(0f, 0.25f, 1f, 0.5f);
            gradient.m_angle = 30;
            // One frame lets the text rebuild its vertices with the new colours and the 30 degree
            // angle.
            Do("frames 1");
            Text text = title.GetComponent<Text>();
            Color32 base32 = text.color;
            // 30 degrees is PI/6, and dx and dy form the unit direction of the gradient.
            float dx = (float)Math.Cos(Math.PI / 6), dy = (float)Math.Sin(Math.PI / 6);
            float[,] corners = { { 0, 0 }, { 0, 1 }, { 1, 1 }, { 1, 0 } };
            // Worked case: at corner (0,0), t = 0.5 + (-0.433 - 0.25) / 1.366 = 0; at (1,1), t =
            // 1; at (0,1), t ≈ 0.366.
            for (int i = 0; i < 4; i++)
            {
                // Position along the gradient direction across the unit quad, 0 at one end, 1 at the other.
                float t = 0.5f + ((corners[i, 0] - 0.5f) * dx + (corners[i, 1] - 0.5f) * dy) / (dx + dy);
                Color32 got = text.BuiltVertices[i].color;
                byte[] gotBytes = { got.r, got.g, got.b, got.a };
                byte[] baseBytes = { base32.r, base32.g, base32.b, base32.a };
                float[] c1 = { 1f, 0.5f, 0f, 1f }, c2 = { 0f, 0.25f, 1f, 0.5f };
                for (int k = 0; k < 4; k++)
                {
                    // Each channel is the base colour's byte times the gradient colour, blended
                    // from c2 at t=0 to c1 at t=1. For example, a base red of 255 at t ≈ 0.366
                    // gives about 93. One byte of slack allows for rounding.
                    float expected = baseBytes[k] * (c2[k] + (c1[k] - c2[k]) * t);
                    Assert.InRange((float)gotBytes[k], expected - 1, expected + 1);
                }
            }
        }
    }
}
