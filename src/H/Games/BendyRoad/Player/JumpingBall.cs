using System;

using UnityEngine;

namespace H.Games.BendyRoad.Player {
	/// <summary>
	/// Child of main player ball
	/// Used to manage jumping process
	/// </summary>
	public class JumpingBall : MonoBehaviour {
		/// <summary>
		/// Forwards every trigger. Ball filters them by layer.
		/// </summary>
		public Action<Collider> OnCollision;

		private void OnTriggerEnter(Collider other) {
			OnCollision?.Invoke(other);
		}
	}
}
