/*
 * A list button that also shows a star sprite, chosen by the digit at its item index in the
 * category's progress string.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TeltaNix.UI
{
    public class ListStarButton : ListButton
    {
        [SerializeField]
        public Image starImage;

        [SerializeField]
        public Sprite[] stars;

        protected override void Initialize(Manager.Category category, int index, ButtonType type, bool purchase = false)
        {
            base.Initialize(category, index, type, purchase);

            var star = 0;
            // Items past the end of the progress string show sprite 0.
            if(index < category.progress.Length)
            {
                // Reads one character. A non-digit throws FormatException, and the digit must be a
                // valid index into stars.
                star = int.Parse(category.progress.Substring(index, 1));
            }

            if(starImage != null)
            {
                starImage.sprite = stars[star];
            }
        }
    }
}
