/*
 * Boss-victory dialog. The overload of Show plays the win sound, fills the banner image, the name
 * and the reward points, and hides the buttons. OnShowRankAnimationView then fades the buttons in
 * and spawns confetti.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    public class WinBossWindow : Window
    {
        [Space]
        [SerializeField] private GameObject confettiParticlePrefab;
        [Space]
        [SerializeField] private Image bannerImage;
        [SerializeField] private Text bannerNameText;
        [SerializeField] private CanvasGroup buttonCanvasGroup;
        [SerializeField] private Text rewardButtonText;

        public override void Show(bool animation = true)
        {
            Debug.LogError("Use another Show");
        }

        public void Show(GameEventItem gameEventItem, bool animation = true)
        {
            base.Show(animation);

            AudioManager.Instance.PlaySound("Sounds/GameWin");
            
            bannerImage.sprite = GameEventResources.GetBannerSprite(gameEventItem.GameEventId);
            bannerNameText.text = GameEventResources.GetName(gameEventItem.GameEventId);
            buttonCanvasGroup.gameObject.SetActive(false);
            rewardButtonText.text = "" + gameEventItem.RewardPoints;
        }

        private void ShowButtons()
        {
            StartCoroutine(ShowButtonsCoroutine());
        }

        private IEnumerator ShowButtonsCoroutine()
        {
            buttonCanvasGroup.gameObject.SetActive(true);
            buttonCanvasGroup.alpha = 0.0f;

            // Alpha rises by unscaled seconds, so the fade lasts about one second whatever the
            // time scale. At 60 frames per second that is about 60 frames. CanvasGroup clamps
            // alpha at 1, which ends the loop.
            while (buttonCanvasGroup.alpha < 1.0f)
            {
                buttonCanvasGroup.alpha += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        private void OnShowRankAnimationView()
        {
            ShowButtons();

            ObjectPool.Spawn(confettiParticlePrefab, transform);
        }
    }
}
