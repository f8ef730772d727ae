/*
 * Draws one gizmo at center in the given color, so it must be called where Unity permits Gizmos
 * drawing, such as OnDrawGizmos. A type with no matching case draws nothing, but Gizmos.color is
 * still changed.
 */
#region Using Directives

using UnityEngine;

#endregion

namespace ExitGames.Client.GUI
{
    public class GizmoTypeDrawer
    {
        public static void Draw(Vector3 center, GizmoType type, Color color, float size)
        {
            Gizmos.color = color;
            switch (type)
            {
                case GizmoType.Cube:
                    Gizmos.DrawCube(center, Vector3.one*size);
                    break;
                case GizmoType.Sphere:
                    // Halving makes size a diameter: size 2 gives radius 1, as wide as a size 2
                    // cube.
                    Gizmos.DrawSphere(center, size*0.5f);
                    break;
                case GizmoType.WireCube:
                    Gizmos.DrawWireCube(center, Vector3.one*size);
                    break;
                case GizmoType.WireSphere:
                    Gizmos.DrawWireSphere(center, size*0.5f);
                    break;
            }
        }
    }
}
