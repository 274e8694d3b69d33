/*
 * Runs the opponent search screen. Show resets the view with the local player's card and a
 * preloader, and AfterShow starts a coroutine that loads settings and checks the API switch, the
 * app version, the bundle update and the match switch. It then either builds an event boss match
 * or requests a new match and polls for an opponent. Network helpers are coroutines that wait on
 * the request and report through callbacks, and their error paths end in StopAndBack. The cancel
 * button only sets the shared isSkipped flag, which the polling loop reads.
 */
using System;
using System.Collections;
using Lanvedex.Menu.SearchOpponent;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using Lanvedex.UI;
using Lanvedex.Window;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu
{
	public class SearchOpponentPage : Page
	{
		/// <summary>
		/// Raised after the opponent animation finishes, once the match has been stored in
		/// DataManager.
		/// </summary>
		public Action onOpponentFound;
		/// <summary>
		/// Raised by StopAndBack, after every coroutine on this page has been stopped.
		/// </summary>
		public Action onSearchOpponentCanceled;

		[SerializeField]
		private PlayerInfoView opponentInfoViewPrefab;

		[SerializeField]
		private BossInfoView bossInfoViewPrefab;

		[Space]
		[SerializeField]
		private PlayerInfoView playerInfoView;

		[SerializeField]
		private Transform opponentInfoContainer;

		[SerializeField]
		private GameObject statusTextGO;

		[SerializeField]
		private PreloaderView preloaderView;

		[SerializeField]
		private GameObject tipsGO;

		[SerializeField]
		private Button cancelButton;

		[SerializeField]
		private Animator animator;

		protected override void Start()
		{
			base.Start();
			cancelButton.onClick.AddListener(cancelButton_OnClick);
		}

		public override void Show()
		{
			base.Show();
			SingletonMonoBehaviour<AudioManager>.Instance.ChangeMusic("Music/SearchOpponent", true);

			// Keeps the animator off until ShowOpponent enables it, because ShowOpponent waits for
			// it to become disabled again.
			animator.enabled = false;
			// Stored in a field so that CreateMatch and CreateMatch3EventMatch in
			// AfterShowCoroutine can use it, so Show must run before AfterShow.
			playerInfo = new PlayerInfo(
				Singleton<DataManager>.Instance.UserInfo.Nickname,
				Singleton<DataManager>.Instance.UserInfo.IsLegendAchievement,
				Singleton<DataManager>.Instance.Season.Rank,
				Singleton<DataManager>.Instance.CurrShip.Key,
				Singleton<DataManager>.Instance.CurrShip.Level,
				Singleton<DataManager>.Instance.CurrShip.CurrSkin.TypeId
			);
			playerInfoView.Init(playerInfo);
			// Clears any opponent or boss card left from an earlier search before a new one is
			// added.
			foreach (Transform child in opponentInfoContainer)
			{
				Destroy(child.gameObject);
			}

			preloaderView.Show(Singleton<Localization>.Instance.Get("search_opponent_search"));

			statusTextGO.SetActive(false);
			tipsGO.SetActive(true);

			// Stays hidden until a match id exists, so isSkipped cannot be set before the polling
			// loop starts.
			cancelButton.gameObject.SetActive(false);
		}

		public override void AfterShow()
		{
			base.AfterShow();
			StartCoroutine(AfterShowCoroutine());
		}

		public override void Hide()
		{
			base.Hide();
			SingletonMonoBehaviour<AudioManager>.Instance.ChangeMusic("Music/Menu", true);
		}

		private IEnumerator AfterShowCoroutine()
		{
			// ReceivingSettingsInfo only returns after a successful response, so the checks below
			// read fresh settings.
			yield return ReceivingSettingsInfo();

			if (Singleton<DataManager>.Instance.SettingsInfo.IsApiEnabled == false)
			{
				SingletonMonoBehaviour<SceneController>.Instance.LoadScene(E_SceneBuildIndex.Start, true, false, true);
				yield break;
			}

			if (AppConfig.CheckAppVersion(Singleton<DataManager>.Instance.SettingsInfo.AppVersion, Application.version) == false)
			{
				var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
				messageWindow.onOkButtonClicked += () =>
				{
					Application.OpenURL("market://details?id=com.example.app" + "#details-reviews");
				};
				messageWindow.Show(
					Singleton<Localization>.Instance.Get("window_error_title"),
					Singleton<Localization>.Instance.Get("error_app_version", Singleton<DataManager>.Instance.SettingsInfo.AppVersion),
					true
				);
				yield break;
			}

			if (Singleton<DataManager>.Instance.NeedUpdateBundle == true)
			{
				SingletonMonoBehaviour<SceneController>.Instance.LoadScene(E_SceneBuildIndex.Start, true, false, true);
				yield break;
			}

			if (Singleton<DataManager>.Instance.SettingsInfo.IsMatchEnabled == false)
			{
				var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
				messageWindow.onOkButtonClicked += () =>
				{
					messageWindow.Hide(false);
					StopAndBack();
				};
				messageWindow.Show(
					Singleton<Localization>.Instance.Get("window_system_msg_title"),
					Singleton<Localization>.Instance.Get("window_match_enabled", Singleton<DataManager>.Instance.SettingsInfo.AppVersion),
					true
				);
				yield break;
			}

			var gameEvent = Singleton<DataManager>.Instance.GameEvent;
			// If the event item request fails, gameEventItem stays null and the flow falls through
			// to a normal match search.
			if (gameEvent != null && Singleton<DataManager>.Instance.UserInfo.TutorialSettings.IsEndHelpNewbie == true)
			{
				GameEventItem gameEventItem = null;
				yield return SendingCreateGameEventItem(
					gameEvent.Id,
					(value) => {
						gameEventItem = value;
					}
				);

				if (gameEventItem != null)
				{
					var botInfo = new PlayerInfo(
						GameEventResources.GetNickname(gameEventItem.GameEventId, gameEventItem.Difficulty),
						false,
						null,
						gameEventItem.BotInfo.ShipTypeId,
						gameEventItem.BotInfo.ShipLevel,
						gameEventItem.BotInfo.SkinTypeId
					);
					Singleton<DataManager>.Instance.CreateMatch3EventMatch(gameEventItem, playerInfo, botInfo);

					var bossInfoView = Instantiate(bossInfoViewPrefab, opponentInfoContainer);
					bossInfoView.transform.localPosition = Vector3.zero;
					bossInfoView.transform.localScale = Vector3.one;
					bossInfoView.Init(gameEventItem);
					SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/BattleStart");
					// ShowOpponent does not return until the animator is disabled, so
					// onOpponentFound fires only after the animation ends.
					yield return ShowOpponent();
					onOpponentFound?.Invoke();
					yield break;
				}
			}

			// On failure SendingNewMatch calls StopAndBack, which stops this coroutine as well, so
			// the loop below never runs with the default 0.
			int newMatchId = 0;
			yield return SendingNewMatch(
				(value) => { newMatchId = value; },
				StopAndBack
			);

			cancelButton.gameObject.SetActive(true);
			while (true)
			{
				// Reset on each pass so that a cancel press from the previous round does not end
				// the next poll at once.
				isSkipped = false;

				PlayerInfo opponentInfo = null;
				yield return SendingSearchOpponent(
					newMatchId,
					(value) => { opponentInfo = value; },
					StopAndBack
				);

				// If isSkipped is still false, SendingSearchOpponent ended by delivering an
				// opponent. Its error path stops this coroutine through StopAndBack.
				if (isSkipped == false)
				{
					Singleton<DataManager>.Instance.CreateMatch(newMatchId, playerInfo, opponentInfo);

					var opponentInfoView = Instantiate(opponentInfoViewPrefab, opponentInfoContainer);
					opponentInfoView.transform.localPosition = Vector3.zero;
					opponentInfoView.transform.localScale = Vector3.one;
					opponentInfoView.Init(opponentInfo);
					yield return ShowOpponent();
					onOpponentFound?.Invoke();
					yield break;
				}

				// After a cancel press the match is cancelled on the server. A true result sends
				// the loop back to poll the same match again, and false leaves the page.
				bool isOpponentFound = false;
				yield return SendingCancelMatch(
					newMatchId,
					(value) => { isOpponentFound = value; },
					StopAndBack
				);

				if (isOpponentFound == true)
				{
					continue;
				}

				StopAndBack();
				yield break;
			}
		}

		private IEnumerator ShowOpponent()
		{
			statusTextGO.SetActive(true);
			
			animator.enabled = true;
			// Layer -1 and normalized time 0 restart the state from its first frame. Update(0f)
			// applies that pose in the same frame.
			animator.Play(showOpponentHash, -1, 0f);
			animator.Update(0f);

			// OnEndShowOpponentAnimation disables the animator, which ends this wait.
			while (animator.enabled)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Retries with no limit. After each failure it shows an error window and waits until that
		/// window is no longer active before sending the request again.
		/// </summary>
		private IEnumerator ReceivingSettingsInfo()
		{
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetSettings();
				while (request.IsDone == false)
				{
					yield return null;
				}

				if (request.IsError == false)
				{
					break;
				}

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);

				while (errorWindow.IsActive == true)
				{
					yield return null;
				}
			}

			var responseBody = request.GetResponse<SettingsInfoBody>();
			Singleton<DataManager>.Instance.SetSettingsInfo(responseBody.data.ToSettingsInfo());
		}

		/// <summary>
		/// On error the callback is not invoked, so the caller's variable keeps its null value.
		/// </summary>
		private IEnumerator SendingCreateGameEventItem(int gameEventId, Action<GameEventItem> success)
		{
			var request = SingletonMonoBehaviour<NetworkController>.Instance.CreateGameEventItem(gameEventId);
			while (request.IsDone == false)
			{
				yield return null;
			}

			if (request.IsError == false)
			{
				var responseBody = request.GetResponse<GameEventItemBody>();
				success?.Invoke(responseBody.data.event_item.ToGameEventItem());
			}
		}

		private IEnumerator SendingNewMatch(Action<int> success, Action error)
		{
			var request = SingletonMonoBehaviour<NetworkController>.Instance.NewMatch();
			while (request.IsDone == false)
			{
				yield return null;
			}

			if (request.IsError == true)
			{
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
				// The error window has to close before error runs, because StopAndBack stops all
				// coroutines, this one included.
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);

				while (errorWindow.IsActive == true)
				{
					yield return null;
				}
				error?.Invoke();
				yield break;
			}

			var responseBody = request.GetResponse<MatchNewBody>();
			success?.Invoke(responseBody.data.match_id);
		}

		/// <summary>
		/// Code 614 is retried every 2 seconds. If isSkipped is set, the method returns without
		/// calling either callback, but a cancel press is only noticed after the next 614 response.
		/// </summary>
		private IEnumerator SendingSearchOpponent(int matchId, Action<PlayerInfo> success, Action error)
		{
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetMatchOpponent(matchId);
				while (request.IsDone == false)
				{
					yield return null;
				}

				if (request.IsError == false)
				{
					break;
				}

				if (request.ResponseCode == 614)
				{
					if (isSkipped == true)
					{
						yield break;
					}
					// Real-time wait, so the polling interval is not affected by Time.timeScale.
					yield return new WaitForSecondsRealtime(2f);
					continue;
				}

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);

				while (errorWindow.IsActive == true)
				{
					yield return null;
				}
				error?.Invoke();
				yield break;
			}

			var responseBody = request.GetResponse<MatchOpponentBody>();
			success?.Invoke(responseBody.data.opponent.ToPlayerInfo());
		}

		/// <summary>
		/// There are three outcomes. Success reports false, code 310 reports true, and any other
		/// error shows a window and then calls error.
		/// </summary>
		private IEnumerator SendingCancelMatch(int matchId, Action<bool> opponentFound, Action error)
		{
			var request = SingletonMonoBehaviour<NetworkController>.Instance.CancelMatch(matchId);
			while (request.IsDone == false)
			{
				yield return null;
			}

			if (request.IsError == true)
			{
				if (request.ResponseCode != 310)
				{
					var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
					errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
					errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);

					while (errorWindow.IsActive == true)
					{
						yield return null;
					}
					error?.Invoke();
				}
				else
				{
					opponentFound?.Invoke(true);
				}
			}
			else
			{
				opponentFound?.Invoke(false);
			}
		}

		/// <summary>
		/// Does not stop the search directly. The cancel request is sent once the current poll
		/// returns code 614 and sees the flag.
		/// </summary>
		private void cancelButton_OnClick()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
			cancelButton.gameObject.SetActive(false);
			isSkipped = true;
		}

		/// <summary>
		/// Disabling the animator releases the wait loop in ShowOpponent. It also hides the search
		/// UI and the cancel button.
		/// </summary>
		private void OnEndShowOpponentAnimation()
		{
			animator.enabled = false;
			preloaderView.Hide();
			tipsGO.SetActive(false);
			cancelButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// StopAllCoroutines also stops AfterShowCoroutine when it is called from one of its nested
		/// helpers, so no code after that call runs.
		/// </summary>
		private void StopAndBack()
		{
			StopAllCoroutines();
			onSearchOpponentCanceled?.Invoke();
		}

		/// <summary>
		/// Written by the cancel button and read by the polling loop and SendingSearchOpponent.
		/// </summary>
		private bool isSkipped;
		private PlayerInfo playerInfo;
		/// <summary>
		/// The state hash is computed once per instance and passed to Animator.Play.
		/// </summary>
		private int showOpponentHash = Animator.StringToHash("ShowOpponentAnimation");
	}
}
