/*
 * Drives the Animals scene through text commands that act as a user's input, then checks the
 * shared static state in Vars and the objects Host holds. Each test enters the scene through Open
 * or TestScene.BehindCheck and then waits with Settle until the cameras rest, because most later
 * checks compare camera positions against Rest. Run, Hold and DoubleClick send input, and Obj,
 * One, Bone, Txt and Em read back objects, texts and emission colours. Run fails a test at the
 * first command that answers with any text or leaves an exception behind, so every step must go
 * through silently.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Example;
using General_Definitions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Animals jobs behind the licence check, driven through the
// example's commands, then the rules they rest on: zoom limits, the pan's surface gap,
// navigation between levels, pin panels and occlusion, the tree search and the panel viewports.
public class AnimalsTests
{
    /// <summary>
    /// Names of the UI objects that the click and hover commands target. Compare toggles the
    /// comparison panel and with it Vars.DistMult, and ShowHideLeft toggles the left panel.
    /// </summary>
    const string ShowHideLeft = "BtnShowHideLeftPanel", Compare = "BtnCompare", Back = "BtnBack";
    const string TabBones = "BtnTabBones", TabOptions = "BtnTabOptions", Search = "InputFieldSearch";
    const string Quit = "BtnQuit";

    // ---- helpers ----

    // Runs commands as a user types them; each must go through without a word back, and no
    // script may throw.
    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            // An empty answer means the command went through. Any other text is treated as an
            // error and shown in the failure message together with the command.
            string output = Commands.Run(line);
            Assert.True(output == "", line + ": " + output);
            // The exception list is checked after every line, so a failure names the command after
            // which a script first threw, not just the last one.
            Assert.True(Host.Exceptions.Count == 0, line + ": " + string.Join("; ", Host.Exceptions.Select(e => e.Message)));
        }
    }

    /// <summary>
    /// The round-trip "R" format with the invariant culture keeps the float's full value and writes
    /// a dot as the decimal separator, whatever the machine's locale.
    /// </summary>
    static string F(float v)
    {
        return v.ToString("R", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns the first scene object with exactly this name. First throws when nothing matches,
    /// which fails the test.
    /// </summary>
    static GameObject Obj(string name)
    {
        return Host.SceneObjects.First(o => o.name == name);
    }

    /// <summary>
    /// Returns the first component of type T over all scene objects in Host's order. It is used for
    /// controllers of which the scene holds one.
    /// </summary>
    static T One<T>() where T : Component
    {
        return Host.SceneObjects.Select(o => o.GetComponent<T>()).First(c => c != null);
    }

    /// <summary>
    /// Looked up again on every read, so it keeps working after a scene load replaces the camera.
    /// </summary>
    static Camera_Controller CC
    {
        get { return Obj("Main Camera").GetComponent<Camera_Controller>(); }
    }

    static string Txt(string name)
    {
        return Obj(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Compares vectors by the length of their difference, so the tolerance covers the error of all
    /// three axes together.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// Reads the emission of the bone renderer's own material. The highlight checks compare this
    /// value before and after a hover.
    /// </summary>
    static Color Em(ClsBoneInf b)
    {
        return b.Object.GetComponent<Renderer>().material.GetColor("_EmissionColor");
    }

    /// <summary>
    /// Adds the absolute differences of red, green and blue and ignores alpha. Colours count as the
    /// same when that sum is below 1e-3.
    /// </summary>
    static void SameColor(Color expected, Color actual)
    {
        Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 1e-3f,
            "expected " + expected + ", got " + actual);
    }

    // Starts "Animals" behind the check (admin mode set before the scene when asked) and waits
    // until every camera is at rest.
    static void Open(bool admin = false)
    {
        // The admin path resets the test scene, hands its data to Vars.RetData and marks a first
        // entrance, then loads Animals directly instead of going through the entrance.
        if (admin)
        {
            TestScene.Reset();
            Vars.RetData = TestScene.Data();
            Vars.FirstEntrance = true;
            Vars.AdminMode = true;
            Host.LoadScene("Animals");
        }
        else
        {
            TestScene.BehindCheck("Animals");
        }
        // Both paths end in Settle, so every test starts once the opening camera flight has
        // finished.
        Settle();
    }

    // Runs frames until DisplayMode holds and none of the three cameras moves any more.
    static void Settle()
    {
        // Two frames let the scene start. After that, each single frame's camera positions are
        // compared with those of the frame before.
        Run("frames 2");
        Vector3[] last = Poses();
        // At most 1500 frames are run. Rest needs the positions of two consecutive frames to
        // compare equal, not just to be close.
        for (int i = 0; i < 1500; i++)
        {
            Run("frames 1");
            Vector3[] now = Poses();
            // DisplayMode is required as well as stillness, so a flight that has not yet handed
            // back control does not count as rest.
            if (Vars.PlayMode == PlayModes.DisplayMode && now[0] == last[0] && now[1] == last[1] && now[2] == last[2])
            {
                return;
            }
            last = now;
        }
        Assert.Fail("the cameras never came to rest");
    }

    static Vector3[] Poses()
    {
        // Returns the main, second and direction camera positions, in the order Settle compares
        // them.
        Camera_Controller cc = CC;
        return new[] { cc.transform.position, cc.SecondCamera.transform.position, cc.DirectionCamera.transform.position };
    }

    // Where a camera rests for a part: DistMult times the larger radius of the part and its
    // compared part, on the side of the look direction.
    static Vector3 Rest(ClsBoneInf b, Vector3 side, ClsBoneInf of = null)
    {
        // Takes the larger of the two radii so that both views stay the same distance away.
        // Example: radii 2 and 3 with DistMult 2 give a rest point 6 units from the centre, along
        // side. The part needs a compared bone, or this line throws.
        float r = Mathf.Max(b.DistanceToTheCenter, b.ComparedBone.DistanceToTheCenter);
        // When of is given, the same distance is measured from that other part's centre. RestsOn
        // uses this for the comparison camera.
        return (of ?? b).WorldPosition + side * (Vars.DistMult * r);
    }

    // The main, comparison and direction cameras all rest on the side of the part.
    static void RestsOn(ClsBoneInf b, Vector3 side)
    {
        Near(Rest(b, side), CC.transform.position);
        // The main camera looks back at the part, so its forward is the opposite of side.
        Near(-side, CC.transform.forward);
        Near(Rest(b, side, b.ComparedBone), CC.SecondCamera.transform.position);
        // The direction camera rests 12 units from DistancesPosition's point along side, whatever
        // part is displayed.
        Near(CC.DirectionsPosition.transform.position + side * 12f, CC.DirectionCamera.transform.position);
    }

    // Bones of the data: C skeleton; C.1 skull (C.1.1 braincase, C.1.2 mandible); C.2 forelimb
    // (C.2.1 scapula, C.2.2 humerus); C.3 sternum.
    static ClsBoneInf Bone(string code)
    {
        // Single throws unless exactly one loaded bone carries the code.
        return Vars.Bones.Single(b => b.Code == code);
    }

    static ClsBoneInf[] Singles
    {
        // The leaf bones. The first test checks each of these against a scene object of its own
        // and its collider.
        get { return Vars.Bones.Where(b => b.BoneType == BoneTypes.SingleBone).ToArray(); }
    }

    // A pointer command for a spot of the main view where the ray meets nothing.
    static string Empty()
    {
        // Scans the screen from the top right, going down and left in 40-pixel steps.
        Camera main = Camera.main;
        for (int y = 700; y > 20; y -= 40)
        {
            for (int x = 1270; x > 300; x -= 40)
            {
                Vector3 p = new Vector3(x, y, 0);
                // Picks the active camera with the highest depth whose pixel rect holds the point,
                // which is the one drawn on top there. The spot is used only if that camera is the
                // main one and its ray meets no collider.
                Camera top = Host.Cameras.Where(c => c.gameObject.activeInHierarchy && c.pixelRect.Contains(p)).OrderByDescending(c => c.depth).FirstOrDefault();
                if (top == main && !Physics.Raycast(main.ScreenPointToRay(p), out RaycastHit hit))
                {
                    return "mouse " + x + " " + y;
                }
            }
        }
        throw new InvalidOperationException("no empty spot in the main view");
    }

    static void DoubleClick(int button)
    {
        // Sends two press and release pairs of the same button. Buttons are numbered 0 for left, 1
        // for right and 2 for middle, as the drag test uses them.
        Run("down " + button, "up " + button, "down " + button, "up " + button);
    }

    // The options tab opened and its pin texts toggle on.
    static void PinTextsOn()
    {
        Run("click " + TabOptions);
        // The toggle is clicked only when it is off, because a click flips it. The frame
        // afterwards lets the pin texts update.
        if (!Vars.ShowPinTexts)
        {
            Run("click TogglePinTexts");
        }
        Run("frames 1");
    }

    static bool Shown(ClsBoneInf b)
    {
        // A tree item counts as shown when its button's own object is active, whatever its parents
        // are.
        return b.TreeViewButton.gameObject.activeSelf;
    }

    // Holds an input axis for n frames, then lets go.
    static void Hold(string axis, float v, int n)
    {
        // A count of zero or less sends nothing, so callers can pass computed counts without
        // guarding them.
        if (n <= 0)
        {
            return;
        }
        // The axis command counts as the first frame, and frames n-1 add the rest. Example: n = 36
        // sends the axis, runs 35 frames, then sends 0.
        Run("axis " + axis + " " + F(v));
        if (n > 1)
        {
            Run("frames " + (n - 1));
        }
        Run("axis " + axis + " 0");
    }

    // ---- the jobs ----

    [Fact]
    public void StartFromTheEntrance_BuildsTreeBoundsComparedBonesPinsTreeViewCamerasAndHeaders()
    {
        // Enters through the entrance scene. Pointing at Horse and clicking must load Animals
        // within at most 20 frames.
        TestScene.BehindCheck("Entrance");
        Run("frames 1", "point Horse", "down 0", "up 0");
        for (int i = 0; i < 20 && Host.ActiveSceneName != "Animals"; i++)
        {
            Run("frames 1");
        }
        Assert.Equal("Animals", Host.ActiveSceneName);
        // the header names both animals in English from the start, before any hover
        Run("frames 1");
        Assert.Equal(Vars.CurrAnimal.EngName, Txt("TextBoxInf"));
        Assert.Equal(Vars.CurrCompAnimal.EngName, Txt("TextCompBone"));
        Settle();

        // Codes starting with C are the horse's bones and those starting with B the cattle's. Each
        // list must match the loaded bones as a set of codes.
        ReturnData data = TestScene.Data();
        DBInfBones[] horse = data.ListOfBones.Where(b => b.CODE.StartsWith("C")).ToArray();
        DBInfBones[] cattle = data.ListOfBones.Where(b => b.CODE.StartsWith("B")).ToArray();
        Assert.Equal(horse.Select(b => b.CODE).OrderBy(c => c), Vars.Bones.Select(b => b.Code).OrderBy(c => c));
        Assert.Equal(cattle.Select(b => b.CODE).OrderBy(c => c), Vars.CompBones.Select(b => b.Code).OrderBy(c => c));
        ClsBoneInf root = Vars.CurrAnimal;
        // The root has an empty ParentCode, is the displayed part at the start, and has one
        // sub-bone for every leaf bone.
        Assert.Equal("", root.ParentCode);
        Assert.Same(root, Vars.DispPart);
        Assert.Equal("", Vars.CurrCompAnimal.ParentCode);
        Assert.Equal(Singles.Length, root.SubBones.Length);
        foreach (ClsBoneInf b in Vars.Bones)
        {
            DBInfBones d = horse.Single(x => x.CODE == b.Code);
            // An empty ROOT in the data stands for no parent.
            Assert.Equal(d.ROOT == "" ? null : d.ROOT, b.Parent?.Code);
            Assert.Equal(d.COMP_BONE_CODE, b.ComparedBone?.Code);
            if (b.BoneType == BoneTypes.SingleBone)
            {
                Assert.Same(Obj(b.Name), b.Object);
                // A leaf bone's WorldPosition is the centre of its collider bounds.
                Near(b.Object.GetComponent<Collider>().bounds.center, b.WorldPosition);
            }
            else
            {
                foreach (ClsBoneInf s in b.SubBones)
                {
                    // A group's sphere must enclose each member's sphere: the distance between
                    // centres plus the member's radius stays within the group radius, with 1e-3
                    // slack. Example: centres 1 apart, member radius 2 and group radius 3 just
                    // pass.
                    Assert.True(Vector3.Distance(b.WorldPosition, s.WorldPosition) + s.DistanceToTheCenter <= b.DistanceToTheCenter + 1e-3f, b.Code + " does not enclose " + s.Code);
                }
            }
            // tree view: the root and its children shown, English labels
            Assert.Equal(b.EngName, b.TreeViewButton.GetComponentInChildren<Text>().text);
            Assert.Equal(b.Parent == null || b.Parent == root, Shown(b));
        }
        Assert.True(root.TreeViewButton.isOn);

        // Pin offsets in the data are relative to the position of Horse_Group.
        Vector3 group = Obj("Horse_Group").transform.position;
        foreach (DBInfPins p in data.ListOfPins)
        {
            DBInfBones owner = horse.FirstOrDefault(b => b.ID == p.BONE_ID);
            ClsPinInf pin = Vars.Bones.SelectMany(b => b.Pins).FirstOrDefault(x => x.ID == p.ID);
            // Pins whose BONE_ID belongs to no horse bone are not loaded at all.
            if (owner == null)
            {
                Assert.Null(pin);
                continue;
            }
            Assert.Equal(owner.CODE, pin.BoneOwner.Code);
            Vector3 local = new Vector3((float)p.TransX, (float)p.TransY, (float)p.TransZ);
            // A pin counts as added exactly when its stored offset is not zero. Only added pins
            // get their world position checked.
            Assert.Equal(local != Vector3.zero, pin.Added);
            if (pin.Added)
            {
                Near(local + group, pin.WorldPosition);
            }
        }

        // Only the current animals' groups stay active; the sheep and dog groups are hidden.
        Assert.False(Obj("Sheep_Group").activeSelf);
        Assert.False(Obj("Dog_Group").activeSelf);
        // The opening view rests on the +x side of the whole skeleton.
        RestsOn(root, Vector3.right);
    }

    [Fact]
    public void TheCameraFliesATenthOfTheWayEachFrameIgnoringInputThenRests()
    {
        Open();
        ClsBoneInf g = Bone("C.1");
        Vector3 target = Rest(g, Vector3.right);
        // The pointer is moved to empty space first, so no hover takes part in the flight.
        Run(Empty());
        float d0 = Vector3.Distance(CC.transform.position, target);
        Run("click Btn_" + g.Code);
        Assert.Equal(PlayModes.AnimationMode, Vars.PlayMode);
        float d1 = Vector3.Distance(CC.transform.position, target);
        // The first frame after the click covers a tenth of the way, leaving 0.9 of d0. The next
        // frame, with Horizontal pressed, leaves 0.81, so input is ignored while in AnimationMode.
        Assert.Equal(0.9f * d0, d1, 1e-3f);
        Run("axis Horizontal 1");
        Assert.Equal(0.81f * d0, Vector3.Distance(CC.transform.position, target), 1e-3f);
        Run("axis Horizontal 0");
        Settle();
        Assert.Equal(PlayModes.DisplayMode, Vars.PlayMode);
        RestsOn(g, Vector3.right);
    }

    [Fact]
    public void ArrowsMouseDragsTouchAndPinchTurnOrMoveTheCameras()
    {
        Open();
        Run(Empty());
        Transform cam = CC.transform, second = CC.SecondCamera.transform;
        Vector3 focus = CC.CameraFocusPoint;
        Vector3 p = cam.position, s = second.position, up = cam.up;

        // One frame of Horizontal at 1 turns the main camera 5 degrees around its focus point, and
        // the second camera 5 degrees around its own, each at an unchanged distance.
        Run("axis Horizontal 1", "axis Horizontal 0");
        Assert.Equal(5f, Vector3.Angle(p - focus, cam.position - focus), 0.01f);
        Assert.Equal(5f, Vector3.Angle(s - CC.SecondCameraFocusPoint, second.position - CC.SecondCameraFocusPoint), 0.01f);
        Assert.Equal(Vector3.Distance(p, focus), Vector3.Distance(cam.position, focus), 1e-3f);

        // a mouse move turns only while a button is held: left turns about up, right about right
        p = cam.position;
        // With no button held, a mouse move leaves the camera where it is.
        Run("axis Mouse X 1", "axis Mouse X 0");
        Near(p, cam.position);
        Run("down 0", "axis Mouse X 1", "axis Mouse X 0", "up 0");
        Assert.Equal(5f, Vector3.Angle(p - focus, cam.position - focus), 0.01f);
        // A left drag moves the camera only in the plane square to its up, so the orbit runs
        // around up.
        Assert.Equal(0f, Vector3.Dot(cam.position - p, cam.up), 1e-3f);
        p = cam.position;
        Run("down 1", "axis Mouse Y 1", "axis Mouse Y 0", "up 1");
        Assert.Equal(5f, Vector3.Angle(p - focus, cam.position - focus), 0.01f);
        Assert.Equal(0f, Vector3.Dot(cam.position - p, cam.right), 1e-3f);
        // the middle button rolls: the camera stays, its up turns
        p = cam.position;
        up = cam.up;
        Run("down 2", "axis Mouse X 1", "axis Mouse X 0", "up 2");
        Near(p, cam.position);
        Assert.Equal(5f, Vector3.Angle(up, cam.up), 0.01f);

        // one scroll step moves both cameras along their view; one Ctrl+arrow step pans
        p = cam.position;
        s = second.position;
        Vector3 forward = cam.forward, right = cam.right;
        // A scroll of 0.1 moves each camera 0.1 along its own forward. With Ctrl held, one
        // Horizontal frame shifts the camera and its focus point 0.1 along -right and keeps the
        // view direction.
        Run("axis Mouse ScrollWheel 0.1", "axis Mouse ScrollWheel 0");
        Near(p + forward * 0.1f, cam.position);
        Near(s + second.forward * 0.1f, second.position);
        p = cam.position;
        Run("axis Ctrl 1", "axis Horizontal 1", "axis Horizontal 0", "axis Ctrl 0");
        Near(p - right * 0.1f, cam.position);
        Near(forward, cam.forward);
        Near(focus - right * 0.1f, CC.CameraFocusPoint);

        // a finger dragged 64 px turns by 64 px over the main view's width times 360 degrees;
        // a touch on empty space shows the animal's (English) name
        Run("point Horse_Braincase");
        // In the default hierarchical selection, pointing at the braincase names its group.
        Assert.Equal("Skull", Txt("TextBoxInf"));
        focus = CC.CameraFocusPoint;
        p = cam.position;
        string[] spot = Empty().Split(' ');
        // The drag goes 64 px toward the middle so it stays on screen: left when x is above 700,
        // right otherwise.
        int x = int.Parse(spot[1]), y = int.Parse(spot[2]), x2 = x > 700 ? x - 64 : x + 64;
        Run("touch Began " + x + " " + y, "touch Moved " + x2 + " " + y, "touch Ended " + x2 + " " + y);
        // Example: with the left panel shown, the main view's rect width is 0.8, giving
        // 360*64/(1280*0.8) = 22.5 degrees.
        Assert.Equal(360f * 64 / (1280 * Camera.main.rect.width), Vector3.Angle(p - focus, cam.position - focus), 0.1f);
        Assert.Equal("Horse skeleton", Txt("TextBoxInf"));

        // a pinch moves the main camera only, by the spread's growth / 100
        p = cam.position;
        s = second.position;
        // A spread growth of 20 moves the main camera 20/100 = 0.2 along forward, while the second
        // camera stays.
        Run("pinch 20");
        Near(p + cam.forward * 0.2f, cam.position);
        Near(s, second.position);
    }

    [Fact]
    public void ADirectionButtonFliesEveryCameraToThatSide()
    {
        Open();
        // at rest a hovered button glows (its grey at full brightness) until clicked or left
        Material button = Obj("Direction_Right").GetComponent<Renderer>().sharedMaterial;
        Color orig = button.GetColor("_EmissionColor");
        Run("point Direction_Right");
        SameColor(Color.white, button.GetColor("_EmissionColor"));
        Run("down 0");
        SameColor(orig, button.GetColor("_EmissionColor"));
        Run("up 0");
        // The release picks the direction. Right makes every camera rest on the +z side of the
        // displayed part, Up on the +y side.
        Assert.Equal(LookDirections.Right, Vars.LookDirection);
        Settle();
        RestsOn(Vars.DispPart, Vector3.forward);
        Run("point Direction_Up", "down 0", "up 0");
        // After the up button is clicked, the right button's material shows its original emission
        // again.
        SameColor(orig, button.GetColor("_EmissionColor"));
        Assert.Equal(LookDirections.Top, Vars.LookDirection);
        Settle();
        RestsOn(Vars.DispPart, Vector3.up);
    }

    [Fact]
    public void HoverLightsTheGroupAtTheSelectionLevelAndNamesIt_LeavingClears()
    {
        Open();
        ClsBoneInf g = Bone("C.1"), x = Bone("C.1.1");
        ClsBoneInf other = Bone("C.2.1");
        Color orig = Em(other);
        Color.RGBToHSV(orig, out float h, out float sat, out float v);
        // The expected glow keeps hue and saturation and doubles the brightness, capped at 0.75.
        // Example: brightness 0.3 becomes 0.6, and 0.5 is held at 0.75.
        Color shine = Color.HSVToRGB(h, sat, Mathf.Min(0.75f, 2 * v));

        // Pointing at one member lights every member of its group C.1 but not a bone of another
        // group.
        Run("point " + x.Name);
        foreach (ClsBoneInf b in g.SubBones)
        {
            SameColor(shine, Em(b));
        }
        SameColor(orig, Em(other));
        Assert.Equal(g.EngName, Txt("TextBoxInf"));

        Run(Empty());
        foreach (ClsBoneInf b in Singles)
        {
            SameColor(orig, Em(b));
        }
        Assert.Equal(Vars.CurrAnimal.EngName, Txt("TextBoxInf"));
    }

    [Fact]
    public void DoubleClickGoesDownToTheGroupRightDoubleClickUp_SingleSelectionGoesToTheBone()
    {
        Open();
        ClsBoneInf root = Vars.DispPart, g = Bone("C.1"), x = Bone("C.1.1");

        Run("point " + x.Name);
        // A left double click on a member of C.1 displays C.1 at display level 2 and selection
        // level 3. Only C.1's leaves stay active, and among the cattle only the leaves of its
        // compared group.
        DoubleClick(0);
        Assert.Same(g, Vars.DispPart);
        Assert.Equal(2, Vars.DisplayLevel);
        Assert.Equal(3, Vars.SelectionLevel);
        Settle();
        RestsOn(g, Vector3.right);
        Assert.All(Singles, b => Assert.Equal(g.SubBones.Contains(b), b.Object.activeSelf));
        Assert.All(Vars.CompBones.Where(b => b.BoneType == BoneTypes.SingleBone),
            b => Assert.Equal(g.ComparedBone.SubBones.Contains(b), b.Object.activeSelf));
        Assert.True(g.TreeViewButton.isOn);

        Run("point " + x.Name);
        // A right double click goes back up to the root at level 1 and shows every leaf again.
        DoubleClick(1);
        Assert.Same(root, Vars.DispPart);
        Assert.Equal(1, Vars.DisplayLevel);
        Settle();
        RestsOn(root, Vector3.right);
        Assert.All(Singles, b => Assert.True(b.Object.activeSelf));

        // With single bone selection a double click goes straight to the bone and uses its level
        // as the display level. Its compared bone stays visible as well.
        Run("click " + TabOptions, "click ToggleBoneSelectionType");
        Assert.Equal(SelectionTypes.Single_Bone_Selection, Vars.SelectionType);
        Run("point " + x.Name);
        DoubleClick(0);
        Assert.Same(x, Vars.DispPart);
        Assert.Equal(x.Level, Vars.DisplayLevel);
        Settle();
        RestsOn(x, Vector3.right);
        Assert.All(Singles, b => Assert.Equal(b == x, b.Object.activeSelf));
        Assert.True(x.ComparedBone.Object.activeSelf);
    }

    [Fact]
    public void ATreeItemShowsItsPartWithDescriptionsAndTheCameraFliesThere()
    {
        Open();
        ClsBoneInf g = Bone("C.1"), x = Bone("C.1.1");
        Run("click Btn_" + g.Code);
        Assert.Same(g, Vars.DispPart);
        // Clicking C.1 opens its branch: the top level, the root's children and C.1's children are
        // shown.
        Assert.All(Vars.Bones, b => Assert.Equal(b.Parent == null || b.Parent == Vars.CurrAnimal || b.Parent == g, Shown(b)));
        Assert.Equal(g.EngName, CC.UIBoneShortDesc.text);
        Assert.Equal(g.EngLongDesc, CC.UIBoneLongDesc.text);
        Assert.All(Singles, b => Assert.Equal(g.SubBones.Contains(b), b.Object.activeSelf));

        // Going down to a leaf shows only that leaf, and the cameras fly to it.
        Run("click Btn_" + x.Code);
        Assert.Same(x, Vars.DispPart);
        Assert.Equal(x.EngName, CC.UIBoneShortDesc.text);
        Settle();
        RestsOn(x, Vector3.right);
        Assert.All(Singles, b => Assert.Equal(b == x, b.Object.activeSelf));
    }

    [Fact]
    public void OptionsTabsPinTextsSelectionTypeAndFontSize()
    {
        Open();
        UI_TabController tab = One<UI_TabController>();
        Run("click " + TabOptions);
        Assert.True(tab.TabOptions.activeSelf);
        Assert.False(tab.TabBones.activeSelf);
        Run("click " + TabBones);
        Assert.True(tab.TabBones.activeSelf);
        Assert.False(tab.TabOptions.activeSelf);

        // pin texts (the skeleton holds pins 1-5): shown with the toggle on, hidden with it off
        ClsBoneInf p = Vars.CurrAnimal;
        Run("click " + TabOptions);
        bool on = Vars.ShowPinTexts;
        for (int i = 0; i < 2; i++)
        {
            Run("click TogglePinTexts", "frames 1");
            on = !on;
            Assert.Equal(on, Vars.ShowPinTexts);
            // Only added pins are looked at. With the toggle on, at least one of them shows a left
            // or right text; with it off, none does.
            Assert.Equal(on, p.Pins.Any(q => q.Added && (q.LeftPinText.activeSelf || q.RightPinText.activeSelf)));
        }

        // single selection lights only the bone under the pointer and names it
        ClsBoneInf g = Bone("C.1"), x = Bone("C.1.1"), sibling = Bone("C.1.2");
        Color orig = Em(sibling);
        // In single selection only the pointed bone's emission changes. Turning the toggle back,
        // with the pointer first sent to empty space, brings the group name back.
        Run("click ToggleBoneSelectionType", "point " + x.Name);
        Assert.Equal(x.EngName, Txt("TextBoxInf"));
        SameColor(orig, Em(sibling));
        Assert.NotEqual(orig, Em(x));
        Run(Empty(), "click ToggleBoneSelectionType", "point " + x.Name);
        Assert.Equal(g.EngName, Txt("TextBoxInf"));

        // Slider value 2 sets the description fonts to 28 and 22, and the tree and pin texts to 18
        // with tree rows 24 high.
        Run("slide FontSlider 2");
        Assert.Equal(28, CC.UIBoneShortDesc.fontSize);
        Assert.Equal(22, CC.UIBoneLongDesc.fontSize);
        Assert.All(Vars.Bones, b => Assert.Equal(18, b.TreeViewButton.GetComponentInChildren<Text>().fontSize));
        Assert.All(Vars.Bones, b => Assert.Equal(24f, b.TreeViewButton.GetComponent<RectTransform>().sizeDelta.y));
        Assert.All(p.Pins.Where(q => q.Added), q => Assert.Equal(18, q.LeftPinText.GetComponentInChildren<Text>().fontSize));
    }

    [Fact]
    public void ShowHideLeftPanelAndComparisonPanel()
    {
        Open();
        UI_Controller ui = One<UI_Controller>();
        // Hiding the left panel gives its camera zero width and the whole width to the main view.
        // Showing it gives 0.2 to the panel and 0.8 to the main view, starting at 0.2.
        Run("click " + ShowHideLeft);
        Settle();
        Assert.False(Vars.ShowLeftPanel);
        Assert.Equal(0f, ui.UICamera.rect.width, 1e-4f);
        Assert.Equal(0f, ui.MainCamera.rect.x, 1e-4f);
        Assert.Equal(1f, ui.MainCamera.rect.width, 1e-4f);
        Run("click " + ShowHideLeft);
        Settle();
        Assert.True(Vars.ShowLeftPanel);
        Assert.Equal(0.2f, ui.UICamera.rect.width, 1e-4f);
        Assert.Equal(0.2f, ui.MainCamera.rect.x, 1e-4f);
        Assert.Equal(0.8f, ui.MainCamera.rect.width, 1e-4f);

        // Compare sets DistMult to 3 and gives the second camera the range 0.6 to 1. Turning it
        // off sets DistMult back to 2 and gives the main width 0.8 again.
        Run("click " + Compare);
        Assert.Equal(3f, Vars.DistMult);
        Settle();
        Assert.True(Vars.ShowRightPanel);
        Assert.Equal(0.6f, ui.SecondCamera.rect.x, 1e-4f);
        Assert.Equal(0.4f, ui.SecondCamera.rect.width, 1e-4f);
        Assert.Equal(0.4f, ui.MainCamera.rect.width, 1e-4f);
        // RestsOn reads the current DistMult, so the cameras must have flown to the new distance.
        RestsOn(Vars.DispPart, Vector3.right);
        Run("click " + Compare);
        Assert.Equal(2f, Vars.DistMult);
        Settle();
        Assert.False(Vars.ShowRightPanel);
        Assert.Equal(0f, ui.SecondCamera.rect.width, 1e-4f);
        Assert.Equal(0.8f, ui.MainCamera.rect.width, 1e-4f);
        RestsOn(Vars.DispPart, Vector3.right);
    }

    [Fact]
    public void LanguageSwitchRelabelsTreeTabsHeadersDescriptionsAndPins()
    {
        Open();
        ClsBoneInf p = Vars.CurrAnimal;
        PinTextsOn();
        Run(Empty());
        UI_TabController tab = One<UI_TabController>();
        foreach (bool turkish in new[] { true, false })
        {
            // Dropdown index 1 selects Turkish and 0 English. Turkish shows the bones' LatineName
            // and the pins' Desc_Latin.
            Run("choose DropDownLanguage " + (turkish ? 1 : 0));
            Assert.Equal(turkish ? Languages.Turkish : Languages.English, Vars.Language);
            Assert.All(Vars.Bones, b => Assert.Equal(turkish ? b.LatineName : b.EngName, b.TreeViewButton.GetComponentInChildren<Text>().text));
            Assert.Equal(turkish ? "İskelet" : "Skeleton", tab.ButtonShowTabBoneLabel.text);
            Assert.Equal(turkish ? "Seçenekler" : "Options", tab.ButtonShowTabOptionsLabel.text);
            Assert.Equal(turkish ? Vars.CurrAnimal.LatineName : Vars.CurrAnimal.EngName, Txt("TextBoxInf"));
            Assert.Equal(turkish ? Vars.CurrCompAnimal.LatineName : Vars.CurrCompAnimal.EngName, Txt("TextCompBone"));
            Assert.Equal(turkish ? p.LatineName : p.EngName, CC.UIBoneShortDesc.text);
            Assert.All(p.Pins.Where(q => q.Added), q => Assert.Equal(turkish ? q.Desc_Latin : q.Desc_Eng,
                q.LeftPinText.GetComponentInChildren<Text>().text));
        }

        // without the comparison header in the scene the tab texts still change
        Obj("TextCompBone").SetActive(false);
        Run("choose DropDownLanguage 1");
        Assert.Equal("İskelet", tab.ButtonShowTabBoneLabel.text);
        Assert.Equal(Vars.CurrAnimal.LatineName, Txt("TextBoxInf"));
    }

    [Fact]
    public void PinTextsGoToTheirQuadrantLinkedByLines_ClicksActivate_PointHoverShowsTooltip()
    {
        // Seen from the front (+x) the skeleton's placed pins sit: 1 (orbit) up left, 2 (humerus)
        // down left, 3 (sternum) up right, 4 (sternum) down right; pin 5 has no place.
        Open();
        PinTextsOn();
        UI_PinTextController ptc = One<UI_PinTextController>();
        // Maps each placed pin's id to the panel its quadrant uses.
        Dictionary<int, RectTransform> panels = new Dictionary<int, RectTransform>
        {
            { 1, ptc.PINTextPanel_Left_Top }, { 2, ptc.PINTextPanel_Left_Bottom }, { 3, ptc.PINTextPanel_Right_Top }, { 4, ptc.PINTextPanel_Right_Bottom },
        };
        ClsPinInf[] pins = Vars.CurrAnimal.Pins;
        Assert.Equal(new[] { 1, 2, 3, 4 }, pins.Where(q => q.ShowLink).Select(q => q.ID));
        foreach (ClsPinInf q in pins.Where(q => q.ShowLink))
        {
            bool right = q.ID > 2;
            // LocatedPanel follows pin order, with the id minus one as the enum value. Pins 3 and
            // 4 use the right text and the others the left.
            Assert.Equal((PinTextLocatedPanel)(q.ID - 1), q.LocatedPanel);
            GameObject text = right ? q.RightPinText : q.LeftPinText;
            Assert.True(text.activeSelf);
            Assert.False((right ? q.LeftPinText : q.RightPinText).activeSelf);
            Assert.Same(panels[q.ID], text.transform.parent);
            Assert.Equal(q.Desc_Eng, text.GetComponentInChildren<Text>().text);
            Assert.True(q.PinPoint.activeSelf);
        }
        // One yellow line is drawn for each linked pin.
        Assert.Equal(4, Host.GLLines.Count);
        Assert.All(Host.GLLines, l => Assert.True(l.Color == Color.yellow));

        // a click on a text makes its pin the active one (green line, bold text); again: off
        ClsPinInf pin = pins[0];
        // A click on pin 1's left text toggles pin 1 as the active pin.
        Run("click LeftPinTxt_1");
        Assert.Same(pin, Vars.ActivePin);
        Assert.Equal(FontStyle.Bold, pin.PinTextLeft.fontStyle);
        Assert.Single(Host.GLLines, l => l.Color == Color.green);
        Run("click LeftPinTxt_1");
        Assert.Null(Vars.ActivePin);
        Assert.Equal(FontStyle.Normal, pin.PinTextLeft.fontStyle);
        // a click on empty space lets the active pin go
        Run("click LeftPinTxt_1", Empty(), "down 0", "up 0");
        Assert.Null(Vars.ActivePin);

        // hovering a pin point shows its Latin description under the pointer
        Run("point PinPoint_1");
        // The label sits 150 to the left of the pointer, at 720 minus the pointer's y plus 20.
        // Example: a pointer at (400, 300) gives a rect starting at (250, 440).
        Vector3 m = Host.MousePosition;
        (Rect Rect, string Text) label = Assert.Single(Host.GUILabels);
        Assert.Equal("Orbita", label.Text);
        Assert.Equal(m.x - 150, label.Rect.x, 0.01f);
        Assert.Equal(720 - m.y + 20, label.Rect.y, 0.01f);
        Run(Empty());
        Assert.Empty(Host.GUILabels);
    }

    [Fact]
    public void AdminPinPanelAddsAndRemovesPins_TheNewPointFollowsTheSurface()
    {
        // Admin mode shows the pin canvas in place of the left canvas and starts in hierarchical
        // selection.
        Open(admin: true);
        Assert.True(Obj("PINCanvas").activeSelf);
        Assert.False(Obj("UI_Left_Canvas").activeSelf);
        Assert.Equal(SelectionTypes.Hierarchical_Selection, Vars.SelectionType);
        // the header names the animals in English
        Assert.Equal("Horse skeleton", Txt("TextBoxInf"));
        Assert.Equal("Cattle skeleton", Txt("TextCompBone"));

        // down to the skull and back up to the skeleton, whose pins fill the panel
        ClsBoneInf root = Vars.CurrAnimal, skull = Bone("C.1");
        Run("point Horse_Braincase");
        DoubleClick(0);
        Assert.Same(skull, Vars.DispPart);
        Settle();
        // Settling after each step makes the next point and double click happen at rest.
        Run("point Horse_Braincase");
        DoubleClick(1);
        Assert.Same(root, Vars.DispPart);
        Settle();
        UI_PinController pc = One<UI_PinController>();
        Assert.True(pc.PINPanelLabel.gameObject.activeSelf);
        Assert.True(pc.ScrollViewPanel.gameObject.activeSelf);
        string[] names = { "Orbit", "Deltoid tuberosity", "Manubrium of the sternum", "Xiphoid process", "Nasal bone" };
        for (int i = 0; i < 5; i++)
        {
            GameObject btn = GameObject.Find("PinBtn_" + (i + 1));
            Assert.Same(pc.PINPanel, btn.transform.parent);
            // The button texts count pins from 0, although the button names count from 1.
            Assert.Equal(i + " - " + names[i], btn.GetComponentInChildren<Text>().text);
        }
        Image placed = GameObject.Find("PinBtn_1").GetComponent<Image>(), unplaced = GameObject.Find("PinBtn_5").GetComponent<Image>();
        // A placed pin's button is colour (100,200,0). It turns white once its point is removed,
        // and (200,200,0) while an unplaced pin is being placed.
        Assert.Equal(new Color32(100, 200, 0, 255), (Color32)placed.color);
        Near(new Vector3(0.4f, 2.1f, 17.5f), GameObject.Find("PinPoint_1").transform.position);
        Assert.Null(GameObject.Find("PinPoint_5"));

        // a placed pin's button takes its point away; the unplaced one's adds a point to place
        Run("click PinBtn_1");
        Assert.False(root.Pins[0].Added);
        Assert.Null(GameObject.Find("PinPoint_1"));
        Assert.Equal(new Color32(255, 255, 255, 255), (Color32)placed.color);
        Run("click PinBtn_5");
        ClsPinInf pin = root.Pins[4];
        Assert.True(pin.Added);
        Assert.Equal(PlayModes.EditMode, Vars.PlayMode);
        Assert.Same(pin, Vars.ActivePin);
        Assert.Equal(new Color32(200, 200, 0, 255), (Color32)unplaced.color);

        // In EditMode the new point follows the pointer. Twice, once after pointing and once after
        // a move of (4,3) pixels, it must sit where the main camera's ray hits the sternum.
        Run("point Horse_Sternum");
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Host.MousePosition), out RaycastHit hit));
            Assert.Equal("Horse_Sternum", hit.transform.name);
            Near(hit.point, GameObject.Find("PinPoint_5").transform.position);
            Run("mouse " + F(Host.MousePosition.x + 4) + " " + F(Host.MousePosition.y + 3));
        }
    }

    [Fact]
    public void BackToTheEntranceStaysThere_AdminQuitEndsTheProgram()
    {
        TestScene.BehindCheck("Entrance");
        // A plain click on Horse enters Animals. Back returns to Entrance and leaves
        // LoadNewSceneNow false, so no further load follows.
        Run("frames 1", "point Horse", "down 0", "up 0", "frames 10");
        Assert.Equal("Animals", Host.ActiveSceneName);
        Settle();
        Run("click " + Back, "frames 10");
        Assert.Equal("Entrance", Host.ActiveSceneName);
        Assert.False(Vars.LoadNewSceneNow);

        // A click with Ctrl held enters in admin mode, where Quit asks Host to end the program.
        Run("point Horse", "axis Ctrl 1", "down 0", "up 0", "axis Ctrl 0", "frames 10");
        Assert.Equal("Animals", Host.ActiveSceneName);
        Assert.True(Vars.AdminMode);
        Settle();
        Run("click " + Quit);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void CompareAndShowHideButtonsShowTooltipsInBothLanguages()
    {
        Open();
        UI_Controller ui = One<UI_Controller>();
        foreach (bool turkish in new[] { false, true })
        {
            Run("choose DropDownLanguage " + (turkish ? 1 : 0));
            // Hovering a button fills its own label and empties the other button's label. Hovering
            // the bones tab clears the show/hide label.
            Run("hover " + Compare);
            Assert.Equal(turkish ? "Karşılaştır" : "Compare", ui.CompButtonLabel.text);
            Run("hover " + ShowHideLeft);
            Assert.Equal("", ui.CompButtonLabel.text);
            Assert.Equal(turkish ? "Göster/Gizle" : "Show/Hide", ui.ShowHidePanelLabel.text);
            Run("hover " + TabBones);
            Assert.Equal("", ui.ShowHidePanelLabel.text);
        }
    }

    // ---- the rules ----

    [Fact]
    public void ZoomStopsOutBeyondFourRadiiAndInBeforeARadiusAndATenthPlusAStep()
    {
        Open();
        Run(Empty());
        Transform cam = CC.transform;
        // Each zoom step is a tenth of the displayed part's radius r.
        float r = Vars.DispPart.DistanceToTheCenter, step = r / 10;
        Func<float> dist = () => Vector3.Distance(cam.position, Vars.DispPart.WorldPosition);
        Vector3 s = CC.SecondCamera.transform.position, p = cam.position;

        // Scrolling in for more steps than needed must stop between 1.1 r and one step past it.
        // Example: r = 5 stops between 5.5 and 6.0.
        Hold("Mouse ScrollWheel", step, (int)((dist() - 1.1f * r) / step) + 10);
        Assert.InRange(dist(), 1.1f * r - 1e-4f, 1.1f * r + step);
        // The second camera moves by the same amount as the main one.
        Assert.Equal(Vector3.Distance(p, cam.position), Vector3.Distance(s, CC.SecondCamera.transform.position), 1e-3f);

        // Scrolling out stops between 4 r and one step past it.
        Hold("Mouse ScrollWheel", -step, (int)((4 * r - dist()) / step) + 10);
        Assert.InRange(dist(), 4 * r, 4 * r + step + 1e-4f);
    }

    [Fact]
    public void CtrlPanStopsWhereASideRayFindsASurfaceCloserThanAGap()
    {
        Open();
        Run(Empty(), "axis Ctrl 1");
        Transform cam = CC.transform;
        Vector3 up = cam.up, right = cam.right, forward = cam.forward;
        ClsBoneInf b = Bone("C.1.1");
        Bounds box = b.Object.GetComponent<Collider>().bounds;
        float r = Vars.DispPart.DistanceToTheCenter;
        // Gives the component of v along axis.
        Func<Vector3, Vector3, float> along = (v, axis) => Vector3.Dot(v, axis);

        // line up with the bone's middle, then well to its left, then level with it
        float dy = along(box.center - cam.position, up);
        // With Ctrl held, each Vertical frame pans 0.1, so the count lines the camera up with the
        // bone's middle.
        Hold("Vertical", dy > 0 ? -1 : 1, (int)Math.Round(Mathf.Abs(dy) / 0.1f));
        // Takes the further left of two points: 0.3 past the bone's left face, or 0.5 past 1.2
        // radii of the displayed part.
        float left = Mathf.Min(along(box.center, right) - Mathf.Abs(along(box.extents, right)) - 0.3f,
            along(Vars.DispPart.WorldPosition, right) - 1.2f * r - 0.5f);
        Hold("Horizontal", 1, (int)Math.Ceiling((along(cam.position, right) - left) / 0.1f));
        // Scrolling brings the camera level with the bone's centre along its view.
        Hold("Mouse ScrollWheel", 0.1f, (int)Math.Round(along(box.center - cam.position, forward) / 0.1f));
        // From there a ray along right must meet a surface, and its distance is the gap to cover.
        Assert.True(Physics.Raycast(cam.position, right, out RaycastHit hit));
        float gap = hit.distance;
        Vector3 start = cam.position;

        // Panning right for five frames more than the gap needs must stop within 0.05 of the
        // surface without turning the view.
        Hold("Horizontal", -1, (int)Math.Ceiling(gap / 0.1f) + 5);
        Near(forward, cam.forward);
        Assert.InRange(along(cam.position - start, right), gap - 0.05f, gap + 0.05f);
        Assert.True(Physics.Raycast(cam.position, right, out hit));
        Assert.True(hit.distance < 0.05f, "stopped " + hit.distance + " from the surface");
        Run("axis Ctrl 0");
    }

    [Fact]
    public void TreeSearchMatchesSubstringsOfTheShownLanguagesNamesIgnoringCase_ClearingRestoresTheTree()
    {
        Open();
        Func<string[]> shown = () => Vars.Bones.Where(Shown).Select(b => b.Code).ToArray();
        // Matching uses the shown language's names and ignores case. English "BONE" and
        // Turkish-mode "CRANI" each match two names, and each term finds nothing in the other
        // language.
        Run("type " + Search + " BONE");
        Assert.Equal(new[] { "C.2.2", "C.3" }, shown());    // Upper arm bone, Breastbone
        Run("type " + Search + " crani");
        Assert.Empty(shown());
        Run("choose DropDownLanguage 1");
        Run("type " + Search + " CRANI");
        Assert.Equal(new[] { "C.1", "C.1.1" }, shown());    // Cranium, Neurocranium
        Run("type " + Search + " bone");
        Assert.Empty(shown());
        // An empty search brings the default tree back: the root and its children.
        Run("type " + Search);
        Assert.Equal(new[] { "C", "C.1", "C.2", "C.3" }, shown());
    }

    [Fact]
    public void APinBehindABoneGetsNoLinkNorText()
    {
        // Pins 1-4 sit on the +x faces of their bones: half a turn around, each bone hides its pin.
        Open();
        PinTextsOn();
        Run(Empty());
        ClsPinInf[] front = Vars.CurrAnimal.Pins.Where(q => q.ShowLink).ToArray();
        Assert.Equal(4, front.Length);
        // Thirty-six frames of 5 degrees make 180 degrees, so the main camera comes to rest on the
        // -x side of the skeleton.
        Hold("Horizontal", 1, 36);
        Run("frames 1");
        Near(Rest(Vars.CurrAnimal, Vector3.left), CC.transform.position, 1e-2f);
        foreach (ClsPinInf q in front)
        {
            Assert.False(q.ShowLink);
            Assert.False(q.LeftPinText.activeSelf || q.RightPinText.activeSelf || q.PinPoint.activeSelf);
        }
        // With every pin hidden, no link lines are drawn.
        Assert.Empty(Host.GLLines);
    }
}
