/*
 * Serializable list of localized strings, each entry pairing a lookup key with its translated
 * value.
 */
using System;

namespace TeltaNix.Localization
{
    [Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] items;
    }

    [Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }
}
