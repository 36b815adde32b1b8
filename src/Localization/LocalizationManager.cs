/*
 * Loads the current language's key-to-text pairs once FileReader is ready and answers lookups,
 * falling back to the key itself. Start waits frame by frame for FileReader, then asks it to read
 * zh.json or en.json according to the system language. OnFileRead fills the dictionary and sets
 * isReady, so callers check IsReady before relying on the texts. Fonts and font sizes come from
 * the English or Chinese config, chosen by font type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Localization
{
    /// <summary>
    /// Reads the current language's file from the streaming assets and gives its texts, fonts and
    /// font sizes.
    /// </summary>
    public class LocalizationManager : Singleton<LocalizationManager>, IFileReadResponse
    {
        public LocalizationConfig englishConfig;
        public LocalizationConfig chineseConfig;

        /// <summary>
        /// Set false in Start and true only after OnFileRead has filled the dictionary; until then
        /// GetLocalizedValue returns each key unchanged.
        /// </summary>
        public bool isReady { get; protected set; }

        private Dictionary<string, string> localizedText = new Dictionary<string, string>();

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        IEnumerator Start()
        {
            isReady = false;

            // The null check comes first because FileReader may not exist yet; the loop retries
            // once each frame.
            while (FileReader.instance == null || !FileReader.instance.IsReady())
            {
                yield return new WaitForEndOfFrame();
            }

            // The text comes back through OnFileRead, because this object passes itself as the
            // IFileReadResponse.
            FileReader.instance.ReadText(Application.streamingAssetsPath, IsChinese() ? "Localization/zh.json" : "Localization/en.json", this);
        }

        public bool IsReady()
        {
            return isReady;
        }

        /// <summary>
        /// A key that the language file lacks is returned as it is.
        /// </summary>
        public string GetLocalizedValue(string key)
        {
            string value;
            if (localizedText.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }

        public bool IsChinese()
        {
            // Any of the three Chinese system languages selects the Chinese file and config.
            return Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional;
        }

        public Font GetLocalizedFont(LocalizedFont.TextType textType, LocalizedFont.LocalizedFontType fontType)
        {
            LocalizationConfig config = GetConfig(fontType);
            // Any text type other than TITLE gets the content font.
            return textType == LocalizedFont.TextType.TITLE ? config.titleFont : config.contentFont;
        }

        /// <summary>
        /// The size from the config's entry for fontSize; 0 when it has none.
        /// </summary>
        public int GetFontSize(LocalizedFont.FontSize fontSize, LocalizedFont.LocalizedFontType fontType)
        {
            // The first entry matching fontSize wins, so a later entry for the same size is
            // ignored.
            foreach (FontConfig fontConfig in GetConfig(fontType).fontConfigs)
            {
                if (fontConfig.fontSize == fontSize)
                {
                    return fontConfig.size;
                }
            }
            return 0;
        }

        /// <summary>
        /// RELATED follows the current language.
        /// </summary>
        private LocalizationConfig GetConfig(LocalizedFont.LocalizedFontType fontType)
        {
            if (fontType == LocalizedFont.LocalizedFontType.CN || (fontType == LocalizedFont.LocalizedFontType.RELATED && IsChinese()))
            {
                return chineseConfig;
            }
            return englishConfig;
        }

        public void OnFileRead(object body)
        {
            // body is cast to string because ReadText delivers text.
            LocalizationData data = JsonUtility.FromJson<LocalizationData>((string)body);
            foreach (LocalizationItem item in data.items)
            {
                // Indexer assignment, so a key repeated in the file keeps its last value instead
                // of throwing as Add would.
                localizedText[item.key] = item.value;
            }
            isReady = true;
        }
    }
}
