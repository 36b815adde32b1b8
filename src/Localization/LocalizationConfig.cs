/*
 * Serializable font settings: one font for titles, one for content, and a list pairing each named
 * size category with a point size.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TeltaNix.Localization
{
    [Serializable]
    public class LocalizationConfig
    {
        public Font titleFont;
        public Font contentFont;
        public List<FontConfig> fontConfigs;
    }

    [Serializable]
    public class FontConfig
    {
        public LocalizedFont.FontSize fontSize;
        public int size;
    }
}
