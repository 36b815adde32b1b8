/*
 * A dialog window with a message and up to four buttons. CustomWindow holds localization keys and
 * button visibility. The first Initialize resolves the keys through LocalizationManager and passes
 * the text to the string overload. That overload fills the texts, shows or hides the confirm,
 * cancel, tap and close buttons, then calls the base Initialize, which stores the id and responder
 * and opens the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Window
{
    /// <summary>
    /// Serializable so Unity can store and edit it as a field in the inspector.
    /// </summary>
    [System.Serializable]
    public class CustomWindow
    {
        public string textKey;

        public string confirmKey;

        public string cancelKey;
        /// <summary>
        /// By default confirm and cancel are shown and tap and close are hidden.
        /// </summary>
        public bool confirmActive = true;
        public bool cancelActive = true;
        public bool tapActive;
        public bool closeActive;
    }

    public class CustomWindowController : WindowController
    {
        public Text messageText;
        public Text confirmButtonText;
        public Text cancelButtonText;
        public GameObject confirmButton;
        public GameObject cancelButton;
        public GameObject tapButton;
        public GameObject closeButton;

        public void Initialize(int windowId, IWindowResponse responser, CustomWindow customWindow)
        {
            // Without a LocalizationManager the window is not opened at all.
            if(Utils.Singleton<Localization.LocalizationManager>.instance == null)
            {
                return;
            }

            Initialize(windowId, responser, Utils.Singleton<Localization.LocalizationManager>.instance.GetLocalizedValue(customWindow.textKey), Utils.Singleton<Localization.LocalizationManager>.instance.GetLocalizedValue(customWindow.confirmKey),
                   Utils.Singleton<Localization.LocalizationManager>.instance.GetLocalizedValue(customWindow.cancelKey), customWindow.confirmActive, customWindow.cancelActive, customWindow.tapActive,
                   customWindow.closeActive);
        }

        public void Initialize(int windowId, IWindowResponse responser, string text, string confirm, string cancel, bool confirmActive = true, bool cancelActive = true, bool tapActive = false, bool closeActive = false)
        {
            messageText.text = text;
            confirmButtonText.text = confirm;
            cancelButtonText.text = cancel;

            confirmButton.SetActive(confirmActive);
            cancelButton.SetActive(cancelActive);
            tapButton.SetActive(tapActive);
            closeButton.SetActive(closeActive);

            // Runs last so the texts and buttons are set before the window opens.
            base.Initialize(windowId, responser);
        }
    }
}
