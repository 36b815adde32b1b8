/*
 * Result screen that chooses which star and target objects are visible before fading in. The
 * second star is earned when GameManager.playerPercent exceeds 0.5, and the third when basePercent
 * exceeds 0.5. A value of exactly 0.5 shows the undone marker instead. Without a GameManager the
 * objects keep their current state, and the base fade always runs.
 */
using UnityEngine;

using TeltaNix.UI;
using TeltaNix.Shooting.Manager;
using TeltaNix.Utils;

namespace TeltaNix.Shooting.UI
{
    public class WinningCanvas : CanvasFader
    {
        public GameObject star2;
        public GameObject star3;

        public GameObject target2;
        public GameObject target2_undone;
        public GameObject target3;
        public GameObject target3_undone;

        public override void FadeIn(float duration = 0.5f, System.Action callback = null)
        {
            if (GameManager.IsInstanceExists)
            {
                if (GameManager.instance.playerPercent > 0.5f)
                {
                    star2.SetActive(true);
                    target2.SetActive(true);
                    target2_undone.SetActive(false);
                }
                else
                {
                    star2.SetActive(false);
                    target2.SetActive(false);
                    target2_undone.SetActive(true);
                }

                if (GameManager.instance.basePercent > 0.5f)
                {
                    star3.SetActive(true);
                    target3.SetActive(true);
                    target3_undone.SetActive(false);
                }
                else
                {
                    star3.SetActive(false);
                    target3.SetActive(false);
                    target3_undone.SetActive(true);
                }
            }
            base.FadeIn(duration, callback);
        }
    }
}
