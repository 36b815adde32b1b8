using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.GameSave
{
    /// <summary>
    /// Keeps the player's data and saves it as JSON in the persistent data folder. It is loaded
    /// in Awake; a missing file is a new player.
    /// </summary>
    public class PlayerDataManager : Singleton<PlayerDataManager>
    {
        private const string fileName = "player.json";

        private PlayerData data;

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);

            string path = Path.Combine(Application.persistentDataPath, fileName);
            if (File.Exists(path))
            {
                data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
            }
            else
            {
                data = new PlayerData();
            }
        }

        /// <summary>
        /// One star digit per finished stage, "" for a new player.
        /// </summary>
        public string GetProgress()
        {
            return data.progress;
        }

        public void SaveProgress(string progress)
        {
            data.progress = progress;
            SaveData();
        }

        public bool GetNoAds()
        {
            return data.noAds;
        }

        public void SetNoAds(bool noAds)
        {
            data.noAds = noAds;
            SaveData();
        }

        /// <summary>
        /// The saved states of the item with this id, or null when nothing is saved.
        /// </summary>
        public ItemState GetItemState(string id)
        {
            foreach (ItemState state in data.items)
            {
                if (state.id == id)
                {
                    return state;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps an item's states; the file is written by SaveData.
        /// </summary>
        public void SetItemState(string id, bool locked, bool active)
        {
            ItemState state = GetItemState(id);
            if (state == null)
            {
                state = new ItemState();
                state.id = id;
                data.items.Add(state);
            }
            state.locked = locked;
            state.active = active;
        }

        public void SaveData()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), JsonUtility.ToJson(data));
        }
    }

    [Serializable]
    public class PlayerData
    {
        public string progress = "";
        public bool noAds;
        public List<ItemState> items = new List<ItemState>();
    }

    /// <summary>
    /// One item's saved states, found by its id.
    /// </summary>
    [Serializable]
    public class ItemState
    {
        public string id;
        public bool locked;
        public bool active;
    }
}
