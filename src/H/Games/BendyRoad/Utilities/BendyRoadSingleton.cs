using UnityEngine;

namespace H.Games.BendyRoad.Utilities
{
    /// <summary>
    /// Finds the single instance of T in the scene and caches it after the first lookup.
    /// </summary>
    public class BendyRoadSingleton<T> : MonoBehaviour where T : Component
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (BendyRoadSingleton<T>.mInstance != null)
                {
                    return BendyRoadSingleton<T>.mInstance;
                }

                T[] componentsInChildren = FindObjectsOfType<T>();
                if (componentsInChildren.Length == 0)
                {
                    // Not cached, so every call searches the scene again until an instance exists.
                    return (T)null;
                }
                if (componentsInChildren.Length == 1)
                {
                    BendyRoadSingleton<T>.mInstance = componentsInChildren[0];
                    return BendyRoadSingleton<T>.mInstance;
                }
                // With duplicates the first found is returned and an error is logged each call,
                // without caching.
                T result = componentsInChildren[0];
                Debug.LogError("More than 1 instance of singleton class: " + result.GetComponent<T>().GetType());
                return result;
            }
        }
    }
}
