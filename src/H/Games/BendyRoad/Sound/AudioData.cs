/*
 * Serializable sound settings edited in the Inspector: volume, base pitch, pitch spread and fade
 * time, with MusicData adding a single clip.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Sound
{
    [System.Serializable]
    public class AudioData
    {
        [Header("SFX Properties")]
        [SerializeField] private float volume = .5f;
        [SerializeField] private float defaultPitch = 1f;
        [SerializeField] private float pitchRandomizationValue = .2f;
        [SerializeField] private float fadeTime = .5f;
        
        public float Volume => volume;
        /// <summary>
        /// Each read draws a new pitch between default minus spread and default plus spread; for
        /// example, 1 ± 0.2 gives 0.8 to 1.2.
        /// </summary>
        public float RandomizedPitch => defaultPitch + Random.Range(-pitchRandomizationValue, pitchRandomizationValue);
        public float DefaultPitch => defaultPitch;
        public float FadeTime => fadeTime;
    }

    [System.Serializable]
    public class MusicData : AudioData
    {
        [Header("Music Clip")]
        [SerializeField] private AudioClip clip;

        public AudioClip Clip => clip;
    }
}
