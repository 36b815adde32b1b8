/*
 * Shows one stage button in a list and sets its flags from a category's progress. Initialize
 * compares the stage index with the length of the progress string to pick Done, Doing or Lock. The
 * protected overload then sets the number label, switches the four flag objects and disables
 * locked buttons. A click raises the static OnListButtonClicked event with the stored index.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Audio;
using TeltaNix.Manager;
using TeltaNix.Utils;

namespace TeltaNix.UI
{
    public class ListButton : MonoBehaviour
    {
        public GameObject doneFlag;         // Indicate the player has done this level
        public GameObject doingFlag;        // Indicate the player future level
        public GameObject lockFlag;         // Indicate the player has no way to play due to withou get-in condition
        public GameObject purchaseFlag;     // Indicate the condition can be bypass

        public Text text;
        public static event System.Action<int> OnListButtonClicked;
        protected Button button;
        protected int index;
        
        protected virtual void Awake()
        {
            button = GetComponentInChildren<Button>();
            // Overwrites any Text set in the inspector with the first one found on this object or
            // its children.
            text = GetComponentInChildren<Text>();
        }
        
        /// <summary>
        /// Initialize for the progress of a category
        /// </summary>
        public virtual void Initialize(Category category, int index)
        {
            // A null category returns before index is stored, leaving the button as it was.
            if (category == null)
            {
                return;
            }

            this.index = index;
            var type = ButtonType.Lock;
            // With progress "31", indices 0 and 1 are Done, 2 is Doing and 3 onward is Lock;
            // progress must already be loaded.
            if (index < category.progress.Length)
            {
                type = ButtonType.Done;
            }
            else if (index == category.progress.Length)
            {
                type = ButtonType.Doing;
            }

            // Check if player is able to start game
            var purchase = false;

            Initialize(category, index, type, purchase);
        }
        
        /// <summary>
        /// Initialize 
        /// </summary>
        protected virtual void Initialize(Category category, int index, ButtonType type, bool purchase = false)
        {
            if (text != null)
            {
                // Labels are 1-based.
                text.text = (index + 1).ToString();
            }

            switch (type)
            {
                case ButtonType.Done:
                    doneFlag.SetActive(true);
                    doingFlag.SetActive(false);
                    lockFlag.SetActive(false);
                    purchaseFlag.SetActive(false);
                    break;
                case ButtonType.Doing:
                    doneFlag.SetActive(false);
                    doingFlag.SetActive(true);
                    lockFlag.SetActive(false);
                    purchaseFlag.SetActive(purchase);
                    break;
                case ButtonType.Lock:
                    doneFlag.SetActive(false);
                    doingFlag.SetActive(false);
                    if (purchase)
                    {
                        purchaseFlag.SetActive(true);
                        lockFlag.SetActive(false);
                    }
                    else
                    {
                        purchaseFlag.SetActive(false);
                        lockFlag.SetActive(true);
                    }
                    // Only Lock touches interactable; Done and Doing leave it as it was, so a
                    // reused locked button stays disabled.
                    if (button != null)
                    {
                        button.interactable = false;
                    }
                    break;
            }
        }
        
        public virtual void OnClicked()
        {
            // Play SFX
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }
            
            if (OnListButtonClicked != null)
            {
                // Static, so one listener hears every button and tells them apart by index.
                OnListButtonClicked(index);
            }
        }
    }
}
