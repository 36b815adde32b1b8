/*
 * Picks a random index in 0 to total - 1, weighted toward position and falling off geometrically
 * with distance.
 */
using UnityEngine;

namespace TeltaNix.Utils
{
    public class Tools : MonoBehaviour
    {
        public static int GaussRandom(int position, int total, float radix = 2.5f)
        {
            var segments = new int[total];

            int sum = 0;

            position = Mathf.Clamp(position, 0, total - 1);

            for (int i = 0; i < total; i++)
            {
                // Weight is radix raised to (total - distance), truncated to int. For total 3,
                // position 1 and radix 2.5, the weights are 6, 15 and 6, so the cumulative
                // segments are 6, 21 and 27.
                var count = total - Mathf.Abs(i - position);
                sum += (int)Mathf.Pow(radix, count);
                segments[i] = sum;
            }

            // Integer Range excludes the upper bound. In that example, picks 0 to 5 give 0, 6 to
            // 20 give 1 and 21 to 26 give 2.
            var pick = UnityEngine.Random.Range(0, sum);

            for (int i = 0; i < total; i++)
            {
                if(pick < segments[i])
                {
                    return i;
                }
            }


            return 0;
        }
    }
}
