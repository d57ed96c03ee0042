/*
 * Keeps the state of a loading-screen overlay: whether it is shown, the latest load progress, and
 * a timed fade toward a target alpha. FadeLoadingScreen arms a fade by resetting the timer, and
 * DoFade advances that timer by Time.deltaTime on each call, so it is meant to be called once a
 * frame. When the time is used up, DoFade ends the fade and hides the overlay if the target was
 * zero. Subclasses supply ConnectEvents and DisconnectEvents.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;

namespace LORVOLIA.GameIndependent.Shared.LevelLoading
{
    public abstract class LevelLoaderDisplay : MonoBehaviour
    {
        private float mfTargetAlpha = 0;
        private bool mbIsFading = false;
        private float mfFadeTime = 0;
        private float mfCurrentFadeTime = 0.0f;

        private bool mbShowOverlay = false;

        private float mfLoadProgress = 0;
        public bool IsFading
        {
            get { return mbIsFading; }
        }

        public bool ShowOverlay
        {
            get { return mbShowOverlay; }
            set { mbShowOverlay = value; }
        }

        public float LoadProgress
        {
            get { return mfLoadProgress; }
            set
            {
                mfLoadProgress = value;
                DebugLog.DebugLog.Verbose("Loading progress: " + mfLoadProgress);
            }
        }

        void handleLoadScreenDisplay(object sender, ActionEventArgs args)
        {
        }

        private void HookupLoadingDisplay()
        {
        }
        
        /// <summary>
        /// Restarts any running fade; a zero or negative fade time ends it on the next DoFade call.
        /// </summary>
        public void FadeLoadingScreen(float fAlphaLevel, float fFadeTime)
        {
            mfFadeTime = fFadeTime;
            mfTargetAlpha = fAlphaLevel;
            mbIsFading = true;
            mfCurrentFadeTime = 0.0f;
        }

        public void DoFade()
        {
            if (mfCurrentFadeTime < mfFadeTime)
            {
                mfCurrentFadeTime += Time.deltaTime;

                float fAlpha;

                if (mfTargetAlpha > 0)
                {
                    // Fade in!
                    fAlpha = Mathf.InverseLerp(0, mfFadeTime, mfCurrentFadeTime);
                }
                else
                {
                    // Fade out!
                    fAlpha = Mathf.InverseLerp(mfFadeTime, 0, mfCurrentFadeTime);
                }
            }
            else
            {
                if (mbIsFading)
                {
                    mbIsFading = false;
                    // Only a fade to exactly zero hides the overlay; a fade to any other level
                    // leaves ShowOverlay unchanged.
                    if (mfTargetAlpha == 0)
                    {
                        mbShowOverlay = false;
                    }
                }
            }
        }

        protected abstract void DisconnectEvents();

        protected abstract void ConnectEvents();
    }
}
