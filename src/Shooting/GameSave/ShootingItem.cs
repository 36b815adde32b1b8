/*
 * Holds the data for an unlockable shop item: its name, preview, unlock type, thresholds and store
 * key. LoadSave adds one rule on top of the base save: items of the stage type are unlocked once
 * saved progress is long enough. GetUnlockInfo builds localized text for how to unlock the item,
 * or the store price for in-app purchase items.
 */
using UnityEngine;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Utils;

namespace TeltaNix.Shooting.GameSave
{
    public class ShootingItem : Item
    {
        public string itemName;
        public Sprite preview;
        public ItemType itemType;

        public int unlockLogin;
        public int unlockStage;
        public int unlockCoin;
        public string iapKey;

        public override void LoadSave()
        {
            base.LoadSave();

            if (itemType == ItemType.UnlockAfterStage && PlayerDataManager.IsInstanceExists)
            {
                string progress = PlayerDataManager.instance.GetProgress();
                // Progress is compared by string length; for example, a progress string of 5
                // characters unlocks an item whose unlockStage is 3. This only ever unlocks and
                // never locks again.
                if (progress.Length >= unlockStage)
                {
                    SetLocked(false);
                }
            }
        }

        public string GetUnlockInfo()
        {
            string info = string.Empty;
            if (LocalizationManager.IsInstanceExists)
            {
                // Each case fills its localized template with the threshold for that unlock type
                // using string.Format.
                switch (itemType)
                {
                    case ItemType.UnlockByCode:
                        info = LocalizationManager.instance.GetLocalizedValue("ITEM_UNLOCK_BY_CODE");
                        break;
                    case ItemType.UnlockAfterLogin:
                        info = string.Format(LocalizationManager.instance.GetLocalizedValue("ITEM_UNLOCK_AFTER_LOGIN"), unlockLogin);
                        break;
                    case ItemType.UnlockAfterStage:
                        info = string.Format(LocalizationManager.instance.GetLocalizedValue("ITEM_UNLOCK_AFTER_STAGE"), unlockStage);
                        break;
                    case ItemType.UnlockByCoin:
                        info = string.Format(LocalizationManager.instance.GetLocalizedValue("ITEM_UNLOCK_BY_COIN"), unlockCoin);
                        break;
                    // In-app purchase items show the store product's price instead, and nothing if
                    // no store instance exists.
                    case ItemType.UnlockByIAP:
                        if (StoreManager.IsInstanceExists)
                        {
                            Product product = StoreManager.instance.GetProduct(iapKey);
                            info = product.price;
                        }
                        break;
                    case ItemType.Unknown:
                    default:
                        break;
                }
            }
            else
            {
                Debug.LogError("[Item.GetLockInfo] TeltaNix.Localization.LocalizationManager is null.");
            }

            // Returns an empty string for unknown types, a missing store or a missing localization
            // manager.
            return info;
        }
    }
}
