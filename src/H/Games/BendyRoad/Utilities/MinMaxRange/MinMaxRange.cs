/*
 * Serializable min/max pairs with a random pick. The generic base returns min, MinMaxInt picks an
 * integer that can include max, and MinMaxFloat picks a float between min and max.
 */
using System;
using UnityEngine;

namespace H.Games.BendyRoad.Utilities.MinMaxRange
{
    [Serializable]
    public class MinMaxRange<T>
    {
        public T max;
        public T min;

        public MinMaxRange() { }

        public MinMaxRange(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        public virtual T GetRandomValue() => min;
    }

    [Serializable]
    public class MinMaxInt : MinMaxRange<int>
    {
        public MinMaxInt() { }

        /// <summary>
        /// Unity's integer Range excludes its upper bound, hence max + 1; for example, 1..3 yields
        /// 1, 2 or 3.
        /// </summary>
        public override int GetRandomValue() => UnityEngine.Random.Range(min, max + 1);
    }

    [Serializable]
    public class MinMaxFloat : MinMaxRange<float>
    {
        public MinMaxFloat(float min, float max) : base(min, max) { }

        public override float GetRandomValue() => UnityEngine.Random.Range(min, max);
    }
}
