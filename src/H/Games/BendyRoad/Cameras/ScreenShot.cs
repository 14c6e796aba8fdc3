/*
 * Pressing K saves a PNG screenshot named with a random number from 0 to 99999, and index counts
 * the captures.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Cameras
{
    public class ScreenShot : MonoBehaviour
    {
        private int index;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.K))
            {
                ScreenCapture.CaptureScreenshot("Screenshot_" + Random.Range(0, 100000) + ".png");
                index++;
            }
        }
    }
}
