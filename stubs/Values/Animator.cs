// Stand-in for the Unity engine: UnityEngine.Animator; nothing is animated, it keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;

        /// <summary>
        /// A trigger stays set: no state machine consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
    }
}
