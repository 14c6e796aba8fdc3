/*
 * Tracks whether gameplay has started and freezes or resumes game time on pause events from HApi.
 * OnEnable subscribes to GameMaster's gameplay-start event and to HApi's pause and continue
 * events. OnDisable removes those handlers unless GameMaster reports that it is quitting.
 */
using HFramework.API;

using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Utilities;

using UnityEngine;

namespace H.Games.BendyRoad.Core
{
	public class GameplayController : BendyRoadSingleton<GameplayController>
	{
		private long currentScore;

		public bool IsInGameplay { get; private set; }

		#region Unity Methods

		private void OnEnable()
		{
			GameMaster.Instance.OnGameplayStart += OnGameplayStart;

			HApi.Gameplay.OnGameContinue += OnGameContinue;
			HApi.Gameplay.OnGamePause += OnGamePaused;
		}

		private void Start()
		{
			PrepareGame();
		}

		private void PrepareGame()
		{
			currentScore = 0;
		}

		private void OnGameplayStart()
		{
			IsInGameplay = true;
		}

		private void OnGamePaused(bool state)
		{
			if (!IsInGameplay)
			{
				return;
			}

			// Pause requests that arrive before gameplay starts are ignored; true stops scaled
			// time and false restores normal speed.
			Time.timeScale = state ? 0 : 1;
		}

		private void OnGameContinue()
		{

		}

		private void OnDisable()
		{
			if (!GameMaster.Instance.IsQuitting)
			{
				GameMaster.Instance.OnGameplayStart -= OnGameplayStart;

				HApi.Gameplay.OnGameContinue -= OnGameContinue;
				HApi.Gameplay.OnGamePause -= OnGamePaused;
			}
		}
		#endregion
	}
}
