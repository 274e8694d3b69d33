/*
 * Shows the end-of-game screen for a loss or draw. The rank-taking Show sets the title and
 * message, hides the buttons, passes both ranks to the rank animation view and registers
 * ShowButtons as its end callback. Once that callback fires, the buttons fade in. The
 * parameterless Show only logs a warning, so callers must pass ranks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lanvedex.UI;

namespace Lanvedex.Window
{
	public class LossWindow : Window
	{
		[SerializeField]
		private Text messageText;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private RankAnimationView rankAnimationView;
		[SerializeField]
		private CanvasGroup buttonCanvasGroup;


        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        public void Show(Rank oldRank, Rank newRank, bool isDraw = false, bool animation = true)
        {
            base.Show(animation);

			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/GameLoss");

            // A message appears only for a non-legend loss that kept the star total. For example,
            // 12 stars before and 12 after shows "rank_incombustible", while 12 to 11, or any
            // draw, clears it.
            if (!oldRank.IsLegend && !isDraw && newRank.TotalStars == oldRank.TotalStars)
            {
                messageText.text = Singleton<Localization>.Instance.Get("rank_incombustible");
            }
            else
            {
                messageText.text = "";
            }

            if (isDraw)
            {
                titleText.text = Singleton<Localization>.Instance.Get("game_draw");
            }
            else
            {
                titleText.text = Singleton<Localization>.Instance.Get("game_loss");
            }

			// The buttons stay hidden until the rank animation reports that it has ended.
			buttonCanvasGroup.gameObject.SetActive (false);

            rankAnimationView.Init(oldRank, newRank);
            rankAnimationView.onAnimationEnded = ShowButtons;
        }

		private void ShowButtons ()
		{
			StartCoroutine (ShowButtonsCoroutine ());
		}

		private IEnumerator ShowButtonsCoroutine ()
		{
			buttonCanvasGroup.gameObject.SetActive (true);

			buttonCanvasGroup.alpha = 0;
			// Alpha rises by unscaled frame time, so the fade takes about one second even when
			// Time.timeScale is 0.
			while (buttonCanvasGroup.alpha < 1)
			{
				buttonCanvasGroup.alpha += Time.unscaledDeltaTime;
				yield return null;
			}
		}

        #region UI Action

        private void OnShowRankAnimationView()
        {
            rankAnimationView.Show();
        }

        #endregion
    }
}
