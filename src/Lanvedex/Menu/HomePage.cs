/*
 * Drives the home menu screen: on every Show it fills the nickname, ship name, rank and
 * daily-quest button from DataManager, and it forwards most button clicks to public Action fields
 * so that an outside owner decides where to navigate. After the page is shown, a coroutine goes
 * through pending daily quest rewards, the season reward, gifts, game event rewards, a rate-app
 * prompt and a combo banner in a fixed order. It waits for each window to close before opening the
 * next, then raises the static onAllWindowShowed event. Claiming the free chest sends a network
 * request behind a loading window and ends in either an error window or a reward window.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lanvedex.UI;
using Lanvedex.Menu;
using Lanvedex.Menu.Home;
using Lanvedex.Window;
using Lanvedex.Network;

namespace Lanvedex.Menu
{
    public class HomePage : Page
    {
        /// <summary>
        /// This event is static, so it is shared by all instances. It fires only when
        /// AfterShowCoroutine reaches its end, so it is not raised if the coroutine stops early,
        /// for example when the GameObject is deactivated.
        /// </summary>
        public static event Action onAllWindowShowed;

        /// <summary>
        /// Each navigation Action is assigned by the page's owner and null-checked before it is
        /// invoked. If one is left unassigned, its click only plays a sound.
        /// </summary>
        public Action onAttackButtonClicked;
        public Action onGallaryShipsButtonClicked;
        public Action onGallaryChestsButtonClicked;
        public Action onStoreButtonClicked;
        public Action onGameEventButtonClicked;

        [SerializeField] private Text nicknameText;
        [SerializeField] private Text shipNameText;
        [SerializeField] private RankView rankView;
        [SerializeField] private FreeChestView freeChestView;
        [SerializeField] private Button attackButton;
        [SerializeField] private Button gallaryShipsButton;
        [SerializeField] private Button profileButton;
        [SerializeField] private Button settingsButton;
        [SerializeField] private Button dailyQuestButton;

        public override bool IsShowTopBar { get { return true; } }
        public override bool IsShowBannerTopBar { get { return true; } }

        /// <summary>
        /// The handler is added on enable and removed on disable, so the static event holds no
        /// reference to an inactive page. Nickname changes made while the page is disabled are
        /// still picked up because Show reads the nickname again.
        /// </summary>
        private void OnEnable()
        {
            DataManager.onUserNicknameChenged += DataManager_OnUserNicknameChenged;
        }

        private void OnDisable()
        {
            DataManager.onUserNicknameChenged -= DataManager_OnUserNicknameChenged;
        }

        /// <summary>
        /// Unity calls Start once per component, so the listeners below are added only once.
        /// freeChestView.onClick is assigned rather than added, which replaces any earlier handler.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            freeChestView.onClick = freeChestView_OnClick;
            attackButton.onClick.AddListener(attackButton_OnClick);
            gallaryShipsButton.onClick.AddListener(gallaryShipsButton_OnClick);
            profileButton.onClick.AddListener(profileButton_OnClick);
            settingsButton.onClick.AddListener(settingsButton_OnClick);
            dailyQuestButton.onClick.AddListener(dailyQuestButton_OnClick);
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Show()
        {
            base.Show();

            nicknameText.text = Singleton<DataManager>.Instance.UserInfo.Nickname;
            // The label depends on the ship key, its level and the current skin's type id, so a
            // level or skin change only shows after the next Show.
            shipNameText.text = ShipTypeResources.GetName(
                Singleton<DataManager>.Instance.CurrShip.Key,
                Singleton<DataManager>.Instance.CurrShip.Level,
                Singleton<DataManager>.Instance.CurrShip.CurrSkin.TypeId);

            rankView.SetRank(Singleton<DataManager>.Instance.Season.Rank);

            // The button is hidden when the DailyQuests count is 0 and shown when it is 1 or more.
            dailyQuestButton.gameObject.SetActive(Singleton<DataManager>.Instance.DailyQuests.Count > 0);
        }

        public override void AfterShow()
        {
            base.AfterShow();

            StartCoroutine(AfterShowCoroutine());

            // Music starts only when nothing is already playing, so coming back to this page does
            // not restart the current track.
            if (!SingletonMonoBehaviour<AudioManager>.Instance.IsPlayMusic())
                SingletonMonoBehaviour<AudioManager>.Instance.PlayMusic("Music/Menu", true, 0f);
        }

        /// <summary>
        /// Each step yields a nested coroutine, so Unity resumes this one only after that step's
        /// last window closes. A null reward field skips its step.
        /// </summary>
        private IEnumerator AfterShowCoroutine()
        {
            if (Singleton<DataManager>.Instance.DailyQuestRewards != null)
                yield return CollectDailyQuestRewards(Singleton<DataManager>.Instance.DailyQuestRewards);

            if (Singleton<DataManager>.Instance.SeasonReward != null)
                yield return CollectSeasonReward(Singleton<DataManager>.Instance.SeasonReward);

            if (Singleton<DataManager>.Instance.Gifts != null)
                yield return CollectGifts(Singleton<DataManager>.Instance.Gifts);

            if (Singleton<DataManager>.Instance.GameEventRewards != null)
                yield return CollectGameEventRewards(Singleton<DataManager>.Instance.GameEventRewards);

            if (Singleton<DataManager>.Instance.NeedShowRateAppWindow())
                yield return ShowRateAppWindow();

            // The combo banner is shown only when the main tutorial status is not None and the
            // banner's static IsShowed flag is still false.
            if (Singleton<DataManager>.Instance.UserInfo.TutorialSettings.MainStatus != E_TutorialStatus.None && !ComboBannerWindow.IsShowed)
                yield return ShowComboBannerWindow();

            if (onAllWindowShowed != null)
                onAllWindowShowed();
        }

        /// <summary>
        /// DataManager's collect call runs before any window opens. The loop uses the array passed
        /// in, so it still walks the same quests. It shows one window per quest and polls IsActive
        /// once per frame until that window closes.
        /// </summary>
        private IEnumerator CollectDailyQuestRewards(DailyQuest[] dailyQuestRewards)
        {
            Singleton<DataManager>.Instance.CollectDailyQuestRewards();

            foreach (DailyQuest dailyQuest in dailyQuestRewards)
            {
                RewardWindow rewardWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<RewardWindow>();
                // rewardWindow is declared inside the loop, so each lambda captures its own window
                // and hides the right one.
                rewardWindow.onCloseButtonClicked += () => { rewardWindow.Hide(true); };
                rewardWindow.Show(
                    Singleton<Localization>.Instance.Get("window_reward_daily_quest_title"),
                    Singleton<Localization>.Instance.Get("daily_quest_type_" + (int)dailyQuest.Type, dailyQuest.TaskValue),
                    dailyQuest.ReceivedItem,
                    true);

                while (rewardWindow.IsActive)
                    yield return null;
            }
        }

        private IEnumerator CollectSeasonReward(SeasonReward seasonReward)
        {
            Singleton<DataManager>.Instance.CollectSeasonReward();

            foreach (ReceivedItem receivedItem in seasonReward.ReceivedItems)
            {
                RewardWindow rewardWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<RewardWindow>();
                rewardWindow.onCloseButtonClicked += () => { rewardWindow.Hide(true); };
                rewardWindow.Show(
                    Singleton<Localization>.Instance.Get("window_reward_season_title"),
                    Singleton<Localization>.Instance.Get("window_reward_message"),
                    receivedItem,
                    true);

                while (rewardWindow.IsActive)
                    yield return null;
            }
        }

        /// <summary>
        /// Each received item in each gift gets its own window, one after another. For example, two
        /// gifts holding 3 and 1 items open 4 windows in turn. The title key comes from the gift's
        /// FromType as an integer.
        /// </summary>
        private IEnumerator CollectGifts(Gift[] gifts)
        {
            Singleton<DataManager>.Instance.CollectGifts();

            foreach (Gift gift in gifts)
            {
                foreach (ReceivedItem receivedItem in gift.RecievedItems)
                {
                    RewardWindow rewardWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<RewardWindow>();
                    rewardWindow.onCloseButtonClicked += () => { rewardWindow.Hide(true); };
                    rewardWindow.Show(
                        Singleton<Localization>.Instance.Get("window_reward_gift_type_" + (int)gift.FromType),
                        Singleton<Localization>.Instance.Get("window_reward_message"),
                        receivedItem,
                        true);

                    while (rewardWindow.IsActive)
                        yield return null;
                }
            }
        }

        /// <summary>
        /// Each game event reward is passed whole to its own window, and the next window waits
        /// until the previous one is inactive.
        /// </summary>
        private IEnumerator CollectGameEventRewards(GameEventReward[] gameEventRewards)
        {
            Singleton<DataManager>.Instance.CollectGameEventRewards();

            foreach (GameEventReward gameEventReward in gameEventRewards)
            {
                GameEventRewardWindow gameEventRewardWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<GameEventRewardWindow>();
                gameEventRewardWindow.onCloseButtonClicked += () => { gameEventRewardWindow.Hide(true); };
                gameEventRewardWindow.Show(gameEventReward, true);

                while (gameEventRewardWindow.IsActive)
                    yield return null;
            }
        }

        private IEnumerator ShowRateAppWindow()
        {
            RateAppWindow rateAppWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<RateAppWindow>();
            // Closing the window records Skipped and rating it records Rated. Both handlers hide
            // the window, which ends the wait loop below.
            rateAppWindow.onCloseButtonClicked += () => { rateAppWindow.Hide(true); Singleton<DataManager>.Instance.RateAppStatus = E_RateAppStatus.Skipped; };
            rateAppWindow.onRateButtonClicked += () => { rateAppWindow.Hide(true); Singleton<DataManager>.Instance.RateAppStatus = E_RateAppStatus.Rated; };
            rateAppWindow.Show(true);

            while (rateAppWindow.IsActive)
                yield return null;

            // Stars is read after the window closes, whichever button closed it. A value of 4 or 5
            // opens an external store page. A value of 1 to 3 shows a thank-you message and waits
            // for it to close. A value of 0 does nothing more.
            if (rateAppWindow.Stars > 3)
            {
                Application.OpenURL("market://details?id=com.example.game#details-reviews");
            }
            else if (rateAppWindow.Stars != 0)
            {
                MessageWindow messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                messageWindow.onOkButtonClicked += () => { messageWindow.Hide(true); };
                messageWindow.Show(Singleton<Localization>.Instance.Get("window_thank_rate_app_title"), Singleton<Localization>.Instance.Get("window_thank_rate_app_message"), true);

                while (messageWindow.IsActive)
                    yield return null;
            }
        }

        private IEnumerator ShowComboBannerWindow()
        {
            ComboBannerWindow comboBannerWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ComboBannerWindow>();
            comboBannerWindow.onCloseButtonClicked += () => { comboBannerWindow.Hide(true); };
            comboBannerWindow.onStoreButtonClicked += () => { comboBannerWindow.Hide(true); onStoreButtonClicked?.Invoke(); };
            comboBannerWindow.onGameEventButtonClicked += () => { comboBannerWindow.Hide(true); onGameEventButtonClicked?.Invoke(); };
            comboBannerWindow.Show(true);

            while (comboBannerWindow.IsActive)
                yield return null;
        }

        /// <summary>
        /// The loading window covers the screen while the request runs, and the request's IsDone is
        /// polled once per frame.
        /// </summary>
        private IEnumerator ReceivingSetFreeChest()
        {
            LoadingWindow loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show(true);

            Request request = SingletonMonoBehaviour<NetworkController>.Instance.SetUserFreeChest();

            while (!request.IsDone)
                yield return null;

            loadingWindow.Hide(true);

            // On failure the error window shows the response code and message. DataManager's free
            // chest collect call is skipped in this branch.
            if (request.IsError)
            {
                ErrorWindow errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }
            else
            {
                // On success the chest is collected in DataManager before the reward window reads
                // FreeChestInfo.ReceivedItem. The coroutine then ends without waiting for the
                // reward window.
                Singleton<DataManager>.Instance.CollectFreeChest();

                RewardWindow rewardWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<RewardWindow>();
                // Closing this reward window also raises onGallaryChestsButtonClicked, which takes
                // the player on to the chest gallery.
                rewardWindow.onCloseButtonClicked += () => { rewardWindow.Hide(true); onGallaryChestsButtonClicked?.Invoke(); };
                rewardWindow.Show(
                    Singleton<Localization>.Instance.Get("window_reward_free_chest_title"),
                    Singleton<Localization>.Instance.Get("window_reward_message"),
                    Singleton<DataManager>.Instance.FreeChestInfo.ReceivedItem,
                    false);
            }
        }

        private void DataManager_OnUserNicknameChenged(string value)
        {
            nicknameText.text = value;
        }

        /// <summary>
        /// The method chooses between three outcomes. If a free chest is available, it is claimed.
        /// Otherwise, if the player owns any chests, the chest gallery opens. If the player owns
        /// none, the store opens.
        /// </summary>
        private void freeChestView_OnClick()
        {
            // The null check comes first, so ChackAvailable is only called on an existing
            // FreeChestInfo.
            if (Singleton<DataManager>.Instance.FreeChestInfo != null &&
                Singleton<DataManager>.Instance.FreeChestInfo.ChackAvailable())
            {
                // The sounds follow one pattern: "Click" plays for actions that open a window or
                // claim a chest, and "Click2" plays for navigation that is forwarded to the
                // owner's actions.
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
                StartCoroutine(ReceivingSetFreeChest());
            }
            else
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click2");

                if (Singleton<DataManager>.Instance.GetCountChests() > 0)
                {
                    if (onGallaryChestsButtonClicked != null)
                        onGallaryChestsButtonClicked();
                }
                else
                {
                    if (onStoreButtonClicked != null)
                        onStoreButtonClicked();
                }
            }
        }

        private void attackButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click2");

            if (onAttackButtonClicked != null)
                onAttackButtonClicked();
        }

        private void gallaryShipsButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click2");

            if (onGallaryShipsButtonClicked != null)
                onGallaryShipsButtonClicked();
        }

        /// <summary>
        /// The profile, settings and daily quest buttons open their windows directly from this page
        /// instead of forwarding through an Action. Each close handler hides only its own window.
        /// </summary>
        private void profileButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");

            ProfileWindow profileWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ProfileWindow>();
            profileWindow.onCloseButtonClicked += () => { profileWindow.Hide(true); };
            profileWindow.Show(true);
        }

        private void settingsButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");

            SettingsWindow settingsWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<SettingsWindow>();
            settingsWindow.onCloseButtonClicked += () => { settingsWindow.Hide(true); };
            settingsWindow.Show(true);
        }

        private void dailyQuestButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");

            DailyQuestsWindow dailyQuestsWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<DailyQuestsWindow>();
            dailyQuestsWindow.onCloseButtonClicked += () => { dailyQuestsWindow.Hide(true); };
            dailyQuestsWindow.Show(true);
        }
    }
}
