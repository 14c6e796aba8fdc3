/*
 * Declares a MonoBehaviour with no members or behaviour of its own.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Screenshots
{
    public class ScreenshotMaker : MonoBehaviour
    {
    }
}
