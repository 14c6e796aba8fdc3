/*
 * Pooled collectible gem that gives one unit of soft currency when the player's trigger touches
 * it. Refresh restores it: it is set active, reset to zero scale at the origin, scaled up to full
 * size and then left spinning and bobbing forever. On collection the mesh is swapped for a
 * particle effect, and after despawnDelay it shrinks and returns to the ObjectPool. isActive makes
 * sure that each spawn is collected and despawned only once.
 */
using System.Collections;

using DG.Tweening;

using H.Games.BendyRoad.Enums;
using H.Games.BendyRoad.Extensions;
using H.Games.BendyRoad.Pool;
using H.Games.BendyRoad.Sound;
using H.Games.BendyRoad.Utilities;

using HFramework.API;

using UnityEngine;

namespace H.Games.BendyRoad.Player {
	/// <summary>
	/// Gem object that give money to player on collect
	/// </summary>
	public class Gem : MonoBehaviour, IPoolObject {
		[SerializeField]
		private float despawnDelay;

		[SerializeField]
		private Transform gemTransform;

		[SerializeField]
		private ParticleSystem collectParticle;

		private bool isActive;

		public void Refresh() {
			Show();
		}

		private void OnTriggerEnter(Collider other) {
			// The isActive check stops a second trigger during the despawn delay from paying out
			// again.
			if (isActive && other.gameObject.layer == LayerConverter.GetLayerId(LayerType.Player)) {
				SoundController.Instance.PlaySound(SoundType.CollectGem);
				PlayCollectAnimation();
				HApi.Economy.AddSoftCurrency(1);
			}
		}

		private void PlayCollectAnimation() {
			// Completes and kills the float loops before the mesh is hidden.
			gemTransform.DOKill(true);

			// hide gem and show particle
			gemTransform.gameObject.Deactivate();
			collectParticle.gameObject.Activate();

			HideGem();
		}

		/// <summary>
		/// Starts despawning process
		/// </summary>
		private void HideGem() {
			if (!isActive) {
				return;
			}

			isActive = false;

			StartCoroutine(DespawnWithDelay());
		}

		private IEnumerator DespawnWithDelay() {
			yield return new WaitForSeconds(despawnDelay);

			PlayHideAnimation();
		}

		private void PlayHideAnimation() {
			gemTransform.DOKill(true);

			gemTransform.DOScale(0, 1).SetEase(Ease.InBounce).OnComplete(
				() => Despawn()
				);
		}


		/// <summary>
		/// Despawn object via object pool
		/// </summary>
		private void Despawn() {
			ObjectPool.Instance.Despawn(gameObject);
		}

		/// <summary>
		/// Restore and show gem
		/// </summary>
		private void Show() {
			isActive = true;
			ResetGem();
			PlayShowAnimation();
			collectParticle.gameObject.Deactivate();
		}

		private void PlayShowAnimation() {
			Sequence sequence = DOTween.Sequence();

			sequence.Append(gemTransform.DOScale(1, 1).SetEase(Ease.OutBack));
			sequence.OnComplete(Float);
		}

		/// <summary>
		/// Reset the gem to the default state
		/// </summary>
		private void ResetGem() {
			gemTransform.DOKill(true);
			gemTransform.gameObject.Activate();

			gemTransform.localPosition = Vector3.zero;
			// Zero scale is where PlayShowAnimation grows the gem from, going from 0 to 1.
			gemTransform.localScale = Vector3.zero;
		}

		/// <summary>
		/// Make gem floatable
		/// </summary>
		private void Float() {
			gemTransform.DOLocalRotate(Vector3.up * 360, 3, RotateMode.Fast).SetRelative().SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
			// The move is relative to the local origin set by ResetGem, so the gem bobs between 0
			// and 0.2 on Y.
			gemTransform.DOLocalMoveY(0.2f, 1).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		}
	}
}
