/*
 * Serializable sound entry holding candidate clips, a randomize flag, a sound type and volume.
 */
using System.Collections.Generic;

using UnityEngine;

namespace H.Games.BendyRoad.Controllers
{
	[System.Serializable]
	public class SoundClip
	{
		public List<AudioClip> clips;
		public bool randomize;
		public SoundType type;
		public float volume;
	}
}
