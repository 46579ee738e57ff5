/*
 * Holds the data for one bone in a tree of bones: links to its parent, sub-bones and compared
 * bone, plus the scene object, material, tree toggle and pins tied to it. DetermineObjectBounds
 * derives a bone's bounds, center, box volume and enclosing radius. A single bone reads these from
 * its own mesh, while a group merges the values already computed for its SubBones, so sub-bones
 * must be processed before their parents. The two color methods switch the emission color and keep
 * SetToOrigColor in step, and DeSelectAllSubBones reads that flag to skip bones already at their
 * original color.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace General_Definitions
{
	public class ClsBoneInf : IComparable <ClsBoneInf> 
	{
		public DBInfBones Bone;
		public string Name;
		public string Code;
		public string ParentCode;
		public string CompBoneCode;
		public string LatineName;
		public string EngName;
		public string LatineLongDesc;
        public string EngLongDesc;
		public Vector3 CameraPosition = Vector3.zero;
		public Vector3 CameraLookAt = Vector3.zero;
		public BoneTypes BoneType;
		public int Level;
		public float DistanceToTheCenter;
		public ClsBoneInf[] SubBones = new ClsBoneInf[0];
		public ClsBoneInf Parent;
		public ClsBoneInf[] NextBones = new ClsBoneInf[0];
		public ClsBoneInf ComparedBone;
		public GameObject Object;
		public Toggle TreeViewButton;
		public Color ObjectColor;
		public Color OrigEmColor;
		public Color ShineEmColor;
		public double Volume;
		public Material BoneMat;
		public ClsPinInf[] Pins = new ClsPinInf[0];
		public bool AllPinsAdded;
		/// <summary>
		/// Bounds start at the opposite extremes, so the first Vector3.Max/Min in
		/// DetermineObjectBounds takes the real values unchanged.
		/// </summary>
		public Vector3 BoneMaxBound = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		public Vector3 BoneMinBound = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		/// <summary>
		/// A zero BoneCenter means the bounds are not computed yet; DetermineObjectBounds only
		/// computes them while it stays zero, so a bone whose real center is the origin is
		/// processed again on every call.
		/// </summary>
		public Vector3 BoneCenter = new Vector3(0, 0, 0);
		public Vector3 WorldPosition = new Vector3(0, 0, 0);
		/// <summary>
		/// True while the emission color is OrigEmColor; only the two color methods below change
		/// it.
		/// </summary>
		public bool SetToOrigColor;
        
		public void SetToOriginalColor()
		{
			// Writes the _EmissionColor shader property, so BoneMat must be assigned before either
			// color method is called.
			BoneMat.SetColor ("_EmissionColor", OrigEmColor);
			SetToOrigColor = true;
		}

		public void SetToShineColor()
		{
			BoneMat.SetColor ("_EmissionColor", ShineEmColor);
			SetToOrigColor = false;
		}	

		public void HideAllPins()
		{
            foreach (ClsPinInf TempPin in Pins)
                TempPin.HidePin();
		}

        public void ChangePinLabels()
        {
            Text PinText;
            foreach (ClsPinInf TempPin in Pins)
                if(TempPin.Added)
                {
                    // Each added pin has a left and a right label, and both get the same text:
                    // Turkish mode shows the Latin description, and any other language shows the
                    // English one.
                    PinText = TempPin.LeftPinText.GetComponentInChildren<Text>();
                    if (Vars.Language == Languages.Turkish)
                        PinText.text = TempPin.Desc_Latin;
                    else
                        PinText.text = TempPin.Desc_Eng;

                    PinText = TempPin.RightPinText.GetComponentInChildren<Text>();
                    if (Vars.Language == Languages.Turkish)
                        PinText.text = TempPin.Desc_Latin;
                    else
                        PinText.text = TempPin.Desc_Eng;
                }
        }

		/// <summary>
		/// Shorter codes sort first, and codes of equal length fall back to string comparison; for
		/// example, "12", "3" and "11" sort as "3", "11", "12".
		/// </summary>
		public int CompareTo(ClsBoneInf SecondBone)
		{
			if (Code.Length > SecondBone.Code.Length)
			{
				return 1;
			}
			if (Code.Length < SecondBone.Code.Length) {
				return -1;
			}

			return Code.CompareTo (SecondBone.Code);
		}

		public void DetermineObjectBounds (bool IsComparedBone)
		{
			float TempDistanceToTheCenter;

			// Only a single bone whose center is still zero reads its own mesh. A group, or a
			// single bone already computed, takes the else branch, which for a computed single
			// bone only refreshes WorldPosition and CameraLookAt.
			if ((BoneType == BoneTypes.SingleBone)&&
				(BoneCenter == Vector3.zero)) {

				Mesh TempMesh = Object.GetComponent<MeshFilter> ().mesh;

				if (TempMesh != null) {
					// Mesh bounds are in mesh space; scaling by localScale gives the scaled size
					// but ignores rotation and position.
					BoneMaxBound = Vector3.Max (BoneMaxBound, Vector3.Scale (TempMesh.bounds.max, Object.transform.localScale));
					BoneMinBound = Vector3.Min (BoneMinBound, Vector3.Scale (TempMesh.bounds.min, Object.transform.localScale));

					// Midpoint of the box; for example, max (2,4,6) and min (0,0,0) give center
					// (1,2,3) and volume 2*4*6 = 48.
					BoneCenter = Vector3.Lerp (BoneMaxBound, BoneMinBound, 0.5f);

					float MyWidth = Mathf.Abs(BoneMaxBound.x - BoneMinBound.x);
					float MyHeight = Mathf.Abs(BoneMaxBound.y - BoneMinBound.y);
					float MyLength = Mathf.Abs(BoneMaxBound.z - BoneMinBound.z);
					Volume = MyWidth * MyHeight * MyLength;
					
					if (IsComparedBone)
						WorldPosition = BoneCenter + Vars.CurCompAnimalGroup.transform.position;
					else
						WorldPosition = BoneCenter + Vars.CurAnimalGroup.transform.position;
						
					// The radius becomes the largest distance from the center to any scaled
					// vertex; it only grows from its current value.
					for (int i = 0; i < TempMesh.vertexCount; i++) {
						TempDistanceToTheCenter = Vector3.Distance (BoneCenter, Vector3.Scale (TempMesh.vertices [i], Object.transform.localScale));
					
						if (TempDistanceToTheCenter > DistanceToTheCenter)
							DistanceToTheCenter = TempDistanceToTheCenter;
					}
				}

			}

			else {
				
				if (BoneCenter == Vector3.zero) {
					// A group's box is the union of its sub-bone boxes, so each sub-bone needs its
					// bounds first; a sub-bone still at the initial extremes leaves the union
					// unchanged.
					foreach (ClsBoneInf TempSubBone in SubBones) {
						BoneMaxBound = Vector3.Max (BoneMaxBound, TempSubBone.BoneMaxBound);
						BoneMinBound = Vector3.Min (BoneMinBound, TempSubBone.BoneMinBound);
					}

					BoneCenter = Vector3.Lerp (BoneMaxBound, BoneMinBound, 0.5f);

					float MyWidth = Mathf.Abs(BoneMaxBound.x - BoneMinBound.x);
					float MyHeight = Mathf.Abs(BoneMaxBound.y - BoneMinBound.y);
					float MyLength = Mathf.Abs(BoneMaxBound.z - BoneMinBound.z);
					Volume = MyWidth * MyHeight * MyLength;
				}

				if (IsComparedBone)
					WorldPosition = BoneCenter + Vars.CurCompAnimalGroup.transform.position;
				else
					WorldPosition = BoneCenter + Vars.CurAnimalGroup.transform.position;
						
				// A group's radius is the farthest reach of any sub-bone: the distance between the
				// centers plus that sub-bone's own radius. For example, a sub-bone 3 units away
				// with radius 2 gives 5.
				if (Funcs.IsZero (DistanceToTheCenter)) {
					foreach (ClsBoneInf TempSubBone in SubBones) {
						TempDistanceToTheCenter = Vector3.Distance (BoneCenter, TempSubBone.BoneCenter) + TempSubBone.DistanceToTheCenter;

						if (TempDistanceToTheCenter > DistanceToTheCenter)
							DistanceToTheCenter = TempDistanceToTheCenter;
					}
				}
			}
			// The camera target follows the center in every branch.
			CameraLookAt = BoneCenter;
		}

		public void DeSelectAllSubBones()
		{
			// Resets only the direct sub-bones, not deeper levels; a compared counterpart is reset
			// too, but only while the right panel is shown.
			foreach (ClsBoneInf TempBone in SubBones) {			
				if (!TempBone.SetToOrigColor)
					TempBone.SetToOriginalColor ();

				if ((TempBone.ComparedBone != null)&&
				    (!TempBone.ComparedBone.SetToOrigColor)&&
					(Vars.ShowRightPanel))
					TempBone.ComparedBone.SetToOriginalColor ();
			}
		}
	}
}
