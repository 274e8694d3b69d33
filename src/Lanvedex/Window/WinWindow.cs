/*
 * Match-victory dialog. Show records the match and the silver reward, plays the rank change
 * through rankAnimationView, and picks which buttons appear; the buttons fade in when that
 * animation reports its end. When a rewarded video is watched to the end, a coroutine asks the
 * server to double the match reward, retrying after some failures. It then shows the doubled
 * amount and raises onRewardSilverDoubled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using NetworkController = Lanvedex.Network.NetworkController;

namespace Lanvedex.Window
{
    public class WinWindow : Window
    {
        [SerializeField] private GameObject confettiParticlePrefab;
        [SerializeField] private UI.RankAnimationView rankAnimationView;
        [SerializeField] private Text messageText;
        [SerializeField] private CanvasGroup buttonCanvasGroup;
        [SerializeField] private Button menuButton;
        [SerializeField] private Button rewardButton;
        [SerializeField] private Text rewardButtonText;
        [SerializeField] private Button watchAdsButton;

        private int matchId;
        private int rewardSilver;

        public event Action onRewardSilverDoubled;

        protected override void Start()
        {
            base.Start();

            // The menu and reward buttons both just close the window, and Show makes only one of
            // them visible.
            menuButton.onClick.AddListener(closeButton_OnClick);
            rewardButton.onClick.AddListener(closeButton_OnClick);
            watchAdsButton.onClick.AddListener(watchAdsButton_OnClick);
        }

        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        public void Show(int matchId, int rewardSilver, Rank oldRank, Rank newRank, bool animation = true)
        {
            base.Show(animation);

            AudioManager.Instance.PlaySound("Sounds/GameWin");
            
            this.matchId = matchId;
            this.rewardSilver = rewardSilver;
            buttonCanvasGroup.gameObject.SetActive(false);

            // A gain of more than one star shows the series message. From 10 stars to 12, 12 > 11,
            // so the message appears; from 10 to 11 it stays empty.
            if (newRank.TotalStars > (oldRank.TotalStars + 1))
            {
                messageText.text = Localization.Instance.Get("rank_win_series");
            }
            else
            {
                messageText.text = "";
            }

            rankAnimationView.Init(oldRank, newRank);
            // Assignment replaces any earlier handler, so the buttons fade in after this rank
            // animation ends.
            rankAnimationView.onAnimationEnded = ShowButtons;

            // With silver to collect, the reward button shows the amount, and the ad button
            // appears only if a rewarded video is ready at this moment. Without silver, only the
            // menu button is shown.
            if (rewardSilver > 0)
            {
                menuButton.gameObject.SetActive(false);
                rewardButton.gameObject.SetActive(true);
                watchAdsButton.gameObject.SetActive(AdsController.Instance.IsReadyRewardVideo());
                rewardButtonText.text = "" + rewardSilver;
            }
            else
            {
                menuButton.gameObject.SetActive(true);
                rewardButton.gameObject.SetActive(false);
                watchAdsButton.gameObject.SetActive(false);
            }
        }

        private void ShowButtons()
        {
            StartCoroutine(ShowButtonsCoroutine());
        }

        private IEnumerator ShowButtonsCoroutine()
        {
            buttonCanvasGroup.gameObject.SetActive(true);
            buttonCanvasGroup.alpha = 0.0f;

            while (buttonCanvasGroup.alpha < 1.0f)
            {
                buttonCanvasGroup.alpha += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        private IEnumerator SendingSetMatchDoubleReward()
        {
            // Each pass is one attempt. A response code of 0 shows the error window and, once it
            // is closed, tries again; any other code shows it and then stops without doubling.
            while (true)
            {
                // LoadWindow makes a new instance on every call, so each attempt and each error
                // gets its own window.
                LoadingWindow loadingWindow = WindowManager.Instance.LoadWindow<LoadingWindow>();
                loadingWindow.Show(true);
                Lanvedex.Network.Request request = NetworkController.Instance.SetMatchDoubleReward(matchId);

                while (!request.IsDone)
                {
                    yield return null;
                }

                loadingWindow.Hide(true);

                if (!request.IsError)
                {
                    break;
                }

                if (request.ResponseCode != 0)
                {
                    ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                    // The close button hides the error window. The loop below waits for that,
                    // because IsActive turns false only when hiding has finished.
                    errorWindow.onCloseButtonClicked += delegate
                    {
                        errorWindow.Hide(false);
                    };
                    errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0.0f, false);

                    while (errorWindow.IsActive)
                    {
                        yield return null;
                    }

                    yield break;
                }
                else
                {
                    ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                    errorWindow.onCloseButtonClicked += delegate
                    {
                        errorWindow.Hide(false);
                    };
                    errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5.0f, false);

                    while (errorWindow.IsActive)
                    {
                        yield return null;
                    }
                }
            }

            // Reached only after a successful request; for example, 50 silver is shown as 100.
            rewardButtonText.text = "" + (rewardSilver * 2);
            if (onRewardSilverDoubled != null)
            {
                onRewardSilverDoubled();
            }
        }

        private void watchAdsButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");

            LoadingWindow loadingWindow = WindowManager.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show();

            AdsController.Instance.ShowRewardVideo(
                delegate (bool isReward)
                {
                    // The loading window is hidden whatever the result, and only a completed
                    // video, with isReward true, starts the request.
                    loadingWindow.Hide();

                    if (isReward)
                    {
                        StartCoroutine(SendingSetMatchDoubleReward());
                    }
                });

            // Disabled at once so the video, and with it the reward request, can be started only
            // once per window.
            watchAdsButton.interactable = false;
        }

        private void OnShowRankAnimationView()
        {
            rankAnimationView.Show();
            ObjectPool.Spawn(confettiParticlePrefab, transform);
        }
    }
}
