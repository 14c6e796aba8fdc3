/*
 * GameObject activation helpers that ignore null or destroyed objects and call SetActive only when
 * activeSelf must change.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Extensions
{
	public static class GameObjectExtensions
	{
		public static bool IsDestroyed(this Object obj)
		{
			// True only when Unity's == reports null but the C# reference is still set, which is
			// how a destroyed object looks.
			return (obj == null && !ReferenceEquals(obj, null));
		}

		public static void Deactivate(this GameObject go)
		{
			if (go == null || go.IsDestroyed())
			{
				return;
			}

			if (go.activeSelf)
			{
				go.SetActive(false);
			}
		}

		public static void Activate(this GameObject go)
		{
			if (go == null || go.IsDestroyed())
			{
				return;
			}

			if (!go.activeSelf)
			{
				go.SetActive(true);
			}
		}

		public static void ChangeActive(this GameObject go, bool activate)
		{
			if (go == null || go.IsDestroyed())
			{
				return;
			}

			if (activate)
			{
				go.Activate();
			}
			else
			{
				go.Deactivate();
			}
		}
	}
}
