/*
 * Rotates a 2D vector counterclockwise by an angle in degrees with the standard rotation matrix;
 * for example, (1, 0) by 90 gives about (0, 1).
 */
using UnityEngine;

namespace TeltaNix.Extensions
{
    public static class Vector2Extensions
    {
        public static Vector2 Rotate(this Vector2 v, float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad;
            float sin = Mathf.Sin(radians);
            float cos = Mathf.Cos(radians);

            float tx = v.x;
            float ty = v.y;

            return new Vector2(cos * tx - sin * ty, sin * tx + cos * ty);
        }
    }
}
