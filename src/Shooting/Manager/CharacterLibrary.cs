/*
 * Keeps a character list and the active character across scene loads. The list is read from the
 * save at Start and again whenever Category.ProgressUpdated fires. When a listed item is selected,
 * that character becomes the only active one and the data is saved. AvatarManager reads
 * currentCharacter.
 */
using TeltaNix.GameSave;
using TeltaNix.Manager;
using TeltaNix.Shooting.GameSave;
using TeltaNix.Shooting.UI;
using TeltaNix.Utils;
using UnityEngine;

namespace TeltaNix.Shooting.Manager
{
    public class CharacterLibrary : Singleton<CharacterLibrary>
    {
        public Character[] characters;

        public Character currentCharacter { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            LoadSave();
        }

        /// <summary>
        /// Subscribing in OnEnable and unsubscribing in OnDisable keeps each handler attached at
        /// most once.
        /// </summary>
        private void OnEnable()
        {
            ItemController.OnItemSelected += OnItemSelected;
            Category.ProgressUpdated += OnProgressUpdated;
        }

        private void OnDisable()
        {
            ItemController.OnItemSelected -= OnItemSelected;
            Category.ProgressUpdated -= OnProgressUpdated;
        }

        private void LoadSave()
        {
            bool activeFound = false;
            // If several characters are saved as active, the last one in the array becomes
            // current.
            for (int i = 0; i < characters.Length; i++)
            {
                characters[i].LoadSave();
                if (characters[i].IsActive())
                {
                    currentCharacter = characters[i];
                    activeFound = true;
                }
            }

            if (!activeFound)
            {
                // With no active character, the first one is chosen and activated; an empty array
                // leaves currentCharacter null.
                if (characters.Length > 0)
                {
                    currentCharacter = characters[0];
                    characters[0].SetActive(true, true);
                }
                else
                {
                    currentCharacter = null;
                }
            }
        }

        private void OnProgressUpdated()
        {
            LoadSave();
        }

        private void OnItemSelected(ShootingItem item)
        {
            // Contains matches by id, so selections of items outside this list are ignored and
            // nothing is saved.
            if (Contains(item))
            {
                foreach (Character character in characters)
                {
                    if (character.Equals(item))
                    {
                        character.SetActive();
                        currentCharacter = character;
                    }
                    else if (character.IsActive())
                    {
                        character.SetActive(false);
                    }
                }
                // Saving happens once, after every character's active flag has been updated.
                PlayerDataManager.instance.SaveData();
            }
        }

        private bool Contains(ShootingItem item)
        {
            foreach (Character character in characters)
            {
                if (character.id.Equals(item.id))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
