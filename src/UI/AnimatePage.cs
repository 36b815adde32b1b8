/*
 * Base for UI pages that open and close through Animator triggers and toggle the ad banner. Open
 * activates the page and either sets the Open trigger or reports the end at once. Close plays an
 * optional sound and either sets the Close trigger or ends at once, deactivating the page. The
 * static OpenEnded and CloseEnded events are shared by all pages and pass the page's GameObject.
 */
using System;
using UnityEngine;
using TeltaNix.Audio;
using TeltaNix.Bridge;
using TeltaNix.Utils;

namespace TeltaNix.UI
{
    /// <summary>
    /// Animation packed page
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AnimatePage : MonoBehaviour
    {
        public bool displayBanner = true;
        public bool openWithAnimation = true;
        public bool closeWithAnimation;

        protected Animator animator;
        protected const string OPEN_TRIGGER = "Open";
        protected const string CLOSE_TRIGGER = "Close";

        public static event Action<GameObject> OpenEnded, CloseEnded;

        /// <summary>
        /// Page open ended event. 
        /// </summary>
        public virtual void OnOpenEnded()
        {
            if (OpenEnded != null)
            {
                OpenEnded(gameObject);
            }
        }

        /// <summary>
        /// Page close ended event. 
        /// </summary>
        public virtual void OnCloseEnded()
        {
            // Deactivated before CloseEnded fires, so listeners see the page already hidden.
            gameObject.SetActive(false);

            if (CloseEnded != null)
            {
                CloseEnded(gameObject);
            }
        }

        protected virtual void Awake()
        {
            animator = GetComponent<Animator>();

            if (animator == null)
            {
                Debug.LogErrorFormat("Animator not found. [ {0} ]", gameObject);
            }
        }

        /// <summary>
        /// Enabling a page shows or hides the banner by its displayBanner flag; disabling always
        /// hides it.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (AdsManager.instance != null)
            {
                if (displayBanner)
                {
                    AdsManager.instance.ShowBannerAd();
                }
                else
                {
                    AdsManager.instance.HideBannerAd();
                }
            }
        }

        protected virtual void OnDisable()
        {
            if (AdsManager.instance != null)
            {
                AdsManager.instance.HideBannerAd();
            }
        }

        public virtual void Open()
        {
            gameObject.SetActive(true);

            if (openWithAnimation)
            {
                animator.SetTrigger(OPEN_TRIGGER);
            }
            else
            {
                OnOpenEnded();
            }
        }

        public virtual void Close(bool playSound = false)
        {
            if (playSound && AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(0.7f);
            }

            if (closeWithAnimation)
            {
                // With animation, only the trigger is set; the page stays active until something
                // calls OnCloseEnded.
                animator.SetTrigger(CLOSE_TRIGGER);
            }
            else
            {
                OnCloseEnded();
            }
        }
        
        /// <summary>
        /// Parameterless public entry to OnOpenEnded, callable from outside when the open animation
        /// finishes.
        /// </summary>
        public void OpenAnimateEnded()
        {
            OnOpenEnded();
        }
    }
}
