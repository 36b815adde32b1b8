using System.Collections;
using UnityEngine;

namespace TeltaNix.Effect
{
    /// <summary>
    /// Added to a dead object: waits, sinks it into the ground, then destroys it.
    /// </summary>
    public class ObjectSink : MonoBehaviour
    {
        public float waitTime = 1f;
        public float sinkTime = 3f;
        public float sinkSpeed = 0.5f;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(waitTime);

            float timer = 0f;
            while (timer < sinkTime)
            {
                timer += Time.deltaTime;
                transform.position += Vector3.down * sinkSpeed * Time.deltaTime;
                yield return null;
            }

            Destroy(gameObject);
        }
    }
}
