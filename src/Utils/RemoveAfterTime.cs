/*
 * Destroys its GameObject removeAfterTime seconds after its first Start.
 */
using UnityEngine;

namespace TeltaNix.Utils
{
    public class RemoveAfterTime : MonoBehaviour
    {
        [Tooltip("How many seconds to wait before removing this object")]
        public float removeAfterTime = 0.1f;
        
        void Start()
        {
            Destroy(gameObject, removeAfterTime);
        }
    }
}
