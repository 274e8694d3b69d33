/*
 * Runs the menu scene: on start it loads server settings, may divert to the start scene or to an
 * app-version message, then shows pending daily-quest progress and fetches match, season, gift,
 * free-chest, quest and game-event data in a fixed order before showing the home page. Page
 * navigation keeps a history list of visited pages and runs each switch as a single coroutine that
 * hides the old page and shows the new one, sets the background and top bars, and raises the
 * static page events. Only one switch may run at a time. Escape, free-chest collection and
 * returning from pause feed back into this same navigation and data flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanvedex.UI;
using Lanvedex.Window;
using Lanvedex.Network;
using Lanvedex.Network.Response;

namespace Lanvedex.Menu
{
    public class MenuController : MonoBehaviour
    {
        #region Static Fields

        /// <summary>
        /// Static, so it keeps its value across reloads of this scene within one run: the server's
        /// system message is shown at most once even though Start runs again on every reload.
        /// </summary>
        static bool IsSystemMessageShowed;

        #endregion

        #region Inspector Fields

        [SerializeField]
        GameObject homeBgGO;
        [SerializeField]
        GameObject otherBgGO;
        [SerializeField]
        TopBarView topBarView;
        [SerializeField]
        BannerTopBarView bannerTopBarView;
        [SerializeField]
        InfoTopBarView infoTopBarView;

        [Space]
        [SerializeField]
        HomePage homePage;
        [SerializeField]
        SearchOpponentPage searchOpponentPage;
        [SerializeField]
        GallaryChestsPage gallaryChestsPage;
        [SerializeField]
        GallaryShipsPage gallaryShipsPage;
        [SerializeField]
        ShipInfoPage shipInfoPage;
        [SerializeField]
        UpgradeShipPage upgradeShipPage;
        [SerializeField]
        StorePage storePage;
        [SerializeField]
        DraftsTradePage draftsTradePage;
        [SerializeField]
        GameEventPage gameEventPage;

        [SerializeField]
        Page infoPage;

        #endregion

        #region Fields

        /// <summary>
        /// Navigation history, oldest first; the last entry is the page being shown or being
        /// switched to. A page is appended again even when it is already in the list.
        /// </summary>
        List<Page> turnPages = new List<Page>();

        /// <summary>
        /// Null until the first switch completes its first step; SwitchPageCoroutine uses that null
        /// to choose the first-page path, which waits for the scene preloader instead of the page
        /// preloader.
        /// </summary>
        Page currPage;

        /// <summary>
        /// Non-null while a switch runs; ShowNextPage and ShowBackPage refuse to start another
        /// until SwitchPageCoroutine clears it at its end.
        /// </summary>
        Coroutine switchPageCoroutine;

        #endregion

        #region Events

        /// <summary>
        /// Static, so listeners need no reference to this controller; each fires with the page
        /// concerned at the matching step of SwitchPageCoroutine.
        /// </summary>
        public static event System.Action<Page> onPageShowed;
        public static event System.Action<Page> onPageAfterShowed;
        public static event System.Action<Page> onPageBeforeHided;
        public static event System.Action<Page> onPageHided;

        #endregion

        #region MonoBehaviour Methods

        /// <summary>
        /// Subscribes to static events of other managers; the matching unsubscription in OnDisable
        /// keeps a disabled or destroyed controller from still being called.
        /// </summary>
        void OnEnable()
        {
            TimeManager.onReturnFromPause += TimeManager_OnReturnFromPause;
            DataManager.onFreeChestCollected += DataManager_OnFreeChestCollected;
        }

        void OnDisable()
        {
            TimeManager.onReturnFromPause -= TimeManager_OnReturnFromPause;
            DataManager.onFreeChestCollected -= DataManager_OnFreeChestCollected;

            // Menu music is stopped whenever the controller is disabled, such as when the scene is
            // left.
            AudioManager.Instance.StopMusic();
        }

        void Awake()
        {
            // Both top-bar clicks do nothing when their page is already current, so repeated taps
            // do not add the same page to the history again.
            bannerTopBarView.onClicked = () =>
            {
                if (!(currPage is GameEventPage))
                    ShowGameEventPage();
            };

            infoTopBarView.onClicked = () =>
            {
                if (!(currPage is InfoPage))
                    ShowInfoPage();
            };
        }

        IEnumerator Start()
        {
            // Settings must arrive first: every check below reads
            // DataManager.Instance.SettingsInfo. This call keeps retrying until it succeeds.
            yield return ReceivingSettingsInfo();

            // With the API disabled, or later when a bundle update is needed, the start scene is
            // loaded and nothing else in this method runs.
            if (!DataManager.Instance.SettingsInfo.IsApiEnabled)
            {
                SceneController.Instance.LoadScene(E_SceneBuildIndex.Start);
                yield break;
            }

            // On a version mismatch the coroutine ends with the message still open; OK only opens
            // the market URL, so the home page is never shown and SceneController.Instance.Finish
            // is not called.
            if (!AppConfig.CheckAppVersion(DataManager.Instance.SettingsInfo.AppVersion, Application.version))
            {
                MessageWindow messageWindow = WindowManager.Instance.LoadWindow<MessageWindow>();
                messageWindow.onOkButtonClicked += () => {
                    Application.OpenURL("market://details?id=com.example.game#details-reviews");
                };
                messageWindow.Show(Localization.Instance.Get("window_error_title"),
                                   Localization.Instance.Get("error_app_version", DataManager.Instance.SettingsInfo.AppVersion), true);
                yield break;
            }

            if (DataManager.Instance.NeedUpdateBundle)
            {
                SceneController.Instance.LoadScene(E_SceneBuildIndex.Start);
                yield break;
            }

            // The static flag is set before the window opens, so a reload while the message is
            // still shown will not show it a second time.
            if (!string.IsNullOrEmpty(DataManager.Instance.SettingsInfo.SystemMessage) && !IsSystemMessageShowed)
            {
                IsSystemMessageShowed = true;

                MessageWindow messageWindow = WindowManager.Instance.LoadWindow<MessageWindow>();
                messageWindow.onOkButtonClicked += () => {
                    messageWindow.Hide();
                };

                messageWindow.Show(Localization.Instance.Get("window_system_msg_title"),
                                   DataManager.Instance.SettingsInfo.SystemMessage, true);

                // Waits frame by frame until the player closes the window, so the next steps begin
                // only after it is dismissed.
                while (messageWindow.IsActive)
                    yield return null;
            }

            // Shows progress for quests already held in DataManager, before ReceivingDailyQuests
            // below replaces them with the server's list.
            if (DataManager.Instance.DailyQuests != null)
            {
                yield return ShowDailyQuestProgress();
            }

            // Run one after another; ReceivingGameEventCurrent must finish before the reward-info
            // check, which reads the game event it stores.
            yield return SendingFinishMatch();
            yield return ReceivingSeasonCurrent();
            yield return ReceivingSeasonReward();
            yield return ReceivingGetUserGifts();
            yield return ReceivingFreeChestInfo();
            yield return ReceivingDailyQuests();
            yield return ReceivingGameEventCurrent();

            if (DataManager.Instance.NeedLoadGameEventRewardInfos())
                yield return ReceivingGameEventRewardInfos(DataManager.Instance.GameEvent.Id);

            AdsController.Instance.LoadRewardVideo("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
            // The history is empty at this point, so the home page becomes its first entry and
            // takes the first-page path of SwitchPageCoroutine.
            ShowHomePage();
            SceneController.Instance.Finish();
        }

        void Update()
        {
            // Acts only when WindowManager.Instance.TurnCount() returns zero; otherwise Escape is
            // left alone here.
            if (InputHandler.GetKeyUp(KeyCode.Escape) && WindowManager.Instance.TurnCount() == 0)
            {
                // With at least two pages in the history the current page handles Back itself;
                // with only the home page left, a quit confirmation is shown instead.
                if (turnPages.Count > 1)
                {
                    currPage.Back();
                }
                else
                {
                    // OK quits the application; the close button just hides the window.
                    MessageWindow messageWindow = WindowManager.Instance.LoadWindow<MessageWindow>();
                    messageWindow.onOkButtonClicked += () => {
                        Application.Quit();
                    };
                    messageWindow.onCloseButtonClicked += () => {
                        messageWindow.Hide();
                    };
                    messageWindow.Show(Localization.Instance.Get("window_confirm_title"),
                                       Localization.Instance.Get("window_confirm_quit"), true);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when any daily quest, the season or the game event has ended according to
        /// DataManager; the checks run in that order and stop at the first true.
        /// </summary>
        bool NeedRebootScene()
        {
            if (DataManager.Instance.CheckEndedDailyQuest())
                return true;

            if (DataManager.Instance.CheckEndedSeason())
                return true;

            if (DataManager.Instance.CheckEndedGameEvent())
                return true;

            return false;
        }

        /// <summary>
        /// Reloads the start scene, so the whole startup flow in Start runs again, fetching fresh
        /// data.
        /// </summary>
        void RebootScene()
        {
            SceneController.Instance.LoadScene(E_SceneBuildIndex.Start);
        }

        /// <summary>
        /// Send FinishMatch to server.
        /// </summary>
        IEnumerator SendingFinishMatch()
        {
            // Unlike the Receiving methods this is sent once, with no retry.
            Request request = NetworkController.Instance.FinishMatch();

            while (!request.IsDone)
                yield return null;

            // On error it returns silently; the finish-match message appears only when the request
            // succeeds, and Start waits until it is closed.
            if (request.IsError)
                yield break;

            MessageWindow messageWindow = WindowManager.Instance.LoadWindow<MessageWindow>();
            messageWindow.onOkButtonClicked += () => {
                messageWindow.Hide();
            };

            messageWindow.Show(Localization.Instance.Get("window_finish_match_title"),
                               Localization.Instance.Get("window_finish_match_message"), true);

            while (messageWindow.IsActive)
                yield return null;
        }

        /// <summary>
        /// Receive Settings from server and retry until success.
        /// </summary>
        IEnumerator ReceivingSettingsInfo()
        {
            Request request;
            SettingsInfoBody response;

            // Retry loop: each failure shows an error window and, once that closes, a new request
            // is made; the loop ends only on success. The Receiving methods below follow the same
            // pattern.
            while (true)
            {
                request = NetworkController.Instance.GetSettings();

                while (!request.IsDone)
                    yield return null;

                if (!request.IsError)
                {
                    // Response is assigned only on this path, and the break leaves the loop right
                    // after, so the use below always reads a successful response.
                    response = request.GetResponse<SettingsInfoBody>();
                    break;
                }

                // The close button hides the window; the loop then waits for IsActive to turn
                // false before retrying.
                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }

            DataManager.Instance.SetSettingsInfo(response.data.ToSettingsInfo());
        }

        /// <summary>
        /// Walks the stored quests in dictionary order and shows one window at a time, waiting for
        /// each to close before the next.
        /// </summary>
        IEnumerator ShowDailyQuestProgress()
        {
            foreach (KeyValuePair<int, DailyQuest> pair in DataManager.Instance.DailyQuests)
            {
                if (pair.Value.NeedShow)
                {
                    DailyQuestWindow dailyQuestWindow = WindowManager.Instance.LoadWindow<DailyQuestWindow>();
                    dailyQuestWindow.Show(pair.Value);

                    while (dailyQuestWindow.IsActive)
                        yield return null;

                    // Marked as shown only after its window closes.
                    pair.Value.Shown();
                }
            }
        }

        /// <summary>
        /// Receive CurrentSeason from server and retry until success.
        /// </summary>
        IEnumerator ReceivingSeasonCurrent()
        {
            Request request;
            SeasonBody response;

            while (true)
            {
                request = NetworkController.Instance.GetSeasonCurrent();

                while (!request.IsDone)
                    yield return null;

                if (!request.IsError)
                {
                    response = request.GetResponse<SeasonBody>();
                    break;
                }

                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }

            DataManager.Instance.SetSeason(response.data.season.ToSeason());
        }

        /// <summary>
        /// Receive SeasonReward from server and retry until success.
        /// </summary>
        IEnumerator ReceivingSeasonReward()
        {
            Request request;
            SeasonRewardBody response;

            while (true)
            {
                request = NetworkController.Instance.GetSeasonReward();

                while (!request.IsDone)
                    yield return null;

                if (!request.IsError)
                {
                    response = request.GetResponse<SeasonRewardBody>();
                    break;
                }

                // Response code 623 ends the method without a retry or an error window, and no
                // season reward is stored.
                if (request.ResponseCode == 623)
                    yield break;

                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }

            DataManager.Instance.SetSeasonReward(response.data.ToSeasonReward());
        }

        /// <summary>
        /// Receive UserGifts from server and retry until success.
        /// </summary>
        IEnumerator ReceivingGetUserGifts()
        {
            Request request;
            UserGiftsBody response;

            while (true)
            {
                request = NetworkController.Instance.GetUserGifts();

                while (!request.IsDone)
                    yield return null;

                if (!request.IsError)
                {
                    response = request.GetResponse<UserGiftsBody>();
                    break;
                }

                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }

            // When the server sends no gifts, SetGifts is skipped and whatever gifts DataManager
            // already held stay in place.
            if (response.data.gifts != null)
                DataManager.Instance.SetGifts(response.data.gifts.ToGifts());
        }

        IEnumerator ReceivingFreeChestInfo()
        {
            Request request;
            UserFreeChestInfoBody response;

            while (true)
            {
                request = NetworkController.Instance.GetUserFreeChestInfo();

                while (!request.IsDone)
                    yield return null;

                if (!request.IsError)
                {
                    response = request.GetResponse<UserFreeChestInfoBody>();
                    break;
                }

                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }

            DataManager.Instance.SetFreeChestInfo(response.data.ToFreeChestInfo());
        }

        /// <summary>
        /// Receive DailyQuests from server and retry until success.
        /// </summary>
        IEnumerator ReceivingDailyQuests()
        {
            Request request;
            DailyQuestsBody response;

            while (true)
            {
                request = NetworkController.Instance.GetDailyQuests();

                while (!request.IsDone)
                    yield return null;

                if (!request.IsError)
                {
                    response = request.GetResponse<DailyQuestsBody>();
                    break;
                }

                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }

            // Stores the quests together with the server's change_available value in one call.
            DataManager.Instance.SetDailyQuests(response.data.daily_quests.ToDailyQuests(),
                                                response.data.change_available);
        }

        IEnumerator ReceivingGameEventCurrent()
        {
            Request request;
            GameEventBody response;

            while (true)
            {
                request = NetworkController.Instance.GetGameEventCurrent();

                while (!request.IsDone)
                    yield return null;

                if (!request.IsError)
                {
                    response = request.GetResponse<GameEventBody>();
                    break;
                }

                // Response code 640 clears the stored game event to null and ends without an error
                // window, so pages with the banner bar then show the info bar.
                if (request.ResponseCode == 640)
                {
                    DataManager.Instance.SetGameEvent(null);
                    yield break;
                }

                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }

            DataManager.Instance.SetGameEvent(response.data.game_event.ToGameEvent());
        }

        /// <summary>
        /// Takes the id of the game event just stored by ReceivingGameEventCurrent; Start calls it
        /// only when DataManager reports the reward infos need loading.
        /// </summary>
        IEnumerator ReceivingGameEventRewardInfos(int gameEventId)
        {
            Request request;
            GameEventRewardsInfoBody response;

            while (true)
            {
                request = NetworkController.Instance.GetGameEventRewardInfos(gameEventId);

                while (!request.IsDone)
                    yield return null;

                if (!request.IsError)
                {
                    response = request.GetResponse<GameEventRewardsInfoBody>();
                    break;
                }

                ErrorWindow errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

                while (errorWindow.IsActive)
                    yield return null;
            }

            DataManager.Instance.SetGameEventRewardInfos(response.data.rewards_info.ToGameEventRewardInfos());
        }

        /// <summary>
        /// Callbacks are assigned, not added, on every visit, so each page holds exactly one
        /// handler per button and repeat visits do not stack handlers.
        /// </summary>
        void ShowHomePage()
        {
            homePage.onAttackButtonClicked = ShowSearchOpponentPage;
            homePage.onGallaryShipsButtonClicked = ShowGallaryShipsPage;
            homePage.onGallaryChestsButtonClicked = ShowGallaryChestsPage;
            homePage.onStoreButtonClicked = ShowStorePage;
            homePage.onGameEventButtonClicked = ShowGameEventPage;
            ShowNextPage(homePage);
        }

        void ShowSearchOpponentPage()
        {
            // A search is not started on stale data: if a quest, season or event has ended, the
            // start scene reloads instead.
            if (NeedRebootScene())
            {
                RebootScene();
                return;
            }

            // Finding an opponent loads the game scene directly; cancelling goes back through the
            // history.
            searchOpponentPage.onOpponentFound = () => {
                SceneController.Instance.LoadScene(E_SceneBuildIndex.Game);
            };
            searchOpponentPage.onSearchOpponentCanceled = ShowBackPage;
            ShowNextPage(searchOpponentPage);
        }

        void ShowGallaryChestsPage()
        {
            gallaryChestsPage.onBackButtonClicked = ShowBackPage;
            gallaryChestsPage.onBuyButtonClicked = ShowStorePage;
            ShowNextPage(gallaryChestsPage);
        }

        void ShowGallaryShipsPage()
        {
            gallaryShipsPage.onBackButtonClicked = ShowBackPage;
            gallaryShipsPage.onInfoButtonClicked = ShowShipInfoPage;
            ShowNextPage(gallaryShipsPage);
        }

        /// <summary>
        /// The ship key is set before the page is shown, so the page has it when Show runs.
        /// </summary>
        void ShowShipInfoPage(int shipKey)
        {
            shipInfoPage.ShipKey = shipKey;
            shipInfoPage.onBackButtonClicked = ShowBackPage;
            shipInfoPage.onUpgradeButtonClicked = ShowUpgradeShipPage;
            ShowNextPage(shipInfoPage);
        }

        void ShowUpgradeShipPage(int shipKey)
        {
            upgradeShipPage.ShipKey = shipKey;
            upgradeShipPage.onBackButtonClicked = ShowBackPage;
            upgradeShipPage.onDraftsButtonClicked = ShowDraftsTradePage;
            ShowNextPage(upgradeShipPage);
        }

        void ShowStorePage()
        {
            storePage.onBackButtonClicked = ShowBackPage;
            ShowNextPage(storePage);
        }

        /// <summary>
        /// Defaults of 0 and 1 apply when no arguments are passed; the values are set on the page
        /// before it is shown.
        /// </summary>
        void ShowDraftsTradePage(int draftTypeId = 0, int count = 1)
        {
            draftsTradePage.CurrDraftTypeId = draftTypeId;
            draftsTradePage.Count = count;
            draftsTradePage.onBackButtonClicked = ShowBackPage;
            ShowNextPage(draftsTradePage);
        }

        void ShowGameEventPage()
        {
            gameEventPage.onBackButtonClicked = ShowBackPage;
            ShowNextPage(gameEventPage);
        }

        void ShowInfoPage()
        {
            infoPage.onBackButtonClicked = ShowBackPage;
            ShowNextPage(infoPage);
        }

        /// <summary>
        /// A refused request is not added to the history, so turnPages stays in step with what is
        /// on screen.
        /// </summary>
        void ShowNextPage(Page page)
        {
            if (switchPageCoroutine != null)
            {
                Debug.LogWarning("you can not switch the page until the previous one is over");
                return;
            }

            // Appended before the coroutine starts, so the list already ends with the target page
            // while the switch runs.
            turnPages.Add(page);
            switchPageCoroutine = StartCoroutine(SwitchPageCoroutine(page));
        }

        /// <summary>
        /// Requires at least two history entries; Count - 2 is the page before the current one.
        /// </summary>
        void ShowBackPage()
        {
            if (switchPageCoroutine != null)
            {
                Debug.LogWarning("you can not switch the page until the previous one is over");
                return;
            }
                
            // Example: with history [Home, Gallery, ShipInfo] this switches to Gallery (index 1)
            // and then removes ShipInfo (index 2), leaving [Home, Gallery]. The target is taken
            // before the removal, so the order of these two lines matters.
            switchPageCoroutine = StartCoroutine(SwitchPageCoroutine(turnPages[turnPages.Count - 2]));
            turnPages.RemoveRange(turnPages.Count - 1, 1);
        }

        /// <summary>
        /// Switches from currPage to nextPage, raising onPageBeforeHided, onPageHided, onPageShowed
        /// and onPageAfterShowed in that order around the page's own calls; the first page raises
        /// only the shown pair.
        /// </summary>
        IEnumerator SwitchPageCoroutine(Page nextPage)
        {
            // First page of the scene: there is nothing to hide, so no page preloader is used.
            if (currPage == null)
            {
                currPage = nextPage;
                currPage.Show();
				if (onPageShowed != null)
					onPageShowed(currPage);

				//set bg
				if (nextPage is HomePage) {
					homeBgGO.SetActive (true);
					otherBgGO.SetActive (false);
				} else {
					homeBgGO.SetActive (false);
					otherBgGO.SetActive (true);
				}

                if (currPage.IsShowTopBar)
                    topBarView.Show();
                else
                    topBarView.Hide();

                // Both bar views are hidden first so at most one of them ends up visible: the
                // game-event banner when an event is stored, otherwise the info bar.
                bannerTopBarView.Hide();
                infoTopBarView.Hide();

                if (currPage.IsShowBannerTopBar)
                {
                    if (DataManager.Instance.GameEvent != null)
                        bannerTopBarView.Show();
                    else
                        infoTopBarView.Show();
                }

                // AfterShow for the first page waits until the scene controller raises
                // onPreloaderHided.
                yield return WaitScenePreloaderHided();

                currPage.AfterShow();
				if (onPageAfterShowed != null)
					onPageAfterShowed(currPage);
			}
            else
            {
                // Later switches cover the change with the page preloader window.
                PagePreloaderWindow pagePreloaderWindow = WindowManager.Instance.LoadWindow<PagePreloaderWindow>();
                pagePreloaderWindow.Show();

                // BeforeHide runs while the preloader is still animating in; the old page is
                // hidden only after that animation ends, so the swap happens behind the preloader.
                currPage.BeforeHide();
				if (onPageBeforeHided != null)
					onPageBeforeHided(currPage);

                while (pagePreloaderWindow.IsAnimation)
                    yield return null;

                currPage.Hide();
				if (onPageHided != null) 
					onPageHided(currPage);
                    
                currPage = nextPage;
                currPage.Show();
				if (onPageShowed != null)
					onPageShowed(currPage);

				//set bg
				if (nextPage is HomePage) {
					homeBgGO.SetActive (true);
					otherBgGO.SetActive (false);
				} else {
					homeBgGO.SetActive (false);
					otherBgGO.SetActive (true);
				}

                if (currPage.IsShowTopBar)
                    topBarView.Show();
                else
                    topBarView.Hide();
                
                bannerTopBarView.Hide();
                infoTopBarView.Hide();

                if (currPage.IsShowBannerTopBar)
                {
                    if (DataManager.Instance.GameEvent != null)
                        bannerTopBarView.Show();
                    else
                        infoTopBarView.Show();
                }

                // The preloader is hidden only after the new page, background and bars are set,
                // and AfterShow runs once its hide animation has finished.
                pagePreloaderWindow.Hide();

                while (pagePreloaderWindow.IsAnimation)
                    yield return null;

                currPage.AfterShow();
				if (onPageAfterShowed != null)
					onPageAfterShowed(currPage);
			}

            // Cleared last, so no new switch can start until the page is fully shown.
            switchPageCoroutine = null;
        }

        /// <summary>
        /// Waits for one onPreloaderHided event: a captured local flag is set by the handler and
        /// polled each frame, and the handler is removed once it fires.
        /// </summary>
        IEnumerator WaitScenePreloaderHided()
        {
            bool isComplete = false;
            System.Action onPreloaderHided = () => {
                isComplete = true;
            };

            SceneController.onPreloaderHided += onPreloaderHided;
            while (!isComplete)
                yield return null;

            SceneController.onPreloaderHided -= onPreloaderHided;
        }

        #endregion

        #region Events Methods

        /// <summary>
        /// On return from pause, the scene reloads if a quest, season or event ended meanwhile;
        /// otherwise nothing changes.
        /// </summary>
        void TimeManager_OnReturnFromPause()
        {
            if (NeedRebootScene())
            {
                RebootScene();
            }
        }

        void DataManager_OnFreeChestCollected()
        {
            // Refreshes free-chest info in its own coroutine, with the same retry-until-success
            // behaviour as during startup.
            StartCoroutine(ReceivingFreeChestInfo());
        }

        #endregion
    }
}
