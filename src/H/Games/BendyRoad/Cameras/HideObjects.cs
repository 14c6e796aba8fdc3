/*
 * Each frame casts a ray from the main camera toward the player, limited to the Model layer. The
 * first mesh it hits gets the transparent material and moves to the Default layer.
 */
using UnityEngine;
using H.Games.BendyRoad.Utilities;
using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Enums;

namespace H.Games.BendyRoad.Cameras
{
    public class HideObjects : MonoBehaviour
    {
        private float cameraDistance;
        private Ray ray;

        [SerializeField]
        private Material transparentMaterial;

        private void Awake()
        {
            // The length is measured once here, so the ray keeps this length even if the
            // camera-to-player distance changes later.
            cameraDistance = Vector3.Distance(Camera.main.transform.position, GameMaster.Player.transform.position);
            ray = new Ray(Camera.main.transform.position, (GameMaster.Player.transform.position - Camera.main.transform.position).normalized);
        }

        private void Update()
        {
            ray = new Ray(Camera.main.transform.position, (GameMaster.Player.transform.position - Camera.main.transform.position).normalized);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, cameraDistance, LayerConverter.GetLayerMask(LayerType.Model)))
            {
                MeshRenderer meshRenderer = hit.transform.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    meshRenderer.sharedMaterial = transparentMaterial;
                    // Moving the object off the Model layer stops later rays from hitting it, so
                    // they can reach the next object behind it. Only one object changes per frame.
                    hit.transform.gameObject.layer = LayerConverter.GetLayerId(LayerType.Default);
                }
            }
        }
    }
}
