/*
 * Tries out a camera zoom tween and a weighted random index picker. Start draws 1000 samples from
 * RandomEnemy and logs how often each index was chosen.
 */
using UnityEngine;
using TeltaNix.CrossPlatformInput;
using TeltaNix.Extensions;

public class ExampleScript : MonoBehaviour
{
    public GameObject button;
    public Transform cameraTransform;
    public Transform player;
    public float zoomDuration;
    public float routeDuration;
    public int count;
    public int seed;

    private Camera camara;

    private void Start()
    {
        int[] random = new int[count];
        // The count > 0 check keeps an empty array from being indexed; otherwise exactly 1000
        // samples are drawn.
        for (int i = 0; count > 0 && i < 1000; i++)
        {
            int index = RandomEnemy(count, seed);
            random[index]++;
        }
        for (int r = 0; r < count; ++r)
        {
            Debug.Log("Random result: " + r + " count is " + random[r]);
        }
    }

    private void Update()
    {
        Vector3 angle = transform.rotation.eulerAngles;
    }

    public void ZoomOut()
    {
        // iTween calls OnUpdate with each interpolated value and OnZoomComplete at the end,
        // finding both by method name on this GameObject.
        iTween.ValueTo(gameObject, iTween.Hash("from", 18, "to", 4, "time", zoomDuration, "oncomplete", "OnZoomComplete", "onupdate", "OnUpdate"));
    }

    private void OnUpdate(object value)
    {
        UnityEngine.Camera.main.orthographicSize = (float)value;
    }

    private void OnZoomComplete()
    {
        UnityEngine.Camera.main.orthographic = false;
        UnityEngine.Camera.main.fieldOfView = 1.54f;
    }

    /// <summary>
    /// Weights index i by radix^(total - |i - seed|), truncated to int, so indices near seed are
    /// likelier. For example, total 3 and seed 1 give weights 6, 15, 6 and cumulative bounds 6, 21,
    /// 27. A pick in 0..26 returns 1 for picks 6..20.
    /// </summary>
    private int RandomEnemy(int total, int seed, float radix = 2.5f)
    {
        int[] segments = new int[total];
        int sum = 0;

        for (int i = 0; i < total; ++i)
        {
            int d = total - Mathf.Abs(i - seed);
            sum += (int)Mathf.Pow(radix, d);
            segments[i] = sum;
        }

        int pick = Random.Range(0, sum);
        for (int i = 0; i < total; ++i)
        {
            if (pick < segments[i])
                return i;
        }
        return 0;
    }
}
