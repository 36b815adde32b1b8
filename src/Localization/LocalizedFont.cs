/*
 * On Start, applies a localized font and size from LocalizationManager to the Text on this object,
 * or to every Text beneath it when affectChildren is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;

namespace TeltaNix.Localization
{
    public class LocalizedFont : MonoBehaviour
    {
        public bool affectChildren;
        public LocalizedFontType localizeFontType;
        public FontSize fontSize = FontSize.TEXT_NORMAL;
        public TextType textType;

        void Start()
        {
            // The font depends only on textType and the language choice; the size is looked up
            // separately for each Text from fontSize.
            var font = Singleton<LocalizationManager>.instance.GetLocalizedFont(textType, localizeFontType);

            // 改變子物件字型
            if (affectChildren)
            {
                // Passing true also picks up Text on inactive children, and the result includes a
                // Text on this object itself.
                var texts = gameObject.GetComponentsInChildren<Text>(true);
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i].font = font;
                    texts[i].fontSize = Singleton<LocalizationManager>.instance.GetFontSize(fontSize, localizeFontType);
                }
            }
            else
            {
                var text = GetComponent<Text>();
                // A missing Text is skipped without error when only this object is affected.
                if (text != null)
                {
                    text.font = font;
                    text.fontSize = Singleton<LocalizationManager>.instance.GetFontSize(fontSize, localizeFontType);
                }

            }
        }

        public enum LocalizedFontType { RELATED, EN, CN }  // 跟隨目前語系、 英文或中文
        public enum FontSize { TITLE, BUTTON, TEXT_SMALL, TEXT_NORMAL, TEXT_BIG, SUPER };    // 標題、按鈕、文字大、普通、小或超大字
        public enum TextType { TITLE, CONTENT }     // 為標題或內文
    }
}
