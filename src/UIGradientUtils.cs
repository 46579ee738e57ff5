using UnityEngine;

/// <summary>
/// Helpers for UITextGradient: the direction of a gradient angle, the matrix that maps a point of
/// a rect onto that direction, and the corners of a quad in the order its vertices are built.
/// </summary>
public static class UIGradientUtils
{
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public Matrix2x3(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.m00 = m00;
            this.m01 = m01;
            this.m02 = m02;
            this.m10 = m10;
            this.m11 = m11;
            this.m12 = m12;
        }

        public static Vector2 operator *(Matrix2x3 m, Vector2 v)
        {
            return new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
        }
    }

    // Bottom left, top left, top right, bottom right: the order in which a quad's vertices are built.
    public static readonly Vector2[] VerticePositions = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

    public static Vector2 RotationDir(float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }

    // y of the result runs from 0 to 1 across the rect along dir, x across it along the perpendicular.
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        Vector2 center = rect.center;
        float along = Mathf.Abs(dir.x) * rect.width + Mathf.Abs(dir.y) * rect.height;
        float across = Mathf.Abs(dir.y) * rect.width + Mathf.Abs(dir.x) * rect.height;
        return new Matrix2x3(-dir.y / across, dir.x / across, 0.5f - (-center.x * dir.y + center.y * dir.x) / across,
            dir.x / along, dir.y / along, 0.5f - (center.x * dir.x + center.y * dir.y) / along);
    }
}
