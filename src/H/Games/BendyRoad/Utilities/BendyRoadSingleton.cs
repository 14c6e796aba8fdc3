/*
 * Generic base that gives each subclass T a static Instance, found in the scene on first use and
 * then cached. The lookup uses FindObjectsOfType, so it returns null when no active instance
 * exists. When there are several, it logs an error and returns the first without caching it, which
 * means the next access searches again.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Utilities
{
    public class BendyRoadSingleton<T> : MonoBehaviour where T : Component
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded null check treats a destroyed component as null, so a
                // destroyed cached instance triggers a new search.
                if (mInstance != null)
                {
                    return mInstance;
                }

                T[] instances = FindObjectsOfType<T>();
                if (instances.Length == 0)
                {
                    return null;
                }
                if (instances.Length == 1)
                {
                    mInstance = instances[0];
                    return mInstance;
                }
                T result = instances[0];
                Debug.LogError("More than 1 instance of singleton class: " + result.GetComponent<T>().GetType());
                return result;
            }
        }
    }
}
