/*
 * Shows short-lived feedback on a UI canvas: a pooled tap effect at each tap position the input
 * controller reports, floating text labels that go back to the pool after one real-time second,
 * and a high-score marker with its sound. Tap handling is subscribed in OnEnable and removed in
 * OnDisable, so tap markers appear only while this component is enabled. Text popups are spawned
 * from the shared ObjectPool, reparented under this transform, and sized through their scale
 * rather than their font.
 */
using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Effects;
using H.Games.BendyRoad.Sound;
using H.Games.BendyRoad.Tutorial;
using H.Games.BendyRoad.Utilities;
using H.Games.BendyRoad.Extensions;
using H.Games.BendyRoad.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.BendyRoad.Player
{
    public class PopupsController : MonoBehaviour
    {
        [SerializeField] private TapEffect tapEffect;
        [SerializeField] private HighScoreMarker highScore;
        [SerializeField] private Text textLabel;
        [SerializeField] private int defaultFontSize;
        [SerializeField] private Color defaultColor;

        private void OnEnable()
        {
            // The high-score marker is hidden each time the component is enabled, and only
            // ShowHighScore turns it back on.
            highScore.gameObject.Deactivate();
            InputController.Instance.OnTap += ShowTapMarker;
        }

        private void OnDisable()
        {
            InputController.Instance.OnTap -= ShowTapMarker; 
        }

        public void ShowTapMarker(Vector3 position)
        {
            var tapMarker = ObjectPool.Instance.Spawn<TapEffect>(tapEffect.gameObject);
            tapMarker.transform.position = position;
        }

        public void ShowText(string text, int fontSize, Vector3 position, Color color)
        {
            var textPopup = ObjectPool.Instance.Spawn<Text>(textLabel.gameObject);
            textPopup.transform.SetParent(transform);
            textPopup.rectTransform.anchoredPosition = position;
            // Size is applied as scale: a fontSize of 200 maps to scale 1, so 100 gives 0.5.
            textPopup.transform.localScale = Vector3.one * fontSize / 200;
            textPopup.text = text;
            textPopup.color = color;
            textPopup.gameObject.Activate();
            StartCoroutine(Hide(textPopup.gameObject));
        }

        private System.Collections.IEnumerator Hide(GameObject textObject)
        {
            // The wait uses real time, so popups still disappear when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1f);

            ObjectPool.Instance.Despawn(textObject);
        }

        /// <summary>
        /// These overloads fill in the serialized default size and color, and use Vector3.zero,
        /// which is the anchor point, when no position is given.
        /// </summary>
        public void ShowText(string text) => ShowText(text, defaultFontSize, Vector3.zero, defaultColor);
        public void ShowText(string text, Vector3 position) => ShowText(text, defaultFontSize, position, defaultColor);
        public void ShowText(string text, int fontSize) => ShowText(text, fontSize, Vector3.zero, defaultColor);
        public void ShowText(string text, Vector3 position, Color color) => ShowText(text, defaultFontSize, position, color);

        public void ShowHighScore()
        {
            highScore.gameObject.Activate();

            SoundController.Instance.PlaySound(SoundType.HighScore);
        }
    }
}
