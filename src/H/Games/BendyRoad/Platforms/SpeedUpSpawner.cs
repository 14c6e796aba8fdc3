using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Pool;
using H.Games.BendyRoad.Utilities;

using UnityEngine;

namespace H.Games.BendyRoad.Platforms {
	/// <summary>
	/// When enabled, tries to spawn speed up powerup
	/// Spawning chance dependence on difficulty
	/// </summary>
	public class SpeedUpSpawner : MonoBehaviour {
		[SerializeField]
		private GameObject speedUpPrefab;

		[SerializeField]
		private Transform spawningPoint;

		private GameObject speedUp;

		/// <summary>
		/// Rolls again every time the object is enabled, not once per lifetime.
		/// </summary>
		private void OnEnable() {
			TrySpawnSpeedUp();
		}

		/// <summary>
		/// Try to spawn speed up powerup
		/// Spawning chance dependence on difficulty
		/// </summary>
		private void TrySpawnSpeedUp() {
			// Spawns nothing when the roll fails.
			if (Mathematics.IsInPercentRange(GameMaster.Difficulty.SpeedUpPowerupChance)) {
				speedUp = ObjectPool.Instance.Spawn(speedUpPrefab);
				speedUp.transform.parent = spawningPoint;
				speedUp.transform.localPosition = Vector3.zero;
			}
		}
	}
}
