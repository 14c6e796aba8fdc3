using UnityEngine;
using UnityEngine.UI;

namespace DeviseDisplay
{
    public class DeviceDisplay : MonoBehaviour
    {
        public static float ScaleFactor
        {
            get
            {

                var scaleFactor = 1f;
                // Reads DisplayMetricsAndroid.Density on every access; nothing is cached.
                scaleFactor = DisplayMetricsAndroid.Density;
                return scaleFactor;
            }
        }
    }

}
