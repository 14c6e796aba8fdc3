/*
 * Tweens this camera toward a target's rotation with a fixed 30-degree local pitch added on top.
 */
using DG.Tweening;
using UnityEngine;
using H.Games.BendyRoad.Utilities;

namespace H.Games.BendyRoad.Cameras
{
    public class CameraFollow : BendyRoadSingleton<CameraFollow>
    {
        private Vector3 defaultRotation = new Vector3(30f, 0f, 0f);
        [SerializeField]
        private float duration = 0.2f;

        public void SetCameraRotation(Transform targetTransform)
        {
            var rotation = targetTransform.rotation;

            // The offset is applied to the target, the world result is read, and the target's
            // original rotation is put back, so the target ends unchanged.
            targetTransform.localEulerAngles += defaultRotation;
            var pureCalculatedRotation = targetTransform.rotation.eulerAngles;
            targetTransform.rotation = rotation;
            // Running tweens on this transform are killed first, so only the newest rotation
            // plays.
            transform.DOKill();
            transform.DORotate(pureCalculatedRotation, duration).SetEase(Ease.Linear);
        }
    }
}
