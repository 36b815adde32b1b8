// Stand-in for the Unity engine: UnityEngine.Application, its folders and the system language.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string persistent;

        /// <summary>
        /// The StreamingAssets folder beside the program, unless the host sets another.
        /// </summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// A writable folder, made on first use; PersistentData beside the program unless the host sets another.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                persistent ??= Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set => persistent = value;
        }

        /// <summary>
        /// From the process's UI culture: Chinese for zh, else English.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName != "zh")
                {
                    return SystemLanguage.English;
                }
                string n = culture.Name;
                return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")
                    ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }
}
