/*
 * Waits one frame at a time until LocalizationManager reports ready, then replaces this object's
 * Text with the value for key.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;

namespace TeltaNix.Localization
{
    /// <summary>
    /// 自動國際化文字物件
    /// 需搭配 LocalizationManager
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        public string key;

        IEnumerator Start()
        {
            var text = GetComponent<Text>();

            // Waiting for LocalizationManager
            while (!LocalizationManager.instance.isReady)
            {
                yield return new WaitForEndOfFrame();
            }

            // A null or empty key, or no Text component, leaves the text as authored.
            if (text != null && key != null && !key.Equals(string.Empty))
            {
                text.text = LocalizationManager.instance.GetLocalizedValue(key);
            }
        }
    }
}
