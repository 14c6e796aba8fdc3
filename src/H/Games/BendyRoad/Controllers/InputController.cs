/*
 * Forwards pointer presses on this object to OnTap listeners as a screen position, unless
 * BlockInput has been called and UnblockInput has not yet cleared it.
 */
using H.Games.BendyRoad.Utilities;

using System;

using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Games.BendyRoad.Controllers
{
	public class InputController : BendyRoadSingleton<InputController>, IPointerDownHandler
	{
		private bool isBlocking;

		public Action<Vector3> OnTap;

		#region Public Methods

		public void OnPointerDown(PointerEventData eventData)
		{
			if (isBlocking)
			{
				return;
			}

			OnTap?.Invoke(eventData.position);
		}

		public void BlockInput()
		{
			isBlocking = true;
		}

		public void UnblockInput()
		{
			isBlocking = false;
		}
		#endregion
	}
}
