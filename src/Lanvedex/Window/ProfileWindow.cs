/*
 * Profile screen with actions to change the nickname, open the privacy policy, share an invite
 * link and link a social account. Each action starts from a button handler. Most run as coroutines
 * that show a loading window, poll a network or SDK call once per frame, then report through error
 * or message windows. Linking a social account chains three steps: SDK sign-in, a server call to
 * attach the account, and an optional email upload. Local user data is updated only after the
 * server answers. UpdateData decides which buttons are usable; it runs on Show and after a
 * successful link.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window {
	public class ProfileWindow : Window {

		[SerializeField]
		private Button nicknameButton;
		[SerializeField]
		private Button privacyPolicyButton;
		[SerializeField]
		private Button inviteFriendButton;
		[SerializeField]
		private Button socialButton;



		protected override void Start () {
			base.Start ();

			nicknameButton.onClick.AddListener (nicknameButton_OnClick);
			privacyPolicyButton.onClick.AddListener (privacyPolicyButton_OnClick);
			inviteFriendButton.onClick.AddListener (inviteFriendButton_OnClick);
			socialButton.onClick.AddListener (socialButton_OnClick);
		}

		public override void Show (bool animation = true) {
			base.Show (animation);

			UpdateData ();
		}

		private void UpdateData () {
			// Invite is usable only while the link service is available.
			inviteFriendButton.interactable = SingletonMonoBehaviour<DynamicLinkManager>.Instance.IsAvailable;
			// The social button works only while no social account is linked, so it turns off
			// after a successful link.
			socialButton.interactable = Singleton<DataManager>.Instance.UserInfo.SocialType == E_SocialType.None;
		}
		
		
		/// <summary>
		/// The local nickname changes only after the server succeeds. On error, the error window
		/// simply closes and the old name stays.
		/// </summary>
		private IEnumerator SendingSetUserNickname (string nickname) {
			var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow> ();
			loadingWindow.Show ();

            var request = SingletonMonoBehaviour<Network.NetworkController>.Instance.SetUserNickname(nickname);
			while (!request.IsDone) {
				yield return null;
			}

			loadingWindow.Hide ();

			if (request.IsError) {
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow> ();
				errorWindow.onCloseButtonClicked += () => {
					errorWindow.Hide ();
				};
				errorWindow.Show (request.ResponseCode, request.ResponseMessage);
			} else {
				Singleton<DataManager>.Instance.ChangeUserNickname (nickname);

                var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                messageWindow.onOkButtonClicked += () =>
                {
                    messageWindow.Hide();
                };
                // The trailing false turns off the animation. Only an OK button appears, because
                // no close handler is attached.
                messageWindow.Show(Singleton<Localization>.Instance.Get("window_change_nickname_success_title"),
                    Singleton<Localization>.Instance.Get("window_change_nickname_success_message", nickname), false);
			}
		}

		private IEnumerator AddSocial () {
			SocialHandler.User socialUser = null;
			// Waits for the nested sign-in coroutine. The callbacks copy its result into
			// socialUser, which stays null on failure.
			yield return AuthorizationUser ((value) => {
				socialUser = value;
			}, (code, message) => {
				socialUser = null;
			});

			if (socialUser == null)
			{
                var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () =>
                {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(100, "Authorisation error");

				yield break;
			}

			Network.Response.Body responseBody = null;
			yield return ReceivingAddSocialToUser (socialUser.SocialType, socialUser.Id, (value) =>
			{
				responseBody = value;
			});

			// A body code of 604 leads to a confirm prompt instead of linking. OK logs out and
			// loads the start scene; cancel just closes the prompt.
			if (responseBody.code == 604)
			{
				Hide ();

                var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                messageWindow.onOkButtonClicked += () =>
                {
					messageWindow.Hide(false);

					Singleton<DataManager>.Instance.Logout();
					SingletonMonoBehaviour<SceneController>.Instance.LoadScene(E_SceneBuildIndex.Start);
                };
                messageWindow.onCloseButtonClicked += () =>
                {
					messageWindow.Hide ();
                };
                messageWindow.Show(Singleton<Localization>.Instance.Get("window_confirm_title"), Singleton<Localization>.Instance.Get("window_confirm_login"), false);

				yield break;
			}

			// Social data is stored locally only after the server call. The email is stored
			// locally after its upload request completes.
			Singleton<DataManager>.Instance.UserInfo.SetSocial (socialUser.SocialType, socialUser.Id);
			if (!string.IsNullOrEmpty (socialUser.Email))
			{
				yield return SendingUserEmail (socialUser.Email);

				Singleton<DataManager>.Instance.UserInfo.SetEmail (socialUser.Email);
			}
			UpdateData ();

			Hide ();

            var messageWindow2 = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
            messageWindow2.onOkButtonClicked += () =>
            {
                messageWindow2.Hide();
            };
            messageWindow2.Show(Singleton<Localization>.Instance.Get("window_message_title"),
                Singleton<Localization>.Instance.Get("window_add_social_succses_message"), false);
		}
		

		private IEnumerator AuthorizationUser (Action<SocialHandler.User> success, Action<int, string> error)
		{
			var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow>();
			loadingWindow.Show();

			// isComplete is set by the SDK callback. The callback's bool argument is ignored, and
			// the result is read from IsAuthenticated afterwards.
			var isComplete = false;
			Action<bool> onAuthenticated = (value) =>
			{
				isComplete = true;
			};
			// Subscribed before Authenticate so the callback cannot be missed, and unsubscribed at
			// the end so repeated links do not pile up handlers.
			Singleton<SocialHandler>.Instance.onAuthenticated += onAuthenticated;
			Singleton<SocialHandler>.Instance.Authenticate();
			
			while (!isComplete)
			{
				yield return null;
			}

			loadingWindow.Hide();

			if (Singleton<SocialHandler>.Instance.IsAuthenticated)
			{
				if (success != null)
				{
					success (Singleton<SocialHandler>.Instance.AuthUser);
				}
			}
			else
			{
				if (error != null)
				{
					error (100, "Authorisation error");
				}
			}
			
			Singleton<SocialHandler>.Instance.onAuthenticated -= onAuthenticated;
		}

		private IEnumerator ReceivingAddSocialToUser (E_SocialType socialType, string socialToken, Action<Network.Response.Body> success) {
			// Keeps retrying. Any error other than 604 shows an error window, waits for it to
			// close, then sends again. Success or 604 parses the body, passes it to success and
			// ends.
			while (true)
			{
				var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow> ();
				loadingWindow.Show ();

				var request = SingletonMonoBehaviour<Network.NetworkController>.Instance.AddSocialToUser (socialType, socialToken);
				while (!request.IsDone)
				{
					yield return null;
				}

				loadingWindow.Hide ();

				if (request.IsError && request.ResponseCode != 604)
				{
					var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow> ();
					errorWindow.onCloseButtonClicked += () => {
						errorWindow.Hide (false);
					};
					errorWindow.Show (request.ResponseCode, request.ResponseMessage, 5f, false);

					while (errorWindow.IsActive)
					{
						yield return null;
					}
				}
				else
				{
					if (success != null)
					{
						success (request.GetResponse<Network.Response.Body>());
					}
					yield break;
				}
			}
		}

		/// <summary>
		/// Only waits for the request to finish. There is no loading window, and the result is not
		/// reported here.
		/// </summary>
		private IEnumerator SendingUserEmail (string email) {
            var request = SingletonMonoBehaviour<Network.NetworkController>.Instance.SetUserEmail(email);
			while (!request.IsDone) {
				yield return null;
			}
		}
		
		private IEnumerator InviteFriend () {
			// Disabled while the link is built and shared, to avoid duplicate share sheets. An
			// empty or missing link re-enables it at once.
			inviteFriendButton.interactable = false;

			string shortLink = null;
			yield return SingletonMonoBehaviour<DynamicLinkManager>.Instance.GetShortLink (Singleton<DataManager>.Instance.UserInfo.Alias, (value) => {
				shortLink = value;
			});

			if (string.IsNullOrEmpty (shortLink))
			{
				inviteFriendButton.interactable = true;
				yield break;
			}

			new NativeShare()
				.SetSubject (Singleton<Localization>.Instance.Get("share_invite_friend_subject"))
				.SetTitle (Singleton<Localization>.Instance.Get("share_invite_friend_title"))
				.SetText (shortLink)
				.Share ();

			// After a share, the button stays off for two seconds before it can be used again.
			yield return new WaitForSeconds (2f);

			inviteFriendButton.interactable = true;
		}


		private void nicknameButton_OnClick ()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

			var inputModal = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<InputWindow> ();
			inputModal.onCloseButtonClicked += () => {
				inputModal.Hide ();
			};
			inputModal.onOkButtonClicked += () => {
				// The input dialog hides without animation, and its InputText is sent as the new
				// nickname.
				inputModal.Hide (false);
				StartCoroutine (SendingSetUserNickname (inputModal.InputText));
			};
            // The pattern allows 2 to 16 word characters, and the current nickname is filled in as
            // the starting text.
            inputModal.Show(Singleton<Localization>.Instance.Get("window_input_nickname_title"), Singleton<DataManager>.Instance.UserInfo.Nickname, "^[\\w_]{2,16}$");
		}

		private void privacyPolicyButton_OnClick ()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

			Application.OpenURL("https://studio.example/ru/privacypolicy");
		}

		private void inviteFriendButton_OnClick ()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

			StartCoroutine (InviteFriend ());
		}

		private void socialButton_OnClick ()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

	        StartCoroutine (AddSocial ());
		}
	}
}
