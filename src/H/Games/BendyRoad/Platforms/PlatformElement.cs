using DG.Tweening;
using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Pool;
using H.Games.BendyRoad.Utilities;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace H.Games.BendyRoad.Platforms {
	/// <summary>
	/// This class used for level generation. used for base platform generation
	/// Generate random amount of obstacles 
	/// handicap means that will add distance before first obstacle
	/// </summary>
	public class PlatformElement : StageElement {
		// how much unused space when platfrom start
		[SerializeField]
		private int handicap;
		[SerializeField]
		private int size;

		// one platform never have more than 8 obstacles
		private const int MAX_OBSTACLES = 8;

		// before how much points will increase number of obstacles
		private const int MAX_STARTUP = 6;

		// cached variables
		private int obstaclesCount;

		private int previousPoint;

		private static Func<int, int> comparer;

		/// point on platform when obstacle will be spawn
		private List<Vector3> obstacleSpawningPoints = new List<Vector3>();

		/// <summary>
		/// Length in local z units; PlayerBehaviour multiplies it by seconds-per-unit to time the
		/// straight move.
		/// </summary>
		public float Size {
			get {
				return size;
			}
		}

		private void Awake() {
			GenerateSpawningPoints();
		}

		private void GenerateSpawningPoints() {
			// Points run from handicap up to size in steps of ObstaclesGap, e.g. handicap 4, size
			// 20, gap 5 gives z = 4, 9, 14, 19.
			for (int i = handicap; i < size; i += GameMaster.Difficulty.ObstaclesGap) {
				// Also ends the loop when the gap is zero, leaving up to 8 points on the same
				// spot.
				if (obstaclesCount >= MAX_OBSTACLES) {
					return;
				}

				obstacleSpawningPoints.Add(new Vector3(0, 0, i));

				obstaclesCount++;
			}
		}

		public void SpawnObsacles() {
			StartCoroutine(SpawnWithDelay());
		}

		private IEnumerator SpawnWithDelay() {
			List<int> obstacleIndexes = PickSpawningPoint();

			for (int i = 0; i < obstacleIndexes.Count; i++) {

				int currentPoint = obstacleIndexes[i];

				// oposite points are not random so we will fix it 
				// by adding extra randomization 
				// and also ignore startup condition
				bool randomize = currentPoint - previousPoint > 1 || i == 0;

				Vector3 position = obstacleSpawningPoints[currentPoint];

				GameObject obstacle;

				if (GameMaster.LevelGenerator.ShouldSpawnGem()) {
					obstacle = GameMaster.LevelGenerator.SpawnGem();
				} else {
					obstacle = ObjectPool.Instance.Spawn(GameMaster.LevelGenerator.PickRandomObstacle(randomize));
				}

				obstacle.transform.parent = transform;
				obstacle.transform.localPosition = position;
				obstacle.transform.rotation = transform.rotation;

				// From() grows the obstacle up from flat to its prefab height.
				obstacle.transform.DOScaleY(0, 0.2f).From();

				// While immortal, obstacles appear one frame apart instead of 0.2 to 0.5 seconds
				// apart.
				yield return new WaitForSeconds(GameMaster.Player.IsImmortal ? Time.deltaTime : UnityEngine.Random.Range(0.2f, 0.5f));

				previousPoint = currentPoint;
			}
		}


		/// <summary>
		/// Pick random spawning points and randomize it
		/// </summary>
		/// <returns>points lists</returns>
		private List<int> PickSpawningPoint() {

			// randomizer does not give a lot of space at start and increases spawning in gameplay
			int amountToPick = UnityEngine.Random.Range(2, GameMaster.Instance.IsInGameplay ? obstacleSpawningPoints.Count : MAX_STARTUP);

			var random = new System.Random();

			IEnumerable<int> list = Enumerable
				.Range(0, obstacleSpawningPoints.Count)
				.OrderBy(x => random.Next()) // randomize
				.Take(amountToPick); // take

			// Sorted ascending so obstacles appear front to back and previousPoint stays behind
			// currentPoint.
			list = list.OrderBy(x => x); // sort

			return list.ToList();
		}
	}
}
