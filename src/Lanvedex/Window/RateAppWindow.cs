/*
 * A rating dialog with five star buttons and a rate button. Clicking star n stores n in Stars,
 * lights the first n star images and enables the rate button. Show resets the rating to zero. The
 * rate button raises onRateButtonClicked, and Hide removes all subscribers, so a caller must
 * subscribe after each Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window {
    public class RateAppWindow : Window {

		private const int STARS_MAX = 5;

		[SerializeField]
		private Button[] starButtons;
		[SerializeField]
		private Image[] starOnImages;
		[SerializeField]
		private Button rateButton;

		public event Action onRateButtonClicked;

        public int Stars { get; private set; }

        protected override void Start() {
            base.Start();

            rateButton.onClick.AddListener(rateButton_OnClick);
            // Button index i maps to i+1 stars, so starButtons needs at least five entries or
            // Start throws IndexOutOfRangeException.
            starButtons[0].onClick.AddListener(() => starButton_OnClick(1));
            starButtons[1].onClick.AddListener(() => starButton_OnClick(2));
            starButtons[2].onClick.AddListener(() => starButton_OnClick(3));
            starButtons[3].onClick.AddListener(() => starButton_OnClick(4));
            starButtons[4].onClick.AddListener(() => starButton_OnClick(5));
        }

        public override void Show(bool animation = true) {
            base.Show(animation);

            SetStars(0);
        }

        private void SetStars(int value) {
            Stars = value;
            // Rating is blocked until at least one star is chosen.
            rateButton.interactable = Stars > 0;
            for (int i = 0; i < starOnImages.Length; i++) {
                // For value 3, images 0 to 2 are active and the rest are hidden.
                starOnImages[i].gameObject.SetActive(i < value);
            }
        }

		public override void Hide(bool animation = true)
		{
			// Dropping subscribers stops handlers from an earlier showing from firing on a later
			// one.
			onRateButtonClicked = null;
			base.Hide(animation);
		}

		private void starButton_OnClick(int stars) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

            SetStars(stars);
        }

        private void rateButton_OnClick()
        {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

			if (onRateButtonClicked != null)
            {
                onRateButtonClicked();
            }
        }

		protected override void closeButton_OnClick()
		{
			// After a close, Stars reads 0, but the star images keep their state until the next
			// Show.
			Stars = 0;
			base.closeButton_OnClick();
		}
    }
}
