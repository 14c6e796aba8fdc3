/*
 * Describes one sound event: a type tag, a list of clips, and a PoolType that decides whether
 * clips are taken in order or at random. currentClipIndex keeps the last position across calls and
 * starts at -1. An empty clip list yields a null clip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.BendyRoad.Sound
{
    [System.Serializable]
    public class SoundData : AudioData
    {
        [Header("SFX Clips")]
        [SerializeField] private SoundType type;
        [SerializeField] private PoolType poolType;
        [SerializeField] private List<AudioClip> clips;

        private int currentClipIndex = -1;

        public SoundType Type => type;
        public PoolType PoolType => poolType;

        public AudioClip GetNextClip()
        {
            switch (PoolType)
            {
                case PoolType.Ordered:
                    return GetNextOrderedClip();
                case PoolType.Random:
                default:
                    return GetNextRandomClip();
            }
        }
        
        private AudioClip GetNextRandomClip()
        {
            if (clips.Count <= 0)
                return null;

            // With two or more clips, a step of 1 to Count-1 followed by a wrap never repeats the
            // previous index; for example, 3 clips at index 1 with a step of 2 gives 3 % 3 = 0.
            // With one clip, Range(1, 1) returns 1, and the index stays 0.
            currentClipIndex += Random.Range(1, clips.Count);
            currentClipIndex %= clips.Count;
            return clips[currentClipIndex];
        }

        private AudioClip GetNextOrderedClip()
        {
            if (clips.Count <= 0)
                return null;

            // Starting from -1, the first call yields 0, so 3 clips play 0, 1, 2, 0 and so on.
            currentClipIndex++;
            currentClipIndex %= clips.Count;
            return clips[currentClipIndex];
        }
    }
}
