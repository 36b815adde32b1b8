using UnityEngine;

namespace TeltaNix.CrossPlatformInput
{
    /// <summary>
    /// Axes and buttons by name. No on-screen controls register here, so it reads the engine's
    /// Input.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        public static float GetAxisRaw(string name)
        {
            return Input.GetAxisRaw(name);
        }

        public static bool GetButton(string name)
        {
            return Input.GetButton(name);
        }

        public static bool GetButtonDown(string name)
        {
            return Input.GetButtonDown(name);
        }

        public static bool GetButtonUp(string name)
        {
            return Input.GetButtonUp(name);
        }
    }
}
