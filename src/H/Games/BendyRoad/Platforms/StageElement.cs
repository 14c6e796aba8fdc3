using UnityEngine;

namespace H.Games.BendyRoad.Platforms {
	/// <summary>
	/// Base stage element that used for level generation
	/// NextSpawningTransform location where next platform will be spawned
	/// </summary>
	public class StageElement : MonoBehaviour {
		/// <summary>
		/// The next element is instantiated at this transform's position and rotation.
		/// </summary>
		public Transform NextSpawningTransform;
	}
}
