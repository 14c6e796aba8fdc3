// Stand-in for the Android display-metrics bridge, written for this project: the density Android
// reports is the screen's dots per inch over 160.
using UnityEngine;

public static class DisplayMetricsAndroid
{
    public static float Density => Screen.dpi / 160f;
}
