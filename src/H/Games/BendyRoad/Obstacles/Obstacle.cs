/*
 * Trigger volume that raises OnPlayerEnter when a Player-layer collider enters it. On each enable
 * its BoxCollider is set to double size while the player is immortal, and to its original size
 * otherwise.
 */
using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Enums;
using H.Games.BendyRoad.Utilities;

using System;

using UnityEngine;

namespace H.Games.BendyRoad.Obstacles
{
	public class Obstacle : MonoBehaviour
	{
		public Action OnPlayerEnter;

		private BoxCollider boxCollider;

		private Vector3 defaultSize;

		private Vector3 bigSize;

		#region Unity Methods

		private void Awake()
		{
			boxCollider = GetComponent<BoxCollider>();

			defaultSize = boxCollider.size;

			// Doubles each axis, e.g. 1×1×1 becomes 2×2×2.
			bigSize = 2 * defaultSize;
		}

		private void OnEnable()
		{
			if (GameMaster.Player.IsImmortal)
			{
				boxCollider.size = bigSize;
			}
			else
			{
				boxCollider.size = defaultSize;
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == LayerConverter.GetLayerId(LayerType.Player))
			{
				OnPlayerEnter?.Invoke();
			}
		}
		#endregion
	}
}
