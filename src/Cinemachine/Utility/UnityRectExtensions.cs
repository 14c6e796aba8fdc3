using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Extensions to UnityEngine.Rect.
    /// </summary>
    public static class UnityRectExtensions
    {
        /// <summary>Make a new Rect with dimensions different by delta.</summary>
        /// <param name="r"></param>
        /// <param name="delta">The amount to change the dimensions by</param>
        /// <returns></returns>
        public static Rect Inflated(this Rect r, Vector2 delta)
        {
            // Every side moves out by delta, so each size grows by twice delta. A 10×4 rect with
            // delta (1,1) becomes 12×6 with the same centre; a negative delta shrinks it.
            return new Rect(r.xMin - delta.x, r.yMin - delta.y,
                r.width + delta.x * 2, r.height + delta.y * 2);
        }
    }
}
