/*
 * Deactivates its own GameObject when Start runs.
 */
using UnityEngine;

namespace TeltaNix.Utils
{
    public class DisableOnAndroid : MonoBehaviour
    {
        void Start()
        {
            gameObject.SetActive(false);
        }
    }
}
