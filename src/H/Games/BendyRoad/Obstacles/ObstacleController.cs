/*
 * Runs the life of one pooled obstacle. OnEnable resets the visuals and layer and subscribes to
 * the Obstacle and the score trigger, and OnDisable unsubscribes so that reuse from the pool does
 * not stack handlers. A player hit swaps the obstacle for its destroy particle and hides the
 * shadow. Either a hit or passing the score trigger then despawns it after the particle's
 * lifetime.
 */
using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Enums;
using H.Games.BendyRoad.Extensions;
using H.Games.BendyRoad.Pool;
using H.Games.BendyRoad.Utilities;

using System.Collections;

using UnityEngine;

namespace H.Games.BendyRoad.Obstacles
{
	public class ObstacleController : MonoBehaviour
	{
		[SerializeField]
		private ParticleSystem destroyParticle;

		[SerializeField]
		private Obstacle obstacle;

		[SerializeField]
		private TriggerReciever scoreTrigger;

		[SerializeField]
		private GameObject shadow;

		private bool isActive;

		#region Unity Methods

		private void OnEnable()
		{
			obstacle.OnPlayerEnter += OnPlayerEnter;
			scoreTrigger.OnTrigger += OnTrigger;

			isActive = true;

			obstacle.gameObject.Activate();
			destroyParticle.gameObject.Deactivate();

			if (shadow != null)
			{
				shadow.Activate();
			}

			gameObject.layer = LayerConverter.GetLayerId(LayerType.Obstacle);
		}

		private void OnDisable()
		{
			obstacle.OnPlayerEnter -= OnPlayerEnter;
			scoreTrigger.OnTrigger -= OnTrigger;
		}

		private void OnTrigger(Collider other)
		{
			DespawnWithDelay();
		}

		private void DespawnWithDelay()
		{
			// isActive lets only the first of a hit or a score trigger start the despawn in each
			// activation.
			if (!isActive)
			{
				return;
			}

			isActive = false;
			StartCoroutine(HideWithDelay());
		}
		#endregion

		#region Private Methods

		private void OnPlayerEnter()
		{
			obstacle.gameObject.Deactivate();
			destroyParticle.gameObject.Activate();

			if (shadow != null)
			{
				shadow.Deactivate();
			}

			DespawnWithDelay();
		}

		private IEnumerator HideWithDelay()
		{
			yield return new WaitForSeconds(destroyParticle.main.startLifetimeMultiplier);

			ObjectPool.Instance.Despawn(gameObject);
		}
		#endregion
	}
}
