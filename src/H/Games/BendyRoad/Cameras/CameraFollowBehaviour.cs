/*
 * A singleton camera that follows a target at an offset taken from a list of presets, which the
 * plus and minus keys cycle through. Rotation changes are tweened over half a second. SetTarget
 * must run first: FollowTarget does nothing while target is null. Zooming works in two ways.
 * Auto-pilot zoom and RestartZoom act on this object's own camera against the orthographic size
 * captured in Awake. ZoomOut, ZoomIn and ResetZoom tween every camera in the camers list.
 */
using System.Collections.Generic;
using UnityEngine;
using H.Games.BendyRoad.Utilities;
using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Enums;
using DG.Tweening;

namespace H.Games.BendyRoad.Cameras
{
    public class CameraFollowBehaviour : BendyRoadSingleton<CameraFollowBehaviour>
    {
        /// <summary>
        /// A class, not a struct, so TurnCamera's edits change the stored list entry itself.
        /// </summary>
        [System.Serializable]
        class CameraSettings
        {
            public Vector3 CameraPosition;
            public Vector3 CameraRotation;
        }

        [Header("Camera References")]
        [SerializeField]
        private List<Camera> camers;

        [SerializeField]
        private List<CameraSettings> cameraSettings;

        [SerializeField]
        private Tween zoomingTween;
        [SerializeField]
        private float autoPilotZoomIn = .6f;
        [SerializeField]
        private float followSpeed = 2.5f;
        [SerializeField]
        private float zoomingTime = .5f;
        [SerializeField]
        private float zoomOutFactor = .25f;

        /// <summary>
        /// Read once in Awake. It is the reference size for auto-pilot zoom, for RestartZoom and
        /// for ZoomOut's guard.
        /// </summary>
        private float baseOrthographicSize;
        private int cameraSettingIndex;

        private Camera myCamera;
        private Transform target;

        /// <summary>
        /// Indexes cameraSettings directly, so an empty list throws on first use.
        /// </summary>
        private CameraSettings currentCameraSettings
        {
            get
            {
                return cameraSettings[cameraSettingIndex];
            }
        }

        private void Awake()
        {
            myCamera = GetComponent<Camera>();
            baseOrthographicSize = myCamera.orthographicSize;
        }

        public void SetTarget(Transform target)
        {
            this.target = target;
            // The position snaps at once so the follow lerp does not sweep in from the old spot.
            // Rotation and zoom are reset as well.
            transform.position = CalculateTargetPosition();
            SetTransformRotation();
            RestartZoom();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                NextCameraSetting();
            }
            if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                PreviousCameraSetting();
            }

            FollowTarget();
        }

        private void FollowTarget()
        {
            if (target == null)
            {
                return;
            }
            Vector3 targetPos = CalculateTargetPosition();
            // Each frame closes deltaTime × followSpeed of the remaining gap. At 60 fps that is
            // 2.5/60, about 4%. Lerp clamps the factor to 1, so a very long frame snaps the camera
            // onto the target.
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * followSpeed);
        }

        private void NextCameraSetting()
        {
            // Wraps around: with three presets, index 2 goes to 0. PreviousCameraSetting wraps 0
            // to 2 the same way.
            if (cameraSettingIndex == cameraSettings.Count - 1)
            {
                cameraSettingIndex = 0;
                SetTransformRotation();
                return;
            }

            cameraSettingIndex++;
            SetTransformRotation();
        }

        private void PreviousCameraSetting()
        {
            if (cameraSettingIndex == 0)
            {
                cameraSettingIndex = cameraSettings.Count - 1;
                SetTransformRotation();
                return;
            }

            cameraSettingIndex--;
            SetTransformRotation();
        }

        private void SetTransformRotation()
        {
            transform.DORotate(currentCameraSettings.CameraRotation, .5f);
        }

        public void TurnCamera(MovementDirection direction)
        {
            // The preset is mirrored and yawed in place, so the change persists when the presets
            // are cycled back to it. For example, x 3 becomes -3, and a Left turn takes yaw 0 to
            // -90.
            currentCameraSettings.CameraPosition.x *= -1;
            currentCameraSettings.CameraRotation.y += direction == MovementDirection.Left ? -90 : 90;
            SetTransformRotation();
        }

        private Vector3 CalculateTargetPosition()
        {
            return target.position + currentCameraSettings.CameraPosition;
        }

        private void OnAutoPilotStart()
        {
            BreakZooming();
            // With autoPilotZoomIn 0.6 and a base size of 5, the camera tweens to size 3.
            zoomingTween = myCamera.DOOrthoSize(baseOrthographicSize * autoPilotZoomIn, zoomingTime);
        }

        private void OnAutoPilotEnd()
        {
            BreakZooming();
            zoomingTween = myCamera.DOOrthoSize(baseOrthographicSize, zoomingTime);
        }

        private void RestartZoom()
        {
            BreakZooming();
            // Snaps straight back to the base size, with no tween.
            myCamera.orthographicSize = baseOrthographicSize;
        }

        private void BreakZooming()
        {
            if (zoomingTween != null)
            {
                zoomingTween.Kill();
                zoomingTween = null;
            }
        }

        public void ZoomOut()
        {
            // Returns once this camera is at least half a unit above its base size; for example,
            // from a base of 5 it stops at 5.5.
            if (myCamera.orthographicSize >= baseOrthographicSize + 0.5f)
            {
                return;
            }
            for (int i = 0; i < camers.Count; i++)
            {
                // DOKill(true) completes any running tween first, so the relative +zoomOutFactor
                // is added to the finished size.
                camers[i].DOKill(true);
                camers[i].DOOrthoSize(zoomOutFactor, 2f).SetRelative();
            }
        }

        public void ZoomIn(float time = 0.5f)
        {
            for (int i = 0; i < camers.Count; i++)
            {
                camers[i].DOKill();

                // SetUpdate(true) makes the tween ignore timeScale, so it still runs while the
                // game is paused at timeScale 0.
                camers[i].DOOrthoSize(-0.75f, time).SetRelative().SetEase(Ease.OutCubic).SetUpdate(true);
            }
        }

        public void ResetZoom(float time = 0.5f)
        {
            for (int i = 0; i < camers.Count; i++)
            {
                camers[i].DOKill();

                // Sets an absolute size of 5 rather than returning to baseOrthographicSize.
                camers[i].DOOrthoSize(5f, time).SetEase(Ease.InOutExpo).SetUpdate(true);
            }
        }
    }
}
