// Stand-in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        /// <summary>
        /// Switching it sends OnEnable / OnDisable while the object is active.
        /// </summary>
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField != value)
                {
                    enabledField = value;
                    Engine.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && go.activeInHierarchy;

        internal override bool IsEnabled => enabledField;
    }
}
