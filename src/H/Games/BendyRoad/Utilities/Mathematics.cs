/*
 * Random percentage roll that returns true with chanceValue percent probability, so 25 succeeds
 * about one roll in four; 0 and 100 give fixed results.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Utilities
{
    public static class Mathematics
    {
        public static bool IsInPercentRange(float chanceValue)
        {
            if (Mathf.Approximately(0, chanceValue))
                return false;

            if (Mathf.Approximately(100f, chanceValue))
                return true;

            return UnityEngine.Random.Range(0f, 100f) < chanceValue;
        }
    }
}
