/*
 * An empty component holding only a private half-second clamp constant.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Cameras
{
    public class ObjectToFollow : MonoBehaviour
    {
        private const float CLAMP_DURATION = 0.5f;
    }
}
