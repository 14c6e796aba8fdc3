/*
 * Computes an orthographic camera's visible area as Bounds centred on the camera; e.g. size 5 and
 * aspect 1.6 give 16 by 10 with zero depth.
 */
using UnityEngine;

namespace H.Games.BendyRoad.Extensions
{
	public static class CameraExtension
	{
		#region Public Methods

		public static Bounds OrthographicBounds(this Camera camera)
		{
			var screenAspect = camera.aspect;

			var cameraHeight = camera.orthographicSize * 2;

			return new Bounds(camera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
		}
		#endregion
	}
}
