using UnityEngine;

namespace CoreScripts.BaseScripts
{
    /// <summary>
    /// Copies of engine values with one component changed.
    /// </summary>
    public static class ExtensionsOfUnityTypes
    {
        public static Vector3 SetZ(this Vector3 vector, float z)
        {
            return new Vector3(vector.x, vector.y, z);
        }

        public static Color SetAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }
}
