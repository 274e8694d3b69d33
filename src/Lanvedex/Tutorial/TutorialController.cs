/*
 * Drives the tutorial from game events. While enabled, it listens to static data, window and menu
 * events. The first user-info event initializes it once from that user's tutorial settings: it
 * disables itself if every step is done, otherwise it creates a TutorialProcess prefab that
 * survives scene loads. Later events check settings flags, star counts or lost matches before
 * asking the process to show a step. Each completed step updates the settings and sends them to
 * the server through a coroutine.
 */
using System.Collections;
using Lanvedex.Menu;
using Lanvedex.Network;
using Lanvedex.UI;
using Lanvedex.Window;
using UnityEngine;

namespace Lanvedex.Tutorial
{
	public class TutorialController : MonoBehaviour
	{
        /// <summary>
        /// At 5 or more total stars, showing the home page offers the end-of-newbie help.
        /// </summary>
        const int NEWBIE_RANK = 5;
        /// <summary>
        /// The upgrade-ship hint appears on the home page once MatchesLost reaches 2.
        /// </summary>
        const int MATCHES_LOST_LIMIT = 2;

        /// <summary>
        /// Makes Init run only once, so later user-info events are ignored even if they carry
        /// different settings.
        /// </summary>
        bool isInit = false;
		TutorialSettings tutorialSettings;
		TutorialProcess tutorialProcess;

        void OnEnable()
		{
			DataManager.onUserInfoChenged += DataManager_OnUserInfoChenged;
			DataManager.onShipCreated     += DataManager_OnShipCreated;
			DataManager.onShipUpgraded     += DataManager_OnShipUpgraded;
			WindowManager.onWindowLoaded += WindowManager_OnWindowLoaded;

			MenuController.onPageShowed += MenuController_OnPageShowed;
			MenuController.onPageShowed += MenuController_OnPageShowedUpgradeShip;
		}

		void OnDisable()
		{
			DataManager.onUserInfoChenged -= DataManager_OnUserInfoChenged;
			DataManager.onShipCreated     -= DataManager_OnShipCreated;
			DataManager.onShipUpgraded     -= DataManager_OnShipUpgraded;
			WindowManager.onWindowLoaded -= WindowManager_OnWindowLoaded;

			MenuController.onPageShowed -= MenuController_OnPageShowed;
			MenuController.onPageShowed -= MenuController_OnPageShowedUpgradeShip;
		}

		void Init(TutorialSettings tutorialSettings)
		{
			if (isInit)
			{
				return;
			}
			isInit = true;

			// Setting enabled to false runs OnDisable, which removes every handler, and
			// tutorialSettings stays null.
			if (tutorialSettings.IsAllCompleted)
			{
				enabled = false;
				return;
			}

			this.tutorialSettings = tutorialSettings;

			tutorialProcess = GameObject.Instantiate<TutorialProcess>(Resources.Load<TutorialProcess>("Tutorial/TutorialProcess"));

			// Skipping and completing the main tutorial both record the status, start the newbie
			// help and send the settings.
			tutorialProcess.onMainTutorialSkipped += () =>
			{
				tutorialSettings.SetMainStatus(E_TutorialStatus.Skipped);
				tutorialProcess.ShowHelpNewbie();
                StartCoroutine(SendingTutorialSettings());
			};
			tutorialProcess.onMainTutorialCompleted += () =>
			{
				tutorialSettings.SetMainStatus(E_TutorialStatus.Completed);
				tutorialProcess.ShowHelpNewbie();
                StartCoroutine(SendingTutorialSettings());
			};
			tutorialProcess.onEndHelpNewbieCompleted += () =>
			{
				tutorialSettings.CompleteHelpNewbie();
                StartCoroutine(SendingTutorialSettings());
			};
			// The ship-created and ship-upgraded handlers call this same method, so creating or
			// upgrading a ship outside the tutorial also completes this step.
			tutorialProcess.onUpgradeShipCompleted += CompleteUpgadeShip;
			tutorialProcess.onChestWithSkinCompleted += () =>
			{
				tutorialSettings.CompleteChestWithSkin();
                StartCoroutine(SendingTutorialSettings());
			};
			tutorialProcess.Init();

            // Only a user with no main status yet sees the main tutorial; skipped or completed
            // users go straight to the event-driven hints.
            if (tutorialSettings.MainStatus == E_TutorialStatus.None)
			{
				tutorialProcess.ShowMainTutorial();
			}

			DontDestroyOnLoad(tutorialProcess.gameObject);
		}

		void CompleteUpgadeShip()
		{
			tutorialSettings.CompleteUpgadeShip();
			StartCoroutine(SendingTutorialSettings());
		}

        /// <summary>
        /// Polls the request once per frame. On error it shows an ErrorWindow and waits until that
        /// window is no longer active. The settings are not sent again.
        /// </summary>
        IEnumerator SendingTutorialSettings()
        {
            var request = NetworkController.Instance.SetTutorialSettings(tutorialSettings.ToTutorialSettings());
            while (!request.IsDone)
            {
                yield return null;
            }

            if (request.IsError)
            {
                var errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () =>
                {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0, false);
                while (errorWindow.IsActive)
                {
                    yield return null;
                }
            }
        }

        void DataManager_OnUserInfoChenged(UserInfo value)
		{
			Init(value.TutorialSettings);
		}

		void DataManager_OnShipCreated(Ship obj)
		{
			// A null value means Init has not run or everything was already completed. The flag
			// check keeps the step from being completed and sent twice.
			if (tutorialSettings == null || tutorialSettings.IsUpgadeShip)
			{
				return;
			}
			CompleteUpgadeShip();
		}

        void DataManager_OnShipUpgraded(Ship obj)
        {
            if (tutorialSettings == null || tutorialSettings.IsUpgadeShip)
            {
                return;
            }
            CompleteUpgadeShip();
        }

		void WindowManager_OnWindowLoaded(Window.Window value)
		{
			// Only an OpenChestWindow can trigger the chest-with-skin step.
			if (!(value is OpenChestWindow))
			{
				return;
			}

			if (tutorialSettings == null || tutorialSettings.IsChestWithSkin)
			{
				return;
			}

			tutorialProcess.ShowChestWithSkin();
		}

		void MenuController_OnPageShowed(UI.Page obj)
		{
			if (!(obj is HomePage))
			{
				return;
			}

			//если ранг > Новичок
			if (DataManager.Instance.Season.Rank.TotalStars < NEWBIE_RANK)
			{
				return;
			}

			if (tutorialSettings == null || tutorialSettings.IsEndHelpNewbie)
			{
				return;
			}

			tutorialProcess.ShowEndHelpNewbie();
		}

		void MenuController_OnPageShowedUpgradeShip(UI.Page obj)
		{
			if (!(obj is HomePage))
			{
				return;
			}

            //если игроки проиграл 2 раза
            if (StatisticsManager.Instance.MatchesLost < MATCHES_LOST_LIMIT)
            {
                return;
            }

            if (tutorialSettings == null || tutorialSettings.IsUpgadeShip)
			{
				return;
			}

			tutorialProcess.ShowUpgradeShip();
		}
	}
}
