/*
 * Raises OnTrigger with the entering collider only when that collider is on the Player layer, so
 * another component can react without its own trigger handler.
 */
using H.Games.BendyRoad.Enums;
using H.Games.BendyRoad.Utilities;

using System;

using UnityEngine;

namespace H.Games.BendyRoad.Obstacles
{
	public class TriggerReciever : MonoBehaviour
	{
		public Action<Collider> OnTrigger;

		#region Unity Methods

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == LayerConverter.GetLayerId(LayerType.Player))
			{
				OnTrigger?.Invoke(other);
			}
		}
		#endregion
	}
}
