/*
 * Drives the on-screen tutorial prompt. It shows a start prompt when the scene wakes and again
 * whenever gameplay continues, and each tap fades the prompt out. The first tap after a start
 * prompt clears IsTutorial, and once that fade finishes it shows a jump prompt; later taps only
 * hide the prompt. Subscriptions made in Awake are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Tutorial;
using H.Games.BendyRoad.Utilities;
using H.Games.BendyRoad.Extensions;

using HFramework.API;

namespace H.Games.BendyRoad.Player
{
    public class TutorialController : BendyRoadSingleton<TutorialController>
    {
        [SerializeField] private Text tutorialText;
        [SerializeField] private TutorialBehaviour tutorialMarker;
        private bool firstTimeTutorialPassed = false;

        public bool IsTutorial { get; private set; }

        private void Awake()
        {
            InputController.Instance.OnTap += Hide;
            HApi.Gameplay.OnGameContinue += ShowTapTutorial;
            tutorialMarker.gameObject.Deactivate();
            ShowTapTutorial();
        }

        public void ShowTapTutorial()
        {
            IsTutorial = true;
            tutorialMarker.gameObject.Activate();
            tutorialText.text = "TAP ANYWHERE TO START";
        }

        public void ShowJumpTutorial()
        {

            tutorialMarker.gameObject.Activate();

            tutorialText.text = "TAP ANYWHERE TO JUMP";
        }

        private void OnDestroy()
        {
            // During teardown the input singleton may already be gone, and its lookup then returns
            // null.
            if (InputController.Instance != null)
            {
                InputController.Instance.OnTap -= Hide;
            }
            HApi.Gameplay.OnGameContinue -= ShowTapTutorial;
        }

        public void Hide(Vector3 tapPosition)
        {
            // Taps do nothing while no prompt is shown.
            if (!tutorialMarker.gameObject.activeSelf) return;
            if (IsTutorial)
            {
                tutorialMarker.Hide(ShowJumpTutorial);
                IsTutorial = false;
            }
            else
            {
                tutorialMarker.Hide();
            }
        }
    }
}
