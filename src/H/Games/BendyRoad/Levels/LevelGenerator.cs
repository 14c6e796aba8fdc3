/*
 * Builds the level as a chain of pooled Stage platforms and picks obstacles, gems and background
 * colours for it. Each spawned platform is placed at the previous one's NextSpawnTransform,
 * starting from the generator's own transform. IncreaseDifficulty raises a level that is saved to
 * PlayerPrefs. Colour changes blend one shared material between entries of levelColorSets.
 */
using H.Games.BendyRoad.Configs;
using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Pool;
using H.Games.BendyRoad.Utilities;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace H.Games.BendyRoad.Levels
{
	public class LevelGenerator : MonoBehaviour
	{
		private const string DIFFICULTY_PREF = "Difficulty";

		[SerializeField]
		private Platforms.Stage stage;

		[SerializeField]
		private Material defaultLevelMaterial;

		[SerializeField]
		private List<Material> levelColorSets;

		private int currentPlatformLength;

		private Transform nextSpawnTransform;

		private int spawnedPlatformCount;

		private int gapLength;

		private int difficultyIndex;

		private int nextDifficultyStep;

		private int turnLength;

		private float animationTime = 0.5f;

		private int currentDifficultyLevel;

		private Coroutine animationCoroutine;

		private int currentColorIndex;

		private Vector3 previousPosition;

		private ObstacleType currentObstacleType;

		[SerializeField]
		private Player.Gem gemPrefab;

		private int previousDifficulty;

		#region Unity Methods

		private void Awake()
		{
			nextSpawnTransform = transform;

			// Saved level from PlayerPrefs; until currentDifficultyLevel exceeds it, obstacle
			// types are drawn from this wider range.
			previousDifficulty = PlayerPrefs.GetInt(DIFFICULTY_PREF, 0);

			currentDifficultyLevel = 0;
		}
		#endregion

		#region Private Methods

		private void GenerateNewLevel()
		{
			for (int i = 0; i < GameMaster.Difficulty.StartupPlatformsCount; i++)
			{
				SpawnPlatform(true);
			}
		}
		#endregion

		#region Public Methods

		public void PrepareLevel()
		{
			GenerateNewLevel();
		}

		public void SpawnPlatform(bool isStartup = false)
		{
			var newPlatform = ObjectPool.Instance.Spawn<Platforms.Stage>(stage.gameObject);
			newPlatform.transform.position = nextSpawnTransform.position;
			newPlatform.transform.rotation = nextSpawnTransform.rotation;

			if (isStartup)
			{
				newPlatform.GenerateStartup();
				SetLevelMaterial(0);
			}
			else
			{
				newPlatform.GenerateNext();
				TryChangeLevelMaterial();
			}

			spawnedPlatformCount++;

			nextSpawnTransform = newPlatform.NextSpawnTransform;
		}

		public void IncreaseDifficulty()
		{
			// Caps the level at the number of ObstacleType names, and each increase is written to
			// PlayerPrefs at once.
			if (currentDifficultyLevel == System.Enum.GetNames(typeof(ObstacleType)).Length)
			{
				return;
			}

			currentDifficultyLevel++;

			PlayerPrefs.SetInt(DIFFICULTY_PREF, currentDifficultyLevel);

		}

		public GameObject PickRandomObstacle(bool randomize)
		{
			if (randomize)
			{
				// With randomize false, the previous type is reused, so consecutive obstacles can
				// share a type; the prefab is then picked uniformly among the ObstacleList entries
				// of that type.
				currentObstacleType = PickRandomObstacleType();
			}

			var list = GameMaster.Difficulty.ObstacleList.FindAll((x) => x.Type == currentObstacleType);

			int index = Random.Range(0, list.Count);

			return list[index].Prefab;
		}

		/// <summary>
		/// Random.Range with ints excludes the upper bound; e.g. a saved level of 3 and a current
		/// level of 1 draw types 0 to 2.
		/// </summary>
		private ObstacleType PickRandomObstacleType()
		{
			if (previousDifficulty > currentDifficultyLevel)
			{
				return (ObstacleType)Random.Range(0, previousDifficulty);
			}

			return (ObstacleType)Random.Range(0, currentDifficultyLevel);
		}

		private void TryChangeLevelMaterial()
		{
			// Uses the count taken before this spawn is added; e.g. with step 5 the colour changes
			// on the 6th, 11th and 16th spawn.
			if (spawnedPlatformCount % GameMaster.Difficulty.SwitchBackgroundStep == 0)
			{
				ChangeBackground();
			}
		}

		private void ChangeBackground()
		{
			int newIndex = RandomizeLevelColor();

			SetLevelMaterial(newIndex);
		}

		private int RandomizeLevelColor()
		{
			int newIndex = Random.Range(0, levelColorSets.Count);

			//if we get same index - just pick another one
			if (newIndex == currentColorIndex)
			{
				// Steps to the next index with wrap-around; e.g. with 4 sets, a current index of 3
				// and a roll of 3 give 0.
				newIndex = (newIndex + 1) % levelColorSets.Count;
			}

			return newIndex;
		}

		private void SetLevelMaterial(int index)
		{
			if (animationCoroutine != null)
			{
				StopCoroutine(animationCoroutine);
			}

			// Any running blend is stopped first, and currentColorIndex is read as the blend's
			// start before it is overwritten.
			animationCoroutine = StartCoroutine(PlayBackgroundChanging(currentColorIndex, index));

			currentColorIndex = index;
		}

		private IEnumerator PlayBackgroundChanging(int startIndex, int endIndex)
		{
			var startSettings = levelColorSets[startIndex];
			var endSettings = levelColorSets[endIndex];
			var currentTime = 0f;

			while (currentTime < animationTime)
			{
				// Clamped so that the last step is exactly 1; e.g. 0.2 s frames give steps 0.4,
				// 0.8 and 1.0. Because deltaTime is scaled, the blend halts while timeScale is 0.
				currentTime = Mathf.Min(animationTime, currentTime + Time.deltaTime);

				var step = currentTime / animationTime;

				defaultLevelMaterial.Lerp(startSettings, endSettings, step);

				yield return null;
			}
		}

		public bool ShouldSpawnGem()
		{
			if (Mathematics.IsInPercentRange(GameMaster.Difficulty.GemChance))
			{
				return true;
			}

			return false;
		}

		public GameObject SpawnGem()
		{
			return ObjectPool.Instance.Spawn<GameObject>(gemPrefab.gameObject);
		}
		#endregion
	}
}
