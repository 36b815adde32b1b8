/*
 * Bundles named Animator parameter values, editable in the Inspector through the serializable
 * parameter classes below, so that one call applies them all. Play writes the floats, then the
 * ints, then the bools, and sets the triggers last. A null Animator makes it do nothing.
 */
using System;
using UnityEngine;

namespace TeltaNix.Shooting
{
    [Serializable]
    public class AnimationTransaction
    {
        public FloatParameter[]   floatParameters;
        public IntParameter[]     intParameters;
        public BoolParameter[]    boolParameters;
        public TriggerParameter[] triggerParameters;

        /// <summary>
        /// Parameters are matched by name and each array is applied in stored order, so a name
        /// repeated within one array ends with its last value.
        /// </summary>
        public void Play(Animator animator)
        {
            if (animator != null)
            {
                foreach (FloatParameter param in floatParameters)
                {
                    animator.SetFloat(param.name, param.value);
                }

                foreach (IntParameter param in intParameters)
                {
                    animator.SetInteger(param.name, param.value);
                }

                foreach (BoolParameter param in boolParameters)
                {
                    animator.SetBool(param.name, param.value);
                }

                foreach (TriggerParameter param in triggerParameters)
                {
                    animator.SetTrigger(param.name);
                }
            }
        }
    }

    [Serializable]
    public class FloatParameter
    {
        public string name;
        public float  value;
    }

    [Serializable]
    public class IntParameter
    {
        public string name;
        public int    value;
    }

    [Serializable]
    public class BoolParameter
    {
        public string name;
        public bool   value;
    }

    [Serializable]
    public class TriggerParameter
    {
        public string name;
    }
}
