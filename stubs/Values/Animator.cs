// Stand-in for the Unity engine: UnityEngine.Animator; nothing is animated, it keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetInteger(string name, int value) => ints[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>
        /// A trigger is a bool that stays set (no state machine consumes it); GetBool reads it.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public int GetInteger(string name) => ints.TryGetValue(name, out int value) ? value : 0;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }
}
