/*
 * Tints a UI graphic's vertices with a two-color gradient at an inspector-set angle, multiplying
 * each vertex's existing color.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    [Range(-180, 180)]
    public float m_angle = 0;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (enabled)
        {
            var rect = graphic.rectTransform.rect;
            Vector2 dir = UIGradientUtils.RotationDir(m_angle);

            var localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0, 0, 1, 1), dir);
            var vertex = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                // The lookup repeats every four vertices, so each group of four gets the same
                // gradient rather than one spanning the whole graphic.
                var localPosition = UIGradientUtils.VerticePositions[i % 4];
                var gradientUV = localPositionMatrix * localPosition;
                // A gradient value of 0 gives m_color2 and 1 gives m_color1.
                vertex.color *= Color.Lerp(m_color2, m_color1, gradientUV.y);
                vh.SetUIVertex(vertex, i);
            }
        }
    }
}
