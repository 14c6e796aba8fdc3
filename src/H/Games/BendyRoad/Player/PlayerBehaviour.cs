using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Enums;
using H.Games.BendyRoad.Platforms;
using H.Games.BendyRoad.Utilities;

using UnityEngine;

namespace H.Games.BendyRoad.Player {
	/// <summary>
	/// Player movement controller. Used to control movement with a designer
	/// </summary>
	public class PlayerBehaviour : MonoBehaviour {

		/// <summary>
		/// Max move speed that player can move
		/// </summary>
		private const float MAX_SPEED = 35;

		private const int RADIUS = 2;

		/// <summary>
		/// Waypoints in spawn order. pathIndex marks the current target, and entries are only ever
		/// appended.
		/// </summary>
		private List<Transform> path;
		private StageElement stageElement;
		private int pathIndex;
		private float speed;
		private Collider col;

		private Coroutine turnCoroutine;
		public Action<float> OnSpeedUp;

		private bool isMoving;
		private bool isTurning;
		private bool isStarted;

		private Transform currentTargetPoint {
			get {
				return path[pathIndex];
			}
		}

		public bool IsImmortal { get; private set; }

		/// <summary>
		/// Seconds per unit of travel. Immortality divides by the speed-up factor, e.g. 0.1 with
		/// factor 2 gives 0.05.
		/// </summary>
		public float MoveVelocity {
			get {
				return ((IsImmortal ? 1 / GameMaster.Difficulty.SeedUpVelocityFactor : 1) * TurnVelocity);
			}
		}

		public float TurnVelocity {
			get {
				// Speed 10 gives 0.1 s per unit. Values outside MinSpeed..35 are clamped first.
				return 1 / Mathf.Clamp(speed, GameMaster.Difficulty.MinSpeed, MAX_SPEED);
			}
		}

		private void Awake() {
			path = new List<Transform>();
			col = GetComponent<Collider>();
			// The collider stays off until ResumeMove, so no trigger drives movement before
			// gameplay.
			col.enabled = false;
			speed = GameMaster.Difficulty.MinSpeed;

			GameMaster.Instance.Kill += Kill;
			GameMaster.Instance.OnContinue += Spawn;
		}

		private void Update() {

			if (GameMaster.Instance.IsInGameplay
				&& !GameMaster.Instance.IsPaused) {

				// control player rotate
				// used to manage player rotation in case when player collider throw collide with something
				if (!isTurning && !isMoving && isStarted) {
					// While idle between segments, the player is held on the current waypoint.
					transform.position = currentTargetPoint.position;
					transform.rotation = currentTargetPoint.rotation;
				}
			}
		}

		private void OnDestroy() {
			if (GameMaster.Instance != null) {
				GameMaster.Instance.Kill -= Kill;
				GameMaster.Instance.OnContinue -= Spawn;
			}
		}

		private void OnTriggerEnter(Collider other) {
			if (!isStarted) {
				// Any first trigger arms the idle snap in Update.
				isStarted = true;
			}

			// A generator trigger extends the road, raises difficulty and speed, and ends
			// immortality.
			if (other.gameObject.layer == LayerConverter.GetLayerId(LayerType.LevelGenerator)) {
				GameMaster.LevelGenerator.SpawnPlatform(false);
				GameMaster.LevelGenerator.IncreaseDifficulty();

				SpeedUp();

				IsImmortal = false;
			}

			if (other.gameObject.layer == LayerConverter.GetLayerId(LayerType.SpeedUp)) {
				IsImmortal = true;
			}

			// pass platform
			if (other.gameObject.layer == LayerConverter.GetLayerId(LayerType.Platform)) {
				// Objects on the platform layer are expected to carry a PlatformElement.
				PlatformElement platform = other.GetComponent<PlatformElement>();

				platform.SpawnObsacles();

				// stop move coroutine
				OnWaypointReached();

				PlayerMove(platform);
			}

			// pass turn
			if (other.gameObject.layer == LayerConverter.GetLayerId(LayerType.Turn)) {
				TurnElement turn = other.GetComponent<TurnElement>();

				// stop move coroutine
				OnWaypointReached();

				PlayerTurn(turn);
			}
		}

		/// <summary>
		/// Add some speed px to player
		/// </summary>
		private void SpeedUp() {
			// speed multiplayer
			speed += (GameMaster.Difficulty.MinSpeed * GameMaster.Difficulty.SpeedUpFactor / 100);

			// clamp
			speed = Mathf.Clamp(speed, GameMaster.Difficulty.MinSpeed, GameMaster.Difficulty.MaxSpeed);
		}

		private void OnWaypointReached() {
			StopTurningCoroutine();

			// rotate the player to current waypoint rotation
			FixPositionAndRotation();

			GetNextWaypoint();
		}

		private void StopTurningCoroutine() {
			if (turnCoroutine != null) {
				StopCoroutine(turnCoroutine);
				isTurning = false;
			}
		}

		private void GetNextWaypoint() {
			pathIndex++;
		}

		/// <summary>
		/// fix rotation and position at the end of each platform segment
		/// </summary>
		private void FixPositionAndRotation() {
			// Only rotation is snapped here. Position is left where the trigger fired.
			transform.rotation = currentTargetPoint.rotation;
		}

		/// <summary>
		/// Move ths player forward
		/// </summary>
		/// <param name="stageElement">Current stage element</param>
		private void PlayerMove(PlatformElement stageElement) {
			transform.DOKill();

			// Size 20 at 0.1 s per unit gives a 2 s move.
			float duration = stageElement.Size * MoveVelocity;

			OnSpeedUp?.Invoke(MoveVelocity);

			isMoving = true;

			// The linear ease keeps the speed constant over the segment.
			transform.DOMove(currentTargetPoint.position, duration).SetEase(Ease.Linear).OnComplete(() => isMoving = false);
		}

		/// <summary>
		/// Call turn coroutine to change direction
		/// </summary>
		/// <param name="stageElement">Current stage element</param>
		private void PlayerTurn(TurnElement stageElement) {
			transform.DOKill();

			// Turn time comes from the straight-line distance to the next waypoint, not the arc
			// length.
			float distance = Vector3.Distance(transform.position, currentTargetPoint.position);
			float duration = distance * TurnVelocity;
			OnSpeedUp?.Invoke(TurnVelocity);

			turnCoroutine = StartCoroutine(RotateAround(stageElement.CenterPoint, stageElement.TargetAngle, duration));
		}

		private IEnumerator RotateAround(Transform stageElementCenterPoint, float elementTargetAngle, float duration) {
			// Clearing isMoving here and setting isTurning keeps the Update snap off during the
			// turn.
			isMoving = false;
			isTurning = true;

			float time = 0;

			// rotate around turn center point with per frame angle speed
			while (time < duration) {
				// Each frame takes its share of TargetAngle, so the frames add up to roughly the
				// full angle over duration.
				float angle = elementTargetAngle * Time.deltaTime / duration;

				transform.RotateAround(stageElementCenterPoint.position, stageElementCenterPoint.up, angle);

				time += Time.deltaTime;
				yield return null;
			}

			isTurning = false;
		}

		/// <summary>
		/// Add waypoint to the end of the player path list
		/// </summary>
		/// <param name="waypoint">Waupoind to add</param>
		public void AddNextWaypoint(Transform waypoint) {
			path.Add(waypoint);
		}

		// when gameplay has been started
		public void OnGameplayStart() {
			Spawn();
			ResumeMove();
		}

		public void Spawn() {
			// Places the player on the current target waypoint. Used at start and on continue.
			transform.position = currentTargetPoint.position;
			transform.rotation = currentTargetPoint.rotation;
		}

		private void Kill() {
			// With the collider off, no further triggers start moves or turns.
			col.enabled = false;

			StopTurningCoroutine();
			transform.DOKill();
		}

		public void ResumeMove() {
			col.enabled = true;
		}
	}
}
