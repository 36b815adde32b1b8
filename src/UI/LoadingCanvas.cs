/*
 * A singleton loading screen that persists across scene loads. ShowLoadingCanvas resets the timer
 * and enables the canvas. Update then advances a fill bar in thirds until loadingDuration passes
 * and starts the close. Closing is a chain of two iTween value tweens: the mask fades to opaque
 * black, the canvas group is hidden, then the mask fades back. Only after that is LoadingCompleted
 * raised and the canvas disabled. The closing flag keeps Update from starting the chain again
 * while the fades run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.UI
{
    public class LoadingCanvas : Utils.Singleton<LoadingCanvas>
    {
        [SerializeField] public Image mask;
        [SerializeField] public Text tipsText;
        [SerializeField] public Text progressText;
        [SerializeField] public Image fillImage;

        private Canvas canvas;
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Static, so subscribers persist across scenes and instances; it is raised once per
        /// completed show-and-close cycle.
        /// </summary>
        public static event Action LoadingCompleted;

        public float loadingDuration = 3;
        public float fadingDuration = 2;

        private float timer;
        bool startLoading;
        bool closing;

        protected override void Awake()
        {
            base.Awake();
            canvasGroup = GetComponentInChildren<CanvasGroup>();
            canvas = GetComponent<Canvas>();
            // Keeps the canvas alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            if(canvas != null)
            {
                // Hidden until ShowLoadingCanvas is called.
                canvas.enabled = false;
            }
        }

        void Update()
        {
            // Nothing advances before the first show, or once closing has begun.
            if (!startLoading || closing) return;

            if (timer > loadingDuration)
            {
                CloseLoadingCanvas();
            }
            else
            {
                if (progressText != null)
                {
                    float ratio = timer / loadingDuration;
                    float fill;
                    // Shows steps, not smooth progress. For example, duration 3 and timer 1.2
                    // gives ratio 0.4, so the fill is 0.33.
                    if(ratio >= 0.99f)
                    {
                        fill = 0.99f;
                    }
                    else if(ratio >= 0.66f)
                    {
                        fill = 0.66f;
                    }
                    else if(ratio >= 0.33)
                    {
                        fill = 0.33f;
                    }
                    else
                    {
                        fill = 0;
                    }

                    fillImage.fillAmount = fill;
                    progressText.text = string.Format("{0}%", fill * 100);
                }
            }

            // The timer grows after the check, so the close starts on the first frame after it
            // exceeds loadingDuration.
            timer += Time.deltaTime;
        }

        public void ShowLoadingCanvas(string tips = "")
        {
            if(tipsText != null)
            {
                tipsText.text = tips;
            }

            startLoading = true;
            closing = false;
            timer = 0;
            // Starts with a fully transparent mask and an empty bar.
            mask.color = new Color(0, 0, 0, 0);
            fillImage.fillAmount = 0;
            
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
            }

            if (canvas != null)
            {
                canvas.enabled = true;
            }
        }

        private void CloseLoadingCanvas()
        {
            // Tweens 0 to 1 over fadingDuration. iTween reaches the private OnUpdateMask and
            // OnFadeLoadingCanvasComplete by these names, with each value setting the mask's
            // alpha.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", 1,
                "time", fadingDuration,
                "oncomplete", "OnFadeLoadingCanvasComplete",
                "onupdate", "OnUpdateMask"));
            // Stops Update from calling this again while the fades run.
            closing = true;
        }

        private void OnUpdateMask(object value)
        {
            if (mask != null)
            {
                // The tweened value arrives boxed, hence the cast.
                mask.color = new Color(0, 0, 0, (float)value);
            }
        }

        private void OnFadeLoadingCanvasComplete()
        {
            // Hides the group once the mask is opaque, then fades the mask back from 1 to 0.
            canvasGroup.alpha = 0;
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1,
                "to", 0,
                "time", fadingDuration,
                "oncomplete", "OnCloseLoadingCanvasComplate",
                "onupdate", "OnUpdateMask"));
        }

        private void OnCloseLoadingCanvasComplate()
        {
            // Skipped when no one has subscribed.
            if (LoadingCompleted != null)
            {
                LoadingCompleted();
            }

            if (canvas != null)
            {
                canvas.enabled = false;
            }
        }
    }
}
