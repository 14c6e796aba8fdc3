/*
 * A singleton that drives the game session. Awake hooks taps and prepares the level. The first tap
 * outside gameplay raises OnGameplayStart, which runs OnStart to start the player and point the
 * camera at it, and tells HApi the game has begun. Score reports points and shows a single
 * high-score popup. GameOver raises Kill and OnGameplayEnd, blocks input, and after a delay
 * reports the loss and freezes time. An HApi continue unblocks input and restores time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using H.Games.BendyRoad.Utilities;
using H.Games.BendyRoad.Player;
using H.Games.BendyRoad.Cameras;
using H.Games.BendyRoad.Levels;
using H.Games.BendyRoad.Configs;
using DG.Tweening;
using HFramework.API;
using HFramework.Signals;

namespace H.Games.BendyRoad.Controllers
{
    public class GameMaster : BendyRoadSingleton<GameMaster>
    {
        [SerializeField]
        LevelGenerator levelGenerator;

        [Header("Gameplay References")]
        [SerializeField]
        private PlayerBehaviour player;

        public UnityAction FinishTutorial;

        [SerializeField]
        private float gameOverDelay = 1f;
        private long points;
        public UnityAction OnBestScorePassed;
        [SerializeField]
        private PopupsController popupsController;
        [SerializeField]
        private float gameStartDelay = 0.1f;

        [SerializeField]
        private Font uiFont;
        private bool isNewHighScore = false;

        public Action Kill;
        public UnityAction OnGameplayStart;

        public UnityAction OnGameplayEnd;

        public Action OnContinue;

        /// <summary>
        /// These static accessors all read through Instance, so they need the singleton to exist.
        /// </summary>
        public static float GameStartDelay
        {
            get
            {
                return Instance.gameStartDelay;
            }
        }

        public static PlayerBehaviour Player
        {
            get
            {
                return Instance.player;
            }
        }

        public static LevelGenerator LevelGenerator
        {
            get
            {
                return Instance.levelGenerator;
            }
        }

        public static PopupsController PopupsController
        {
            get
            {
                return Instance.popupsController;
            }
        }

        public static DifficultyConfig Difficulty { get => HApi.Utils.GetConfig<DifficultyConfig>(); }

        public bool IsInGameplay { get; set; }

        public bool IsContinue { get; set; } = false;

        private void Awake()
        {
            InputController.Instance.OnTap += StartGame;
            PrepareGame();
        }

        private void StartGame(Vector3 tapPosition)
        {
            if (!IsInGameplay)
            {
                // This invoke has no null check. It is non-null while the component is enabled,
                // because OnEnable adds OnStart.
                OnGameplayStart();
                HApi.Gameplay.StartGame();               
            }
        }

        private void OnEnable()
        {
            OnGameplayStart += OnStart;
            HApi.Gameplay.OnGameContinue += OnContinueGame;
            HApi.Gameplay.OnGamePause += OnGameplayPause;   
        }

        private void OnDisable()
        {
            // Unsubscription is skipped once OnApplicationQuit has set IsQuitting.
            if (!IsQuitting)
            {
                OnGameplayStart -= OnStart;
                HApi.Gameplay.OnGameContinue -= OnContinueGame;
                HApi.Gameplay.OnGamePause -= OnGameplayPause;  
            }
        }

        private void PrepareGame()
        {
            // Kills tweens with the id "Slowmotion" and resets timeScale to 1 for a fresh run.
            DOTween.Kill("Slowmotion");
            LevelGenerator.PrepareLevel();
            Time.timeScale = 1;
                        
        }

        private void OnStart()
        {
          
            // Repeated starts do nothing. IsInGameplay is set only after the player has been
            // updated; the tap that started the game already hid the start hint.
            if (IsInGameplay)
            {
                return;
            }
            
            Player.OnGameplayStart();
            CameraFollowBehaviour.Instance.SetTarget(Player.transform);
            IsInGameplay = true;
        }

        public void Score(int amount)
        {
            points += amount;
            // points is a long, and it is cast to int for HApi.
            HApi.Gameplay.SetCurrentScore((int)points);

            // A best score of 0 counts as having no previous best, so no popup appears. For
            // example, with a best of 120, reaching 121 shows the popup once; nothing here resets
            // isNewHighScore.
            if (HApi.Gameplay.GetBestScore() != 0 && points > HApi.Gameplay.GetBestScore() && !isNewHighScore)
            {
                isNewHighScore = true;
                PopupsController.ShowHighScore();
            }
        }

   
        public bool IsPaused { get; private set; }
        public bool IsQuitting { get; private set; }

        private void OnGameplayPause(bool pauseState)
        {
            // Time stops only for a pause during gameplay. Any other call sets timeScale to 1,
            // including a pause after game over, which overrides the freeze set in EndWithDelay.
            if (pauseState && IsInGameplay)
            {
                Time.timeScale = 0;
                IsPaused = true;
            }
            else
            {
                IsPaused = false;
                Time.timeScale = 1;
            }

        }

        public void GameOver()
        { 
            if (Kill != null) Kill();
            if (OnGameplayEnd != null) OnGameplayEnd();
            InputController.Instance.BlockInput();
            StartCoroutine(EndWithDelay(gameOverDelay));
        }

        IEnumerator EndWithDelay(float delay)
        {
            // The flag clears before the wait, so a tap during the delay could start a new run.
            // BlockInput is called beforehand in GameOver.
            IsInGameplay = false;
            // WaitForSeconds counts scaled time, so a pause with timeScale 0 holds the delay back.
            yield return new WaitForSeconds(delay);
            HApi.Gameplay.LoseGame(null);
            // Time stays frozen until OnContinueGame sets timeScale back to 1.
            Time.timeScale = 0f;

        }
         
        private void OnContinueGame()
        {
            InputController.Instance.UnblockInput();
            IsContinue = true;
            IsInGameplay = true;
            Time.timeScale = 1;
            if (OnContinue != null) OnContinue();
        }

        private void OnApplicationQuit()
        {
            IsQuitting = true;
        }

        public static void TutorialCompleted()
        {
            // FinishTutorial is invoked without a null check, and the "Tutorial" preference is
            // then stored as 1.
            Instance.FinishTutorial();
            PlayerPrefs.SetInt("Tutorial", 1);
        }
    }
}
