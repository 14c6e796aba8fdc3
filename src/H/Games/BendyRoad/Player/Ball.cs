/*
 * Drives the player ball's visuals and reactions: a tap starts a jump tween on the child
 * jumpingBall, speed changes set how fast the mesh spins, and the child's trigger hits end the
 * game or add score. Awake subscribes to the input, player, game and economy events and applies
 * the active "Balls" skin. The jump flag and the tween ids shared by Jump, RotateBall and
 * StopRotate make sure only one jump and one spin run at a time.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Enums;
using H.Games.BendyRoad.Extensions;
using H.Games.BendyRoad.Sound;
using H.Games.BendyRoad.Utilities;

using HFramework.API;

using UnityEngine;

namespace H.Games.BendyRoad.Player {
	/// <summary>
	/// Player controlling object
	/// </summary>
	public class Ball : MonoBehaviour {

		// id used to kill animation with id
		// for not allow two same animation at same time
		private const string ROTATE_ID = "Rotate";
		private const string JUMP_ID = "Jump";

		// how much distance keeps after sequences was stopped
		private const float ERROR_MARGIN = 0.5f;

		[SerializeField]
		private Transform shadow;

		[SerializeField]
		private JumpingBall jumpingBall;

		[SerializeField]
		private Material defaultSkin;

		[SerializeField]
		private List<SkinData> skins;

		/// <summary>
		/// Set while a jump sequence runs and cleared by its OnComplete.
		/// </summary>
		private bool jump;
		private bool rotate;

		private MeshRenderer meshRenderer;

		private void Awake() {
			InputController.Instance.OnTap += Jump;
			GameMaster.Player.OnSpeedUp += RotateBall;
			GameMaster.Instance.OnContinue += ShowBall;
			GameMaster.Instance.Kill += StopRotate;
			HApi.Economy.OnCustomizationItemActivated += SetBallSkin;

			jumpingBall.OnCollision += OnBallColision;

			meshRenderer = jumpingBall.GetComponent<MeshRenderer>();

			SetSkin(HApi.Economy.GetActiveCustomizationItemID("Balls"));
		}

		private void SetBallSkin(CustomizationID id) {
			SetSkin(id.itemID);
		}

		private void SetSkin(string id) {
			// Picks the first skin whose Id contains the given id as a substring, so an Id of "AB"
			// matches the id "B"; if nothing matches, the default material is used.
			SkinData skin = skins.Find(x => x.Id.Contains(id));

			if (skin == null) {
				meshRenderer.material = defaultSkin;
				return;
			}

			meshRenderer.material = skin.SkinMaterial;
		}

		private void ShowBall() {
			meshRenderer.enabled = true;

			shadow.gameObject.Activate();

			StopRotate();
		}


		private void OnEnable() {
			meshRenderer.enabled = true;

			shadow.gameObject.Activate();
		}

		private void StopRotate() {
			// Kills the tweens on the root transform as well as the looping spin on the child,
			// both of which are found by id.
			this.transform.DOKill();
			DOTween.Kill(ROTATE_ID);
		}


		/// <summary>
		/// Rotate ball mesh
		/// </summary>
		/// <param name="speed">Speed of rotation</param>
		private void RotateBall(float speed) {
			// Completes and kills any earlier spin so that loops never stack; the new loop takes 5
			// * speed seconds per full turn, and speed is the player's seconds-per-unit velocity,
			// so a faster player spins faster.
			DOTween.Kill(ROTATE_ID, true);

			jumpingBall.transform.DOLocalRotate(Vector3.right * 360, 5 * speed, RotateMode.LocalAxisAdd).SetRelative().SetEase(Ease.Linear).SetLoops(-1).SetId(ROTATE_ID);
		}

		private void OnBallColision(Collider other) {
			if (other.gameObject.layer == LayerConverter.GetLayerId(LayerType.Obstacle)) {
				SoundController.Instance.PlaySound(SoundType.Hit);

				// Either the console flag or the speed-up state keeps the ball alive, and the hit
				// sound still plays.
				if (!ConsoleParameters.IsImmortal && !GameMaster.Player.IsImmortal) {
					meshRenderer.enabled = false;
					shadow.gameObject.Deactivate();

					GameMaster.Instance.GameOver();
				}
			}

			// Score triggers only count while in gameplay, so touching one after game over adds
			// nothing.
			if (other.gameObject.layer == LayerConverter.GetLayerId(LayerType.Score) && GameMaster.Instance.IsInGameplay) {
				GameMaster.Instance.Score(1);
			}
		}

		private void OnDestroy() {
			if (InputController.Instance != null) {
				InputController.Instance.OnTap -= Jump;
			}

			if (GameMaster.Instance != null) {
				GameMaster.Instance.Kill -= StopRotate;
				GameMaster.Player.OnSpeedUp -= RotateBall;
			}

			if (jumpingBall != null) {
				jumpingBall.OnCollision -= OnBallColision;
			}

			HApi.Economy.OnCustomizationItemActivated -= SetBallSkin;
		}

		private void Jump(Vector3 tapPosition) {
			// After a continue, the first tap only resumes movement and does not jump.
			if (GameMaster.Instance.IsContinue) {
				GameMaster.Player.ResumeMove();
				GameMaster.Instance.IsContinue = false;
				return;
			}

			float distance = Vector3.Distance(transform.position, jumpingBall.transform.position);

			// if player clicking on screen while ball is not yet put on the ground 
			// allow him to click immediately at landing
			if (jump && distance <= ERROR_MARGIN) {
				// Completing the sequence fires its OnComplete, which clears jump, so this same
				// tap passes the check below and starts a new jump.
				DOTween.Kill(JUMP_ID, true);
			}

			// ignore jump on game over
			if (!GameMaster.Instance.IsInGameplay || jump) {
				return;
			}

			jump = true;

			// get game parameters
			float jumpLength = GameMaster.Difficulty.JumpLength * GameMaster.Player.MoveVelocity;

			Sequence sequence = DOTween.Sequence();
			sequence.SetId(JUMP_ID);

			// A relative jump to Vector3.zero makes the ball land back where it started, with a
			// height of 4 and a single bounce.
			sequence.Append(jumpingBall.transform.DOLocalJump(Vector3.zero, 4, 1, jumpLength).SetRelative().SetEase(Ease.InOutSine));

			// The shadow shrinks in parallel over the same duration as the jump.
			sequence.Join(shadow.DOScale(Vector3.one * 0.5f, jumpLength).SetEase(Ease.Flash, 1, 2));

			sequence.OnComplete(() => jump = false);

			SoundController.Instance.PlaySound(SoundType.Jump);
		}
	}

	[Serializable]
	internal class SkinData {
		public string Id;
		public Material SkinMaterial;
	}
}
