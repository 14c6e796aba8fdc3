// Stand-in for the parts of Cinemachine that the project's Cinemachine files lean on, written from
// their callers: the shot asset, the mixer, the brain, the virtual camera base and vector helpers.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine
{
    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public string Name => name;
    }

    public class CinemachineBrain : MonoBehaviour { }

    public sealed class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }

    public sealed class CinemachineMixer : PlayableBehaviour { }
}

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        public const float Epsilon = 0.0001f;

        public static bool AlmostZero(this Vector3 v) => v.sqrMagnitude < Epsilon * Epsilon;

        /// <summary>Removes the part of the vector along the plane's normal.</summary>
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal) =>
            vector - planeNormal * (Vector3.Dot(vector, planeNormal) / planeNormal.sqrMagnitude);

        /// <summary>The angle from one vector to the other, negative when it turns against refNormal.</summary>
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 refNormal)
        {
            float angle = Vector3.Angle(from, to);
            return Vector3.Dot(Vector3.Cross(from, to), refNormal) < 0 ? -angle : angle;
        }
    }
}
