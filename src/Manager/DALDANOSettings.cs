using UnityEngine;

namespace TeltaNix.Manager
{
    /// <summary>
    /// One asset per game; DALDANOManager logs an error when none is assigned.
    /// </summary>
    [CreateAssetMenu(menuName = "TeltaNix/Settings")]
    public class DALDANOSettings : ScriptableObject
    {
        public bool showAnnounce;
        public string facebookGiftUrl;
        public string giftCode;
        public int giftCoins;

        [Header("Diffuse")]
        public string marketUrl;

        [Header("Switchers")]
        public string SERVICE_UNAVAILABLE = "SERVICE_UNAVAILABLE";
        public bool enableDiffuse = true;
        public bool enableRate = true;
        public int requestRatingStage = 5;
        public bool enableLeaderboard = true;
        public bool enableAchievement = true;
        public bool enableIAP = true;

        [Header("Gift")]
        public int notifyStage = 1;             // Notify player to get gift at the first time lunch.

        [Header("Ads Rate")]
        public int adsStartStage = 3;           // First stage ads need to be shown
        public int adsSpawnRate = 5;
    }
}
