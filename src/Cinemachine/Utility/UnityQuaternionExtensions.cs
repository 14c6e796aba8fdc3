using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Extensions to UnityEngine.Quaternion - utitilty functions based on 
    /// Euler angles and spherical rotations.
    /// </summary>
    public static class UnityQuaternionExtensions
    {
        /// <summary>
        /// Spherical interpolation betweeh quaternions, with reference up vector.
        /// If reference up vector is given, instead of interpolating the quaternions,
        /// the interpolation will be done in Euler angle space.  All angles, including 
        /// roll, will be interpolated separately.
        /// </summary>
        /// <param name="qA">Quaternion A</param>
        /// <param name="qB">Quaternion B</param>
        /// <param name="t">Interpolation coefficien.  0=A, 1=B</param>
        /// <param name="up">Reference up vector</param>
        /// <returns>Spherically-interpolated quaternion, taking into account the up vector</returns>
        public static Quaternion SlerpWithReferenceUp(Quaternion qA, Quaternion qB, float t, Vector3 up)
        {
            // Project the rotations onto the up plane
            var fwdA = (qA * Vector3.forward).ProjectOntoPlane(up);
            var fwdB = (qB * Vector3.forward).ProjectOntoPlane(up);
            // If either forward lies along the up axis, its projection is zero and no reference
            // heading exists, so plain slerp is used instead.
            if (fwdA.AlmostZero() || fwdB.AlmostZero())
                return Quaternion.Slerp(qA, qB, t); // at least one is looking straight along the up axis
            // The reference frame is A's heading on the up plane, with up as its up. Euler angles
            // taken relative to it keep yaw, pitch and roll apart, so each can be lerped on its
            // own.
            var qref = Quaternion.LookRotation(fwdA, up);
            var eulerA = (Quaternion.Inverse(qref) * qA).eulerAngles;
            var eulerB = (Quaternion.Inverse(qref) * qB).eulerAngles;
            // LerpAngle takes the shorter way round, so going from 350 to 10 degrees passes
            // through 0, not 180.
            return qref * Quaternion.Euler(
                Mathf.LerpAngle(eulerA.x, eulerB.x, t),
                Mathf.LerpAngle(eulerA.y, eulerB.y, t),
                Mathf.LerpAngle(eulerA.z, eulerB.z, t));
        }
        
        /// <summary>
        /// 'Normalizes' a quaternion.
        /// </summary>
        /// <param name="q">The Quaternion to normalize</param>
        /// <returns>The normalized Quaternion</returns>
        public static Quaternion Normalized(this Quaternion q)
        {
            // Scales all four components to unit length. Vector4.normalized returns zero for a
            // near-zero vector, so a zero quaternion stays zero.
            var v = new Vector4(q.x, q.y, q.z, q.w).normalized;
            return new Quaternion(v.x, v.y, v.z, v.w);
        }
        
        /// <summary>
        /// <para>How far the rotation is along the lookAt vector, along and about the world-up vector</para>
        /// </summary>
        /// <param name="orient">The initial condition</param>
        /// <param name="lookAtDir">Unit vector in the direction to look</param>
        /// <param name="worldUp">The global "up" """vector"""</param>
        /// <returns>Vector2, where x = pitch angle (about the local right axis), and
        /// y = angle about the local UP axis (orient * up)</returns>
        public static Vector2 GetCameraRotationToTarget(
            this Quaternion orient, Vector3 lookAtDir, Vector3 worldUp)
        {
            // First check for zero lookAt
            if (lookAtDir.AlmostZero())
                return Vector2.zero;

            // Bring the look direction and the up vector into the local space of orient
            var toLocal = Quaternion.Inverse(orient);
            var up = toLocal * worldUp;
            lookAtDir = toLocal * lookAtDir;

            // Angle about the local up axis
            var yawRotation = 0f;
            // Yaw is measured only on the plane at right angles to local up. A look direction
            // straight along up has no horizontal part, so yaw stays 0.
            var lookDirH = lookAtDir.ProjectOntoPlane(up);
            if (!lookDirH.AlmostZero())
            {
                var reference = Vector3.forward.ProjectOntoPlane(up);
                if (reference.AlmostZero())
                {
                    if (Vector3.Dot(Vector3.forward, up) > 0)
                        reference = Vector3.down.ProjectOntoPlane(up);
                    else
                        reference = Vector3.up.ProjectOntoPlane(up);
                }
                yawRotation = UnityVectorExtensions.SignedAngle(reference, lookDirH, up);
            }

            // Angle about the yawed right axis
            var yawQ = Quaternion.AngleAxis(yawRotation, up);
            // Pitch is measured after the yaw, about the right axis turned by that yaw, so the
            // pair reads as yaw first and then pitch.
            var pitch = UnityVectorExtensions.SignedAngle(
                yawQ * Vector3.forward, lookAtDir, yawQ * Vector3.right);
            return new Vector2(pitch, yawRotation);
        }

        /// <summary>
        /// How far to rotate from the orientatoin and still look at the target
        /// </summary>
        /// <param name="orient">The initial condition</param>
        /// <param name="rot">The amount to rotate.  Assume UP is applied first, 
        /// followed by RIGHT.</param>
        /// <param name="worldUp">The global "up" """vector"""</param>
        /// <returns>The original rotation, with the amount added to it, prior to 
        /// aiming it at the target.</returns>
        public static Quaternion ApplyCameraRotation(
            this Quaternion orient, Vector2 rot, Vector3 worldUp)
        {
            // Pitch multiplies on the right, so it turns about the camera's own right axis. Yaw
            // multiplies on the left, so it turns about world up whatever the current pitch is.
            Quaternion q = Quaternion.AngleAxis(rot.x, Vector3.right);
            return Quaternion.AngleAxis(rot.y, worldUp) * orient * q;
        }
    }
}
