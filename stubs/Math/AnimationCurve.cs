// Stand-in for the Unity engine: UnityEngine.AnimationCurve and Keyframe, evaluated linearly between keys.
namespace UnityEngine
{
    [System.Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
            System.Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// The value at time: linear between the keys, the first or last value outside them, 0 with no keys.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
