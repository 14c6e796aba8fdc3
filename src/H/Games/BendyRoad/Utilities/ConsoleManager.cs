/*
 * MonoBehaviour holding a static info string, with an OnEnable that has no body.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Utilities
{
	public class ConsoleManager : MonoBehaviour
    {
		private static string info;

		void OnEnable()
		{
		}
	}
}
