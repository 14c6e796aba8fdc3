/*
 * Marker component whose Hide turns its own GameObject off through the Deactivate extension.
 */
using UnityEngine;

using H.Games.BendyRoad.Extensions;

namespace H.Games.BendyRoad.Tutorial
{
    public class HighScoreMarker : MonoBehaviour
    {
        public void Hide() => gameObject.Deactivate();
    }
}
