/*
 * Fades a CanvasGroup in or out with an iTween value tween, then runs an optional callback. Only
 * one fade runs at a time: calls made while isFading is set are ignored, their callback included.
 */
using UnityEngine;
using System;

namespace TeltaNix.UI
{
    public class CanvasFader : MonoBehaviour
    {
        System.Action callback;
        protected CanvasGroup canvasGroup;
        bool isFading;
        bool deactive;

        protected virtual void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            // Needs a CanvasGroup on the same object; the group starts fully transparent.
            canvasGroup.alpha = 0f;
        }

        public virtual void FadeIn(float duration = 0.5f, System.Action callback = null)
        {
            if (isFading)
            {
                return;
            }

            isFading = true;
            this.callback = callback;
            // Activated before the tween so the object can run it and receive its update messages.
            gameObject.SetActive(true);
            // iTween calls OnUpdate and the completion method by name, so renaming them stops the
            // fade from applying or finishing.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", duration, "oncomplete", "OnFadeInComplete", "onupdate", "OnUpdate"));
        }

        public virtual void FadeOut(float duration = 0.5f, System.Action callback = null, bool deactive = true)
        {
            if (isFading)
            {
                return;
            }

            isFading = true;
            this.callback = callback;
            this.deactive = deactive;
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", duration, "oncomplete", "OnFadeOutComplete", "onupdate", "OnUpdate"));
        }
        
        protected virtual void OnUpdate(object value)
        {
            if (canvasGroup != null)
            {
                canvasGroup.alpha = (float)value;
            }
        }
        
        protected virtual void OnFadeInComplete()
        {
            OnComplete();
        }

        protected virtual void OnFadeOutComplete()
        {
            // With deactive left true, the object is hidden once it is fully transparent.
            if (deactive)
            {
                gameObject.SetActive(false);
            }
            OnComplete();
        }

        protected virtual void OnComplete()
        {
            // Cleared before the callback runs, so a fade started from the callback goes ahead.
            System.Action done = callback;
            callback = null;
            isFading = false;
            if (done != null)
            {
                done();
            }
        }
    }
}
