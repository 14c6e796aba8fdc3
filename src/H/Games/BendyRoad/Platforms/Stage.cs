using System.Collections.Generic;

using H.Games.BendyRoad.Controllers;

using UnityEngine;

namespace H.Games.BendyRoad.Platforms {
	[System.Serializable]
	public class TurnPreset {
		public List<StageElement> presets = new List<StageElement>();
	}

	/// <summary>
	/// Used to generate levels infinity
	/// </summary>
	public class Stage : MonoBehaviour {

		// here user have to put all perrfabs that can be randomly spawned
		// 1 preset = 1 platform
		[SerializeField]
		private List<TurnPreset> stageElements;

		// when generate level, always start at current object position and rotation
		private Transform nextSpawnTransform;

		public Transform NextSpawnTransform {
			get {
				return nextSpawnTransform;
			}
		}

		private void Awake() {
			// The first element goes at the stage's own transform. Later ones chain from each
			// element's NextSpawningTransform.
			nextSpawnTransform = transform;
		}

		public void GenerateStartup() {
			// The startup always uses preset 0.
			GeneratePlatform(0);
		}

		public void GenerateNext() {
			// Any preset, including 0, can be picked. The int Range excludes Count.
			int nextIndex = Random.Range(0, stageElements.Count);

			GeneratePlatform(nextIndex);
		}
		private void GeneratePlatform(int index) {
			List<StageElement> elements = stageElements[index].presets;

			for (int i = 0; i < elements.Count; i++) {
				nextSpawnTransform = PickAndSpawnElement(elements[i]);
			}
		}

		private Transform PickAndSpawnElement(StageElement element) {

			StageElement spawnedElement = Instantiate(element, nextSpawnTransform.position, nextSpawnTransform.rotation, transform);

			// Waypoints are added in spawn order, which is the order the player walks through
			// path.
			GameMaster.Player.AddNextWaypoint(spawnedElement.transform);

			return spawnedElement.NextSpawningTransform;
		}
	}
}
