/*
 * Plays game audio through HApi.Gameplay when GameMaster.Difficulty.Sounds is on. One gameplay
 * music source is created on the first fade-in. It fades in on wake and on unpause, and it fades
 * out and pauses when gameplay ends or the game pauses. Event sounds are looked up by SoundType in
 * the serialized list, and each gets its own clip choice, volume and randomized pitch. Awake and
 * the public play methods return early when sounds are off, so nothing is subscribed and no music
 * source is created.
 */
using System.Collections.Generic;
using UnityEngine;

using H.Games.BendyRoad.Utilities;
using DG.Tweening;

using HFramework.API;
using H.Games.BendyRoad.Controllers;

namespace H.Games.BendyRoad.Sound
{
    public class SoundController : BendyRoadSingleton<SoundController>
    {
        [Header("Gameplay Music Settings")]
        [SerializeField] private MusicData gameplayMusicData;

        [Header("Menu Music Settings")]
        [SerializeField] private MusicData menuMusicData;

        [Header("Events Audio Clips")]
        [SerializeField] private List<SoundData> sounds;

        private AudioSource musicSource;

        private void Awake()
        {            
            if (!GameMaster.Difficulty.Sounds)
                return;
            
            FadeInMusic();

            GameMaster.Instance.OnGameplayEnd += FadeOutMusic;

            HApi.Gameplay.OnGamePause += OnPause;
        }

        private void OnDestroy()
        {
            if (!GameMaster.Difficulty.Sounds)
                return;
            
            // Unsubscribing is skipped when GameMaster is gone or quitting.
            if (GameMaster.Instance != null && !GameMaster.Instance.IsQuitting)
            {
                HApi.Gameplay.OnGamePause -= OnPause;
                GameMaster.Instance.OnGameplayStart -= () => PlayMusic(gameplayMusicData);
                GameMaster.Instance.OnGameplayEnd -= FadeOutMusic;
            }
        }

        private void OnPause(bool pauseState)
        {
            if (!GameMaster.Difficulty.Sounds)
                return;
            
            if (!pauseState)
                FadeInMusic();
            else
                FadeOutMusic();
        }

        private void PlayMusic(MusicData musicData)
        {
            musicSource = HApi.Gameplay.PlayMusic(musicData.Clip);
            musicSource.volume = musicData.Volume;
            musicSource.pitch = musicData.DefaultPitch;
        }

        private void FadeOutMusic() => FadeOut(gameplayMusicData, musicSource);

        private void FadeOut(MusicData musicData, AudioSource source)
        {
            // The fade runs on unscaled time, so it finishes even while the game is paused. When
            // it completes, the source is paused rather than stopped.
            source.DOFade(0, musicData.FadeTime).OnComplete(source.Pause).SetUpdate(true);
        }

        private void FadeInMusic()
        {
            // The music source is created on the first fade-in and reused after that.
            if (musicSource == null)

                musicSource = HApi.Gameplay.PlayMusic(gameplayMusicData.Clip);
            
            FadeIn(gameplayMusicData, musicSource);
        }

        private void FadeIn(MusicData musicData, AudioSource source)
        {
            // Killing the source's running tweens first stops a pending fade-out, whose completion
            // would otherwise pause the music after this fade-in has started.
            source.DOKill();
            // Play is called when the fade starts, and the fade runs on unscaled time.
            source.DOFade(musicData.Volume, musicData.FadeTime).OnStart(source.Play).SetUpdate(true);
        }

        public void PlaySoundWithDelay(SoundType type, float delay)
        {
            if (!GameMaster.Difficulty.Sounds)
                return;

            // The sounds check runs again inside PlaySound when the delayed call fires.
            DOVirtual.DelayedCall(delay, () => PlaySound(type));
        }

        public void PlaySound(SoundType type)
        {
            if (!GameMaster.Difficulty.Sounds)
                return;

            // The first entry with a matching type is used, and a type with no entry plays
            // nothing.
            var sound = sounds.Find(x => x.Type == type);
            if (sound == null) return;
            var soundClip = sound.GetNextClip();

            var source = HApi.Gameplay.PlaySfx(soundClip);
            source.volume = sound.Volume;
            // Pitch is redrawn on each play, so repeated sounds vary slightly.
            source.pitch = sound.RandomizedPitch;
        }
    }
}
