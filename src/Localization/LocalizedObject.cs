/*
 * On Start, shows the Chinese or the English variant object according to LocalizationManager and
 * hides the other; both fields must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;

namespace TeltaNix.Localization
{
    public class LocalizedObject : MonoBehaviour
    {
        public GameObject enObject;
        public GameObject cnObject;

        void Start()
        {
            if (LocalizationManager.instance.IsChinese())
            {
                cnObject.SetActive(true);
                enObject.SetActive(false);
            }
            else
            {
                cnObject.SetActive(false);
                enObject.SetActive(true);
            }
        }
    }
}
