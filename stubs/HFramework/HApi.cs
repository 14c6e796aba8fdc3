// Stand-in for HFramework, the publisher's SDK that hosts the game, written for this project. It
// keeps the books its callers read: the round, the score and best score, soft currency, the active
// customization items, the registered config, music and sound effects. The host's calls (pause,
// continue, activating an item, registering a config) play the SDK's own screens.
using System;
using System.Collections.Generic;
using HFramework.Config;
using UnityEngine;

namespace HFramework.Config
{
    public abstract class AbstractConfig : ScriptableObject { }
}

namespace HFramework.Signals
{
    /// <summary>The SDK's signal types; the game imports the namespace but sends none.</summary>
    internal static class Signals { }
}

namespace HFramework.API
{
    public class CustomizationID
    {
        public string category;
        public string itemID;
    }

    public static class HApi
    {
        public static GameplayApi Gameplay { get; } = new GameplayApi();
        public static EconomyApi Economy { get; } = new EconomyApi();
        public static UtilsApi Utils { get; } = new UtilsApi();

        /// <summary>For the host: forget listeners, the round and the registered config.</summary>
        public static void Reset()
        {
            Gameplay.Reset();
            Economy.Reset();
            Utils.Reset();
        }
    }

    public class GameplayApi
    {
        private const string BEST_SCORE_PREF = "HApi.BestScore";
        private AudioSource musicSource;
        private AudioSource sfxSource;

        public event Action<bool> OnGamePause;
        public event Action OnGameContinue;

        public bool IsPlaying { get; private set; }
        public bool IsLost { get; private set; }
        public int CurrentScore { get; private set; }
        public AudioClip LastSfx { get; private set; }

        internal void Reset()
        {
            OnGamePause = null;
            OnGameContinue = null;
            IsPlaying = IsLost = IsPaused = false;
            CurrentScore = 0;
            LastSfx = null;
        }

        public void StartGame()
        {
            IsPlaying = true;
            IsLost = false;
            CurrentScore = 0;
        }

        /// <summary>Ends the round; a score above the best becomes the new best.</summary>
        public void LoseGame(string reason)
        {
            IsPlaying = false;
            IsLost = true;
            if (CurrentScore > GetBestScore())
                PlayerPrefs.SetInt(BEST_SCORE_PREF, CurrentScore);
        }

        public void SetCurrentScore(int score) => CurrentScore = score;

        public int GetBestScore() => PlayerPrefs.GetInt(BEST_SCORE_PREF, 0);

        public bool IsPaused { get; private set; }

        /// <summary>For the host: the SDK's pause button and its resume; false when nothing changes.</summary>
        public bool Pause(bool paused)
        {
            if (IsPaused == paused)
                return false;
            IsPaused = paused;
            OnGamePause?.Invoke(paused);
            return true;
        }

        /// <summary>For the host: continue after a loss; does nothing while no round is lost.</summary>
        public bool ContinueGame()
        {
            if (!IsLost)
                return false;
            IsLost = false;
            IsPlaying = true;
            OnGameContinue?.Invoke();
            return true;
        }

        /// <summary>Plays the clip looping on the SDK's music source.</summary>
        public AudioSource PlayMusic(AudioClip clip)
        {
            musicSource = Source(musicSource, "HApi Music");
            musicSource.clip = clip;
            musicSource.loop = true;
            musicSource.Play();
            return musicSource;
        }

        /// <summary>Plays the clip once on the SDK's effects source.</summary>
        public AudioSource PlaySfx(AudioClip clip)
        {
            sfxSource = Source(sfxSource, "HApi Sfx");
            sfxSource.clip = clip;
            sfxSource.Play();
            LastSfx = clip;
            return sfxSource;
        }

        private static AudioSource Source(AudioSource source, string name) =>
            source != null ? source : new GameObject(name).AddComponent<AudioSource>();
    }

    public class EconomyApi
    {
        private const string SOFT_CURRENCY_PREF = "HApi.SoftCurrency";
        private readonly Dictionary<string, string> activeItems = new Dictionary<string, string>();

        public event Action<CustomizationID> OnCustomizationItemActivated;

        public int SoftCurrency => PlayerPrefs.GetInt(SOFT_CURRENCY_PREF, 0);

        internal void Reset()
        {
            OnCustomizationItemActivated = null;
            activeItems.Clear();
        }

        public void AddSoftCurrency(int amount) => PlayerPrefs.SetInt(SOFT_CURRENCY_PREF, SoftCurrency + amount);

        public string GetActiveCustomizationItemID(string category) =>
            activeItems.TryGetValue(category, out var itemID) ? itemID : "";

        /// <summary>For the host: the SDK's shop activating an item.</summary>
        public void ActivateCustomizationItem(string category, string itemID)
        {
            activeItems[category] = itemID;
            OnCustomizationItemActivated?.Invoke(new CustomizationID { category = category, itemID = itemID });
        }
    }

    public class UtilsApi
    {
        private readonly List<AbstractConfig> configs = new List<AbstractConfig>();

        internal void Reset() => configs.Clear();

        /// <summary>For the host: the configs the SDK hands to the game.</summary>
        public void RegisterConfig(AbstractConfig config) => configs.Add(config);

        public T GetConfig<T>() where T : AbstractConfig => configs.Find(c => c is T) as T;
    }
}
