using System;

namespace TeltaNix.GameSave
{
    /// <summary>
    /// A saved item. Its lock and active states are kept in the player's data under its id; with
    /// nothing saved, it has the lock state set in the scene and is not active.
    /// </summary>
    [Serializable]
    public class Item
    {
        public string id;
        public bool locked;

        private bool active;

        /// <summary>
        /// Static, so one handler hears every item's changes.
        /// </summary>
        public static event Action<Item> OnItemUpdated;

        /// <summary>
        /// Reads this item's states from the player's data.
        /// </summary>
        public virtual void LoadSave()
        {
            if (PlayerDataManager.IsInstanceExists)
            {
                ItemState state = PlayerDataManager.instance.GetItemState(id);
                if (state != null)
                {
                    locked = state.locked;
                    active = state.active;
                }
            }
        }

        public void SetLocked(bool locked)
        {
            this.locked = locked;
            Keep(false);
        }

        public bool IsLocked()
        {
            return locked;
        }

        public bool IsActive()
        {
            return active;
        }

        public void SetActive(bool active = true, bool save = true)
        {
            this.active = active;
            Keep(save);
        }

        /// <summary>
        /// Keeps the states in the player's data, writing the file when save is true.
        /// </summary>
        private void Keep(bool save)
        {
            if (PlayerDataManager.IsInstanceExists)
            {
                PlayerDataManager.instance.SetItemState(id, locked, active);
                if (save)
                {
                    PlayerDataManager.instance.SaveData();
                }
            }

            if (OnItemUpdated != null)
            {
                OnItemUpdated(this);
            }
        }
    }
}
