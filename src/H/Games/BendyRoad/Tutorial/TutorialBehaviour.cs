/*
 * Fades a list of UI graphics in whenever the object is enabled and out on Hide, and plays the
 * object's Animation on unscaled time while it is shown. Awake records each graphic's original
 * color, so each enable restores that color before fading in from transparent. The fade-in ends by
 * starting the animation coroutine. The fade-out ends by disabling the object and then running the
 * callback passed to Hide. The tweens and the animation stepping both ignore Time.timeScale, so
 * the tutorial runs while the game is paused.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.BendyRoad.Tutorial
{
    [RequireComponent(typeof(Animation))]
    public class TutorialBehaviour : MonoBehaviour
    {
        [SerializeField] private float fadeTime = .5f;
        [SerializeField] private List<MaskableGraphic> tutorialComponents;

        private bool isActive = false;
        private Animation anim;
        private Sequence fadeSequence;
        private List<Color> tutorialComponentsAlpha = new List<Color>();

        private Action OnHide;

        private void Awake()
        {
            anim = GetComponent<Animation>();
            // Without an Animation component the object is switched off.
            if (anim == null)
                gameObject.SetActive(false);

            for (int i = 0; i < tutorialComponents.Count; i++)
            {
                // Index i here pairs with index i in tutorialComponents, and ResetGraphicAlpha
                // relies on that pairing.
                tutorialComponentsAlpha.Add(tutorialComponents[i].color);
            }
        }

        private void OnEnable()
        {
            ResetGraphicAlpha();
            Show();
        }

        private void ResetGraphicAlpha()
        {
            for (int i = 0; i < tutorialComponents.Count; i++)
            {
                var component = tutorialComponents[i];

                component.color = tutorialComponentsAlpha[i];
            }
        }

        private void Show()
        {
            isActive = true;
            FadeIn();
        }

        public void Hide(Action onHide = null)
        {
            isActive = false;
            // The callback is stored and runs only when the fade-out completes, after the object
            // is disabled.
            OnHide = onHide;
            FadeOut();
        }

        private void FadeIn() => Fade(true, Play);

        private void FadeOut() => Fade(false, Deactivate);

        private void Fade(bool fadeIn, TweenCallback onComplete = null)
        {
            // Kill(true) completes the previous sequence before replacing it, so its OnComplete
            // still fires; for example, hiding during a fade-in still calls Play, whose loop exits
            // at once because isActive is already false.
            fadeSequence.Kill(true);
            fadeSequence = DOTween.Sequence();
            fadeSequence.SetUpdate(true);
            for (int i = 0; i < tutorialComponents.Count; i++)
            {
                var component = tutorialComponents[i];
                if (fadeIn)
                    fadeSequence.Join(component.DOFade(0, fadeTime).From());
                else
                    fadeSequence.Join(component.DOFade(0, fadeTime));
            }
            fadeSequence.OnComplete(onComplete);
            fadeSequence.Play();
        }

        private void Deactivate()
        {
            gameObject.SetActive(false);
            OnHide?.Invoke();
        }

        private void Play() => StartCoroutine(PlayAnimationUnscaled());

        private System.Collections.IEnumerator PlayAnimationUnscaled()
        {            
            anim.Play();

            float currentTime = 0;
            float clipLength = anim.clip.length;

            var animationState = anim[anim.clip.name];
            while (anim.isPlaying && isActive)
            {
                // The clock advances by unscaled delta, clamped to the clip length, and is written
                // into normalizedTime; for example, a 2 s clip after 0.5 s gives a step of 0.25.
                currentTime = Mathf.Min(clipLength, currentTime + Time.unscaledDeltaTime);

                float step = currentTime / clipLength;
                animationState.normalizedTime = step;
                // A looping clip resets the manual clock at its end. Otherwise the clock stays
                // clamped at the end until the Animation stops or Hide clears isActive.
                if (currentTime >= clipLength && animationState.wrapMode == WrapMode.Loop)
                {
                    currentTime = 0f;
                }
                yield return new WaitForEndOfFrame();
            }

            anim.Stop();
        }
    }
}
