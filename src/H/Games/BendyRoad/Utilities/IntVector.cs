/*
 * Serializable integer grid coordinate. ToPositionVector maps x to world X and y to world Z at
 * height 0, so (3, 5) becomes (3, 0, 5).
 */
using System;
using UnityEngine;

namespace H.Games.BendyRoad.Utilities
{
    [Serializable]
    public struct IntVector
    {
        private const float DEFAULT_PLATFORM_Y_POSITION = 0f;

        public int x;
        public int y;

        public IntVector(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public void Set(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector3 ToPositionVector() => new Vector3(x, DEFAULT_PLATFORM_Y_POSITION, y);
    }
}
