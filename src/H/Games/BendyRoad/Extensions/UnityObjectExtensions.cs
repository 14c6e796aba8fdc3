/*
 * Destroyed reports true if a MonoBehaviour is null or destroyed, or if its transform or
 * GameObject is, using the Unity-aware checks from GameObjectExtensions.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Extensions
{
    public static class UnityObjectExtensions
    {
        #region Public Methods

        public static bool Destroyed(this MonoBehaviour engineObject)
        {
            return engineObject == null
                || engineObject.IsDestroyed()
                || engineObject.transform == null
                || engineObject.transform.IsDestroyed()
                || engineObject.gameObject == null
                || engineObject.gameObject.IsDestroyed();
        }
        #endregion
    }
}
