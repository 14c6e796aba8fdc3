/*
 * Exposes the display density reported by DisplayMetricsAndroid as a static scale factor.
 */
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

                return DisplayMetricsAndroid.Density;
            }
        }
    }

}
