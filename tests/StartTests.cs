/*
 * Checks the state after the "Animals" scene starts: no exceptions, display mode, one tree toggle
 * per horse bone, and the main camera placed on the +X side of the horse group's root, facing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using General_Definitions;
using UnityEngine;
using Xunit;

public class StartTests
{
    // The enclosing radius and centre of the boxes of an animal's single bones, in its group's frame,
    // as the scripts measure a group from its boxes.
    static float Radius(List<DBInfBones> bones, out Vector3 centre)
    {
        // Only bones with BONE_TYPE 1 count; an animal with none would make Min throw.
        List<DBInfBones> singles = bones.Where(b => b.BONE_TYPE == 1).ToList();
        Vector3 min = new Vector3(singles.Min(b => (float)b.BONE_MIN_BOUND_X), singles.Min(b => (float)b.BONE_MIN_BOUND_Y), singles.Min(b => (float)b.BONE_MIN_BOUND_Z));
        Vector3 max = new Vector3(singles.Max(b => (float)b.BONE_MAX_BOUND_X), singles.Max(b => (float)b.BONE_MAX_BOUND_Y), singles.Max(b => (float)b.BONE_MAX_BOUND_Z));
        Vector3 c = (min + max) / 2;
        centre = c;
        return singles.Max(b =>
        {
            Vector3 low = new Vector3((float)b.BONE_MIN_BOUND_X, (float)b.BONE_MIN_BOUND_Y, (float)b.BONE_MIN_BOUND_Z);
            Vector3 high = new Vector3((float)b.BONE_MAX_BOUND_X, (float)b.BONE_MAX_BOUND_Y, (float)b.BONE_MAX_BOUND_Z);
            // Each box adds its centre's distance from the common centre plus half its diagonal,
            // so the largest value encloses every box; a box centred 3 away with diagonal 2 gives
            // 4.
            return Vector3.Distance(c, (low + high) / 2) + Vector3.Distance(low, high) / 2;
        });
    }

    [Fact]
    public void AnimalsStartsWithTreeAndFliesToTheRoot()
    {
        TestScene.BehindCheck("Animals");

        Assert.Empty(Host.Exceptions);
        Assert.Equal(PlayModes.DisplayMode, Vars.PlayMode);
        // Horse bones are those whose CODE starts with "C", cattle bones "B".
        List<DBInfBones> horse = TestScene.Data().ListOfBones.Where(b => b.CODE.StartsWith("C")).ToList();
        List<DBInfBones> cattle = TestScene.Data().ListOfBones.Where(b => b.CODE.StartsWith("B")).ToList();
        Transform tree = TestScene.Find<UI_TreeViewController>("UI_Left_Canvas").TreeViewPanel;
        Assert.Equal(horse.Count, tree.childCount);
        foreach (DBInfBones bone in horse)
        {
            Assert.NotNull(tree.Find("Btn_" + bone.CODE).GetComponent<UnityEngine.UI.Toggle>());
        }

        // The larger of the two animals' radii sets the distance, but only the horse centre is
        // kept.
        float radius = Math.Max(Radius(horse, out Vector3 centre), Radius(cattle, out _));
        Vector3 root = GameObject.Find("Horse_Group").transform.position + centre;
        Transform camera = Camera.main.transform;
        // The camera must sit DistMult times the radius along +X from the root, within 1e-3.
        Assert.True(Vector3.Distance(root + new Vector3(Vars.DistMult * radius, 0, 0), camera.position) < 1e-3f, camera.position.ToString());
        // Facing Vector3.left points the camera back at the root.
        Assert.True(Vector3.Distance(Vector3.left, camera.forward) < 1e-3f, camera.forward.ToString());
    }
}
