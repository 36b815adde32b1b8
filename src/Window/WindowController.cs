/*
 * Base for response windows. Initialize stores a window id and responder, then opens the page.
 * Confirm and Cancel play a sound effect if an AudioPlayer exists, then go through Response.
 * Response deactivates the window and reports YES or NO with the stored id.
 */
using TeltaNix.Utils;
using UnityEngine;

namespace TeltaNix.Window
{
    public class WindowController : UI.AnimatePage
    {
        private int windowId;

        private IWindowResponse responser;

        /// <summary>
        /// Both default to 0 and null, in which case answering only closes the window.
        /// </summary>
        public virtual void Initialize(int windowId = 0, IWindowResponse responser = null)
        {
            this.windowId = windowId;

            this.responser = responser;

            Open();
        }

        public void Confirm()
        {
            if(Audio.AudioPlayer.instance != null)
            {
                Audio.AudioPlayer.instance.PlaySFX(1f);
            }

            Response(ResponseCode.YES);
        }

        public void Cancel()
        {
            if (Audio.AudioPlayer.instance != null)
            {
                Audio.AudioPlayer.instance.PlaySFX(0.7f);
            }

            Response(ResponseCode.NO);
        }

        protected virtual void Response(ResponseCode responseCode)
        {
            // The window is hidden before the responder is told.
            gameObject.SetActive(false);

            if (responser != null)
            {
                responser.OnWindowResponse(windowId, responseCode);
            }
        }
    }
}
