/*
 * A serializable record of a platform's length and weight.
 */
using System;

namespace H.Games.BendyRoad.Configs
{
    [Serializable]
    public class PlatformConfig
    {
        public int Length;
        public float Weight;
    }
}
