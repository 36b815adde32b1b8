// Stand-in for the game services: no sign-in; events and scores are only logged.
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Bridge
{
    public class ServicesManager : Singleton<ServicesManager>
    {
        /// <summary>
        /// Keeps the object across SceneManager loads, so later scenes reach the same instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        public void Initialize()
        {
            // Nothing is set up here, so calls made before Initialize behave the same.
            Debug.Log("[ServicesManager] Initialized");
        }

        public void LogEvent(string name, string category, string value)
        {
            // The parts are joined with single spaces; a null part adds nothing, since C#
            // concatenation treats null as empty.
            Debug.Log("[ServicesManager] Event " + name + " " + category + " " + value);
        }

        public void SubmitScore(int score, int board)
        {
            Debug.Log("[ServicesManager] Score " + score + " on board " + board);
        }
    }
}
