/*
 * A singleton that owns one CustomWindowController, found among its children in Awake and hidden
 * there. Its three Initialize overloads forward to that controller: a bare notice, a localized
 * CustomWindow, or literal strings. Each overload logs instead of showing anything when no
 * controller was found.
 */
using TeltaNix.Utils;
using UnityEngine;

namespace TeltaNix.Window
{
    public class WindowManager : Utils.Singleton<WindowManager>
    {
        private CustomWindowController customWindowController;

        protected override void Awake()
        {
            base.Awake();
            // The true argument also finds an inactive child.
            customWindowController = GetComponentInChildren<CustomWindowController>(true);

            if (customWindowController != null)
            {
                customWindowController.gameObject.SetActive(false);
            }
        }

        public void Initialize(string text)
        {
            if (customWindowController != null)
            {
                // A notice with id -1 and no responder: button labels are empty, confirm and
                // cancel are hidden, the tap button is shown and the close button is hidden.
                customWindowController.Initialize(-1, null, text, string.Empty, string.Empty, false, false, true);
            }
            else
            {
                Debug.Log("[WindowManager.Initialize] customWindowController is null.");
            }
        }

        public void Initialize(int windowId, IWindowResponse responser, CustomWindow customWindow)
        {
            if (customWindowController != null)
            {
                customWindowController.Initialize(windowId, responser, customWindow);
            }
            else
            {
                Debug.Log("[WindowManager.Initialize] customWindowController is null.");
            }
        }

        /// <summary>
        /// These strings are shown as given and not localized.
        /// </summary>
        public void Initialize(int windowId, IWindowResponse responser, string text, string confirm, string cancel
            , bool confirmActive = true, bool cancelActive = true, bool tapActive = false, bool closeActive = false)
        {
            if(customWindowController != null)
            {
                customWindowController.Initialize(windowId, responser, text, confirm, cancel, confirmActive, cancelActive, tapActive, closeActive);
            }
            else
            {
                Debug.Log("[WindowManager.Initialize] customWindowController is null.");
            }
        }
    }
}
