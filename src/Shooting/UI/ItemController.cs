/*
 * Shows one ShootingItem as a selectable UI tile. Setup stores the item and fills in the name,
 * preview and lock overlay. The tile refreshes again whenever Item.OnItemUpdated reports that same
 * item. Clicking raises the static OnItemSelected only for unlocked items that are not already
 * active, and WeaponLibrary uses that event to change the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Shooting.GameSave;

namespace TeltaNix.Shooting.UI
{
    public class ItemController : MonoBehaviour
    {
        public static event System.Action<ShootingItem> OnItemSelected;

        public Text itemNameText;
        public Image previewImage;
        public GameObject lockObject;
        public Text lockText;

        private Button button;

        private ShootingItem item;

        private void Awake()
        {
            button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            Item.OnItemUpdated += OnItemUpdated;
        }

        private void OnDisable()
        {
            Item.OnItemUpdated -= OnItemUpdated;
        }

        private void OnItemUpdated(Item item)
        {
            if (item.Equals(this.item))
            {
                ResetDefaults();
            }
        }

        private void ResetDefaults()
        {
            if (LocalizationManager.IsInstanceExists)
            {
                // The item id doubles as the localization key; without a LocalizationManager, the
                // plain itemName is shown.
                itemNameText.text = LocalizationManager.instance.GetLocalizedValue(item.id);
            }
            else
            {
                itemNameText.text = item.itemName;
            }

            previewImage.sprite = item.preview;
            if (item.IsLocked())
            {
                lockObject.SetActive(true);
                // The lock overlay and its unlock hint show only while the item is locked.
                lockText.text = item.GetUnlockInfo();
            }
            else
            {
                lockObject.SetActive(false);
            }

            if (button != null)
            {
                // The active item's button is disabled, so it cannot be selected again.
                button.interactable = !item.IsActive();
            }
        }

        public void Setup(ShootingItem item)
        {
            this.item = item;
            ResetDefaults();
        }

        public void OnClicked()
        {
            // A null, already active or locked item raises no selection.
            if (item == null || item.IsActive())
            {
                return;
            }

            if (item.IsLocked())
            {
                return;
            }

            OnItemSelected?.Invoke(item);
        }
    }
}
