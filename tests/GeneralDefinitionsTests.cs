/*
 * Tests the General_Definitions helpers: the epsilon comparisons in Funcs, the ref-array helpers,
 * ClsBoneInf ordering and bounds, and ClsPinInf highlighting, hiding and font resizing. Tests that
 * touch static Vars state call ResetState first. They then build small GameObjects, meshes and
 * Text components by hand, so every expected number can be worked out from the inputs.
 */
using System;
using System.Linq;
using General_Definitions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GeneralDefinitionsTests
    {
        /// <summary>
        /// Every tolerance test probes at 0.9 and 1.1 times this value: just inside the band and
        /// just outside it.
        /// </summary>
        const double E = Funcs.EPSILON;

        static void ResetState()
        {
            TestScene.Reset();
        }

        /// <summary>
        /// Allows 1e-4 of slack, since the bounds come from float math on scaled vertices.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
        }

        static Text NewText(string name)
        {
            return new GameObject(name).AddComponent<Text>();
        }

        /// <summary>
        /// Adds a Text child so that GetComponentInChildren finds a label under the parent; returns
        /// the parent so calls can be chained.
        /// </summary>
        static GameObject WithTextChild(GameObject parent)
        {
            Text label = NewText(parent.name + "Label");
            label.transform.SetParent(parent.transform);
            return parent;
        }

        [Fact]
        public void EqualityAndZeroHoldWithinEpsilonOnly()
        {
            // The band is symmetric: values within 0.9 epsilon on either side of 1 count as equal,
            // and values 1.1 epsilon away do not.
            Assert.True(Funcs.IsEQ(1, 1 + 0.9 * E));
            Assert.True(Funcs.IsEQ(1, 1 - 0.9 * E));
            Assert.False(Funcs.IsEQ(1, 1 + 1.1 * E));
            Assert.False(Funcs.IsEQ(1, 1 - 1.1 * E));
            Assert.True(Funcs.IsZero(0.9 * E));
            Assert.True(Funcs.IsZero(-0.9 * E));
            Assert.False(Funcs.IsZero(1.1 * E));
            Assert.False(Funcs.IsZero(-1.1 * E));
        }

        [Fact]
        public void OrderingNeedsMoreThanEpsilonToBeStrict()
        {
            // The strict forms need a gap of more than epsilon, while IsLE and IsGE accept a value
            // up to epsilon past the bound.
            Assert.False(Funcs.IsLT(1, 1 + 0.9 * E));
            Assert.True(Funcs.IsLT(1, 1 + 1.1 * E));
            Assert.True(Funcs.IsLE(1 + 0.9 * E, 1));
            Assert.False(Funcs.IsLE(1 + 1.1 * E, 1));
            Assert.False(Funcs.IsGT(1 + 0.9 * E, 1));
            Assert.True(Funcs.IsGT(1 + 1.1 * E, 1));
            Assert.True(Funcs.IsGE(1 - 0.9 * E, 1));
            Assert.False(Funcs.IsGE(1 - 1.1 * E, 1));
        }

        [Fact]
        public void IsBetweenIsInclusiveWithinEpsilon()
        {
            // Both ends get the epsilon slack, so -0.9E and 1+0.9E still count as inside [0,1].
            Assert.True(Funcs.IsBetween(0.5, 0, 1));
            Assert.True(Funcs.IsBetween(-0.9 * E, 0, 1));
            Assert.True(Funcs.IsBetween(1 + 0.9 * E, 0, 1));
            Assert.False(Funcs.IsBetween(-1.1 * E, 0, 1));
            Assert.False(Funcs.IsBetween(1 + 1.1 * E, 0, 1));
        }

        [Fact]
        public void FillArraySetsEveryCellAndSkipsNull()
        {
            int[] one = new int[3];
            int[,] two = new int[2, 3];
            int[,,] three = new int[2, 2, 2];
            int[] none = null;
            // Arrays of rank 1, 2 and 3 are each filled in full; a null array stays null rather
            // than being allocated.
            Funcs.FillArray(ref one, 7);
            Funcs.FillArray(ref two, 8);
            Funcs.FillArray(ref three, 9);
            Funcs.FillArray(ref none, 1);
            Assert.Equal(new[] { 7, 7, 7 }, one);
            Assert.All(two.Cast<int>(), v => Assert.Equal(8, v));
            Assert.All(three.Cast<int>(), v => Assert.Equal(9, v));
            Assert.Null(none);
        }

        [Fact]
        public void PushBackPopBackAndRemoveAtReshapeArrays()
        {
            int[] arr = null;
            // PushBack on null makes a one-element array, and RemoveAt shifts later items down.
            // PopBack on an empty array leaves it empty, and both helpers leave a null array null.
            Funcs.PushBack(ref arr, 5);
            Assert.Equal(new[] { 5 }, arr);
            Funcs.PushBack(ref arr, 6);
            Funcs.PushBack(ref arr, 7);
            Funcs.PushBack(ref arr, 8);
            Assert.Equal(new[] { 5, 6, 7, 8 }, arr);
            Funcs.RemoveAt(ref arr, 1);
            Assert.Equal(new[] { 5, 7, 8 }, arr);
            Funcs.RemoveAt(ref arr, 2);
            Assert.Equal(new[] { 5, 7 }, arr);
            Funcs.PopBack(ref arr);
            Assert.Equal(new[] { 5 }, arr);
            Funcs.PopBack(ref arr);
            Funcs.PopBack(ref arr);
            Assert.Empty(arr);
            int[] none = null;
            Funcs.PopBack(ref none);
            Funcs.RemoveAt(ref none, 0);
            Assert.Null(none);
        }

        [Fact]
        public void BonesSortByCodeLengthThenCode()
        {
            // Shorter codes sort first whatever their letters, so B comes before AB and C2 before
            // C10; codes of equal length compare by text.
            ClsBoneInf[] bones = new[] { "C10", "C2", "B", "C1", "AB" }
                .Select(c => new ClsBoneInf { Code = c }).ToArray();
            Array.Sort(bones);
            Assert.Equal(new[] { "B", "AB", "C1", "C2", "C10" }, bones.Select(b => b.Code));
            Assert.Equal(0, new ClsBoneInf { Code = "A1" }.CompareTo(new ClsBoneInf { Code = "A1" }));
        }

        [Fact]
        public void SingleBoneBoundsComeFromItsScaledMesh()
        {
            ResetState();
            Vars.CurAnimalGroup = new GameObject("Group");
            Vars.CurAnimalGroup.transform.position = new Vector3(10, 0, -5);
            Vars.CurCompAnimalGroup = new GameObject("CompGroup");
            Vars.CurCompAnimalGroup.transform.position = new Vector3(0, 20, 0);
            // The mesh spans x -1..1, y -1..2 and z 0..1. Scaled by (2,1,3), that becomes x -2..2,
            // y -1..2 and z 0..3, giving a centre of (0,0.5,1.5) and a volume of 4*3*3 = 36.
            Mesh mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 2, 0), new Vector3(0, -1, 1) };
            GameObject part = new GameObject("Part");
            part.AddComponent<MeshFilter>().mesh = mesh;
            part.transform.localScale = new Vector3(2, 1, 3);
            ClsBoneInf bone = new ClsBoneInf { BoneType = BoneTypes.SingleBone, Object = part };
            ClsBoneInf compared = new ClsBoneInf { BoneType = BoneTypes.SingleBone, Object = part };

            // false places the bone relative to CurAnimalGroup and true relative to
            // CurCompAnimalGroup. The same part therefore lands at (10,0,-5)+centre or
            // (0,20,0)+centre.
            bone.DetermineObjectBounds(false);
            compared.DetermineObjectBounds(true);

            Near(new Vector3(-2, -1, 0), bone.BoneMinBound);
            Near(new Vector3(2, 2, 3), bone.BoneMaxBound);
            Near(new Vector3(0, 0.5f, 1.5f), bone.BoneCenter);
            Near(bone.BoneCenter, bone.CameraLookAt);
            Assert.Equal(36, bone.Volume, 4);
            Near(new Vector3(10, 0.5f, -3.5f), bone.WorldPosition);
            Near(new Vector3(0, 20.5f, 1.5f), compared.WorldPosition);
            // Matches the distance from the centre to the scaled vertex (2,0,0): 2² + 0.5² + 1.5²
            // = 6.5.
            Assert.Equal(Math.Sqrt(6.5), bone.DistanceToTheCenter, 4);
        }

        [Fact]
        public void GroupBoundsUniteItsSubBones()
        {
            ResetState();
            Vars.CurAnimalGroup = new GameObject("Group");
            Vars.CurAnimalGroup.transform.position = new Vector3(0, 0, 10);
            ClsBoneInf left = new ClsBoneInf { BoneMinBound = Vector3.zero, BoneMaxBound = new Vector3(2, 2, 2), BoneCenter = Vector3.one, DistanceToTheCenter = 1.5f };
            ClsBoneInf right = new ClsBoneInf { BoneMinBound = new Vector3(4, 0, 0), BoneMaxBound = new Vector3(6, 2, 2), BoneCenter = new Vector3(5, 1, 1), DistanceToTheCenter = 2f };
            ClsBoneInf group = new ClsBoneInf { BoneType = BoneTypes.GroupOfBone, SubBones = new[] { left, right } };

            // Uniting 0..2 and 4..6 on x gives min 0, max (6,2,2), centre (3,1,1), volume 6*2*2 =
            // 24 and world position (0,0,10)+(3,1,1).
            group.DetermineObjectBounds(false);

            Near(Vector3.zero, group.BoneMinBound);
            Near(new Vector3(6, 2, 2), group.BoneMaxBound);
            Near(new Vector3(3, 1, 1), group.BoneCenter);
            Assert.Equal(24, group.Volume, 4);
            Near(new Vector3(3, 1, 11), group.WorldPosition);
            // 4 is the right bone's centre offset of 2 plus its own DistanceToTheCenter of 2,
            // which is larger than the left bone's 2 + 1.5.
            Assert.Equal(4, group.DistanceToTheCenter, 4);
        }

        [Fact]
        public void ActivateEnlargesThePinAndDeActivateRestoresIt()
        {
            ResetState();
            ClsPinInf pin = new ClsPinInf
            {
                PinTextLeft = NewText("Left"),
                PinTextRight = NewText("Right"),
                PinPoint = new GameObject("Point"),
                FontSize = 13,
                SelectedFontSize = 21
            };
            // Activate triples this scale to (3,6,3) and records the pin in Vars.ActivePin;
            // DeActivate restores the exact scale and clears ActivePin.
            pin.PinPoint.transform.localScale = new Vector3(1, 2, 1);

            pin.Activate();
            foreach (Text text in new[] { pin.PinTextLeft, pin.PinTextRight })
            {
                Assert.Equal(21, text.fontSize);
                Assert.Equal(FontStyle.Bold, text.fontStyle);
                Assert.Equal(HorizontalWrapMode.Overflow, text.horizontalOverflow);
            }
            Near(new Vector3(3, 6, 3), pin.PinPoint.transform.localScale);
            Assert.Same(pin, Vars.ActivePin);

            pin.DeActivate();
            foreach (Text text in new[] { pin.PinTextLeft, pin.PinTextRight })
            {
                Assert.Equal(13, text.fontSize);
                Assert.Equal(FontStyle.Normal, text.fontStyle);
                Assert.Equal(HorizontalWrapMode.Wrap, text.horizontalOverflow);
            }
            Near(new Vector3(1, 2, 1), pin.PinPoint.transform.localScale);
            Assert.Null(Vars.ActivePin);
        }

        [Fact]
        public void HidePinHidesOnlyAnAddedPin()
        {
            ResetState();
            // A pin that is not Added is left untouched; an Added pin is hidden, its panel set to
            // Nothing and ShowLink turned off.
            foreach (bool added in new[] { false, true })
            {
                ClsPinInf pin = new ClsPinInf
                {
                    Added = added,
                    PinPoint = new GameObject("Point"),
                    LeftPinText = new GameObject("LeftText"),
                    RightPinText = new GameObject("RightText"),
                    LocatedPanel = PinTextLocatedPanel.Right_Top,
                    ShowLink = true
                };

                pin.HidePin();

                Assert.Equal(!added, pin.PinPoint.activeSelf);
                Assert.Equal(!added, pin.LeftPinText.activeSelf);
                Assert.Equal(!added, pin.RightPinText.activeSelf);
                Assert.Equal(added ? PinTextLocatedPanel.Nothing : PinTextLocatedPanel.Right_Top, pin.LocatedPanel);
                Assert.Equal(!added, pin.ShowLink);
            }
        }

        [Fact]
        public void ResizeFontsScalesFromTheDefaultsByLevel()
        {
            ResetState();
            Toggle button = WithTextChild(new GameObject("TreeButton")).AddComponent<Toggle>();
            // The width of 200 must stay fixed while the height grows by 2 per level: level 2
            // gives 24 and level -1 gives 18.
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 20);
            ClsPinInf pin = new ClsPinInf
            {
                LeftPinText = WithTextChild(new GameObject("LeftPin")),
                RightPinText = WithTextChild(new GameObject("RightPin"))
            };
            // This pin has no text objects, but its sizes must still update.
            ClsPinInf bare = new ClsPinInf();
            Vars.Bones = new[] { new ClsBoneInf { TreeViewButton = button, Pins = new[] { pin, bare } } };

            // Level 2 then -1 shows the sizes come from the defaults (14, 18, 20) each time rather
            // than from the last result: 14+4 = 18, then 14-2 = 12, not 18-2.
            foreach (int level in new[] { 2, -1 })
            {
                Vars.FontSizeLevel = level;
                Vars.ResizeFonts();

                Vector2 size = button.GetComponent<RectTransform>().sizeDelta;
                Assert.Equal(200, size.x);
                Assert.Equal(20 + 2 * level, size.y);
                Assert.Equal(14 + 2 * level, button.GetComponentInChildren<Text>().fontSize);
                foreach (ClsPinInf p in new[] { pin, bare })
                {
                    Assert.Equal(14 + 2 * level, p.FontSize);
                    Assert.Equal(18 + 2 * level, p.SelectedFontSize);
                }
                Assert.Equal(14 + 2 * level, pin.LeftPinText.GetComponentInChildren<Text>().fontSize);
                Assert.Equal(14 + 2 * level, pin.RightPinText.GetComponentInChildren<Text>().fontSize);
            }
        }
    }
}
