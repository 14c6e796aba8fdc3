using UnityEngine;

namespace H.Games.BendyRoad.Platforms {
	public class TurnElement : StageElement {
		// all values should be the same for all prefabs
		public float TargetAngle;
		/// <summary>
		/// The player orbits this point's position around its up axis by TargetAngle.
		/// </summary>
		public Transform CenterPoint;
	}
}
