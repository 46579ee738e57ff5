using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// After scene rendering, draws a line from each added pin's label to its pin point, in the pixel
/// size of PanelOwner's rect.
/// </summary>
public class UI_DrawLines : MonoBehaviour
{
	public GameObject PanelOwner;
	/// <summary>
	/// Shared by all instances and created once. HideAndDontSave keeps it out of saving and scene
	/// unloads.
	/// </summary>
	static Material lineMaterial;
	
	static void CreateLineMaterial()
	{
		if (!lineMaterial)
		{
			// Unity has a built-in shader that is useful for drawing
			// simple colored things.
			var shader = Shader.Find("Hidden/Internal-Colored");
			lineMaterial = new Material(shader);
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			// Turn on alpha blending
			lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
			lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			// Turn backface culling off
			lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
			// Turn off depth writes
			lineMaterial.SetInt("_ZWrite", 0);
		}
	}

	// Will be called after all regular rendering is done
	public void OnRenderObject()
	{
		
		// No lines are drawn while a panel is moving or a pin is being placed.
		if (General_Definitions.Vars.PlayMode == General_Definitions.PlayModes.AnimationMode  || General_Definitions.Vars.PlayMode == General_Definitions.PlayModes.EditMode)
			return;
		if (!General_Definitions.Vars.ShowPinTexts)
			return;
		if (PanelOwner == null)
			return;

		var LeftPINTexts = GameObject.FindGameObjectsWithTag("PINText(Left)Prefab");
		var RightPINTexts = GameObject.FindGameObjectsWithTag("PINText(Right)Prefab");

		// Nothing is drawn when no pin label objects exist.
		if ((LeftPINTexts.Length + RightPINTexts.Length) == 0) {
			return;
		}

		CreateLineMaterial();
		// Apply the line material
		lineMaterial.SetPass(0);
		
		// The matrix change is pushed here and popped after drawing, so it stays within this call.
		GL.PushMatrix();
		// Set transformation matrix for drawing to
		// match our transform
		GL.MultMatrix(transform.localToWorldMatrix);
		
		// Draw lines
		GL.Begin(GL.LINES);
		RectTransform MyRect = PanelOwner.GetComponent<RectTransform>();
		Vector3 PinPointCoordinates;

		foreach (General_Definitions.ClsPinInf PinInf in General_Definitions.Vars.DispPart.Pins) {
			if ((PinInf.Added) && (PinInf.ShowLink) && (PinInf.PinPoint != null)) {

				RectTransform PinTextPos;
				// A Right_Top or Right_Bottom pin uses its right label. Any other value uses the left label.
				if (PinInf.LocatedPanel == General_Definitions.PinTextLocatedPanel.Right_Top || PinInf.LocatedPanel == General_Definitions.PinTextLocatedPanel.Right_Bottom)
					PinTextPos = PinInf.RightPinText.GetComponent<RectTransform>();
				else
					PinTextPos = PinInf.LeftPinText.GetComponent<RectTransform>();

				var PinTextCoordinates = Camera.main.WorldToViewportPoint(PinTextPos.position);

				// The active pin's line is green and all other lines are yellow.
				if (PinInf == General_Definitions.Vars.ActivePin)
					GL.Color(Color.green);
				else
					GL.Color(Color.yellow);
				
				// Viewport coordinates from 0 to 1 are scaled by the panel size. For example, x =
				// 0.5 on an 800-wide rect gives 400.
				float Ax = PinTextCoordinates.x * MyRect.rect.width;
				float Ay = PinTextCoordinates.y * MyRect.rect.height;
				GL.Vertex3(Ax, Ay, 0.1f);
				
				PinPointCoordinates= Camera.main.WorldToViewportPoint(PinInf.PinPoint.transform.position);
				GL.Vertex3(PinPointCoordinates.x * MyRect.rect.width, PinPointCoordinates.y*MyRect.rect.height, 0.1f);
				
			}
		}
		GL.End();
		
		GL.PopMatrix();
	}
}
