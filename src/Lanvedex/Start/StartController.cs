/*
 * Runs the start scene's boot sequence as one coroutine. It fetches server settings and stops at a
 * message or error window if the API is off or the app version check fails. Otherwise it signs in
 * through the social handler, gets or restores a user key, registers the device and loads user
 * info, then loads type catalogs, resources, gallery and chests, asset bundles, products and
 * purchasing before opening the menu. Most helpers poll a request until done and, on error, show
 * an error window, wait for it to close and resend. Results go into the DataManager singleton,
 * which later steps read, so step order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using Lanvedex.Start;
using Lanvedex.Window;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Lanvedex.Start
{
	public class StartController : MonoBehaviour
	{
		#region SERIALIZE FIELD

		/// <summary>
		/// Refreshed by UpdateVersionText at several points, because the bundle version and user
		/// alias are only filled in by later steps.
		/// </summary>
		[SerializeField] private Text versionText;
		/// <summary>
		/// Hidden at start and shown only while a nickname must be entered.
		/// </summary>
		[SerializeField] private InputNicknameView inputNicknameView;
		/// <summary>
		/// Status text and progress bar. Each helper writes its own status, and only
		/// LoadAssetBundles and the final step move the progress value.
		/// </summary>
		[SerializeField] private PreloaderView preloaderView;

		#endregion

		#region UNITY

		/// <summary>
		/// Unity runs an IEnumerator Start as a coroutine, so each yield return of a helper waits
		/// for that helper to finish before the next step begins.
		/// </summary>
		private IEnumerator Start()
		{
			UpdateVersionText();
			preloaderView.SetText("");
			preloaderView.SetProgress(0f);

			inputNicknameView.Hide();

			// Settings come first because the API switch, system message and required app version
			// checked below are read from them.
			yield return ReceivingSettingsInfo();
			UpdateVersionText();
			if (!Singleton<DataManager>.Instance.SettingsInfo.IsApiEnabled)
			{
				var window = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
				// OK quits the application, and the yield break below ends the sequence, so no
				// login or loading happens while the API is disabled.
				window.onOkButtonClicked += () => Application.Quit();
				window.Show(Singleton<Localization>.Instance.Get("window_system_msg_title"), Singleton<DataManager>.Instance.SettingsInfo.SystemMessage, true);
				yield break;
			}

			// The server's required version is compared with the installed one. On failure the
			// close button opens the store page and the sequence stops here.
			if (!AppConfig.CheckAppVersion(Singleton<DataManager>.Instance.SettingsInfo.AppVersion, Application.version))
			{
				var window = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				window.onCloseButtonClicked += () => Application.OpenURL("market://details?id=com.lanvedex.ligapiratov#details-reviews");
				window.Show(Singleton<Localization>.Instance.Get("window_error_title"), Singleton<Localization>.Instance.Get("error_app_version", Singleton<DataManager>.Instance.SettingsInfo.AppVersion), 0f, false);
				yield break;
			}

			// Stays null if social sign-in fails, because the error callback clears it. Every
			// later branch then treats the player as a guest.
			SocialHandler.User socialUser = null;
			if (Singleton<SocialHandler>.Instance.IsAuthenticated)
			{
				socialUser = Singleton<SocialHandler>.Instance.AuthUser;
			}
			else
			{
				yield return AuthorizationUser(value =>
				{
					socialUser = value;
				}, (code, message) =>
				{
					socialUser = null;
				});
			}

			// No stored key means a first run on this device. A new key is generated and set on
			// both the network controller and the DataManager before any user is created.
			if (string.IsNullOrEmpty(Singleton<DataManager>.Instance.UserKey))
			{
				UserKeyBody responseUserKeyBody = null;
				yield return ReceivingUserKey(value => responseUserKeyBody = value);
				SingletonMonoBehaviour<NetworkController>.Instance.SetUserKey(responseUserKeyBody.data.ukey);
				Singleton<DataManager>.Instance.LoginUser(responseUserKeyBody.data.ukey);

				if (socialUser == null)
				{
					yield return ReceivingCreateUserGuest();
					yield return InputAndSendingUserNickname();
				}
				else
				{
					Body responseBody = null;
					yield return ReceivingCreateUserBySocial(socialUser.SocialType, socialUser.Id, value => responseBody = value);
					// On code 630 the create helper stops retrying, and here the key of the user
					// tied to this social id is fetched instead. That key replaces the freshly
					// generated one in both places. Otherwise the nickname prompt is prefilled
					// with the social name, and the email is sent if there is one.
					if (responseBody.code == 630)
					{
						yield return ReceivingGetUserBySocial(socialUser.SocialType, socialUser.Id, value => responseUserKeyBody = value);
						SingletonMonoBehaviour<NetworkController>.Instance.SetUserKey(responseUserKeyBody.data.ukey);
						Singleton<DataManager>.Instance.LoginUser(responseUserKeyBody.data.ukey);
					}
					else
					{
						yield return InputAndSendingUserNickname(socialUser.Name);
						
						if (!string.IsNullOrEmpty(socialUser.Email))
							yield return SendingUserEmail(socialUser.Email);
					}
				}
			}
			else
			{
				// A stored key is reused as-is. No user is created and no nickname is asked.
				SingletonMonoBehaviour<NetworkController>.Instance.SetUserKey(Singleton<DataManager>.Instance.UserKey);
			}

			// Requested only after a user key has been set on the network controller, and before
			// the first user info request.
			yield return ReceivingSecondSalt();

			// Device info is sent before user info is read. UserInfo must be loaded before the
			// social check below and before the alias can appear in the version text.
			yield return SendingUserInfo();
			yield return ReceivingUserInfo();

			UpdateVersionText();
			// The account has no social link but the player is signed in, so the link is added.
			// Social id and email are stored locally only when the server answers code 200, and
			// the email is sent to the server before it is set locally.
			if (Singleton<DataManager>.Instance.UserInfo.SocialType == E_SocialType.None && socialUser != null)
			{
				Body responseBody = null;
				yield return ReceivingAddSocialToUser(socialUser.SocialType, socialUser.Id, value => responseBody = value);
				if (responseBody.code == 200)
				{
					Singleton<DataManager>.Instance.UserInfo.SetSocial(socialUser.SocialType, socialUser.Id);
					
					if (!string.IsNullOrEmpty(socialUser.Email))
					{
						yield return SendingUserEmail(socialUser.Email);
						Singleton<DataManager>.Instance.UserInfo.SetEmail(socialUser.Email);
					}
				}
			}
			
			//Singleton<DataManager>.Instance.SetInviteCode("user_5cff9be7008b3");
			if (!string.IsNullOrEmpty(Singleton<DataManager>.Instance.InviteCode))
			{
				// ApplayInviteCode runs once the request completes. SendingUserInviteCode does not
				// check the request for errors.
				yield return SendingUserInviteCode(Singleton<DataManager>.Instance.InviteCode);
				Singleton<DataManager>.Instance.ApplayInviteCode();
			}

			// When NeedUpdateBundle is true, all four catalogs skip the disk cache and are fetched
			// and rewritten from the server. The flag is cleared only after all four finish, so a
			// later run reads the caches. Catalogs load before the gallery and chests because
			// those conversions look them up.
			yield return ReceivingChestTypes(!Singleton<DataManager>.Instance.NeedUpdateBundle);
			yield return ReceivingDraftTypes(!Singleton<DataManager>.Instance.NeedUpdateBundle);
			yield return ReceivingShipTypes(!Singleton<DataManager>.Instance.NeedUpdateBundle);
			yield return ReceivingSkinTypes(!Singleton<DataManager>.Instance.NeedUpdateBundle);
			Singleton<DataManager>.Instance.NeedUpdateBundle = false;

			UpdateVersionText();
			yield return ReceivingUserResources();
			yield return ReceivingUserGallery();
			yield return ReceivingUserChests();

			// A loaded manifest means bundles were set up earlier in this session, so everything
			// is unloaded with true before re-initialising.
			if (SingletonMonoBehaviour<BundleManager>.Instance.AssetBundleManifest != null)
				SingletonMonoBehaviour<BundleManager>.Instance.UnloadAll(true);

			// The base URL is the configured bundle URL plus the platform name, with a trailing
			// slash. The bundle version comes from DataManager, and the literal 45 is passed
			// through unchanged.
			SingletonMonoBehaviour<BundleManager>.Instance.Init($"{SingletonScriptableObject<ObscuredConfig>.Instance.BundleUrl}/{SingletonMonoBehaviour<BundleManager>.Instance.GetPlatformName()}/", 
															   Singleton<DataManager>.Instance.BundleVersion, 45);
			yield return LoadAssetBundles();
			
			// Products are fetched before purchasing is initialised, because InitializePurchase
			// builds its catalogue from DataManager.Products.
			yield return ReceivingProducts();
			yield return InitializePurchase();

			preloaderView.SetProgress(1f);

			// The language is applied from the local dictionary resource just before the menu
			// scene loads.
			Singleton<Localization>.Instance.SetLanguage(AppSettings.Language, LocalizationResources.GetDictionary(AppSettings.Language).text);
			
			SingletonMonoBehaviour<SceneController>.Instance.LoadScene(E_SceneBuildIndex.Menu, true, true, true);
		}

		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// Alias is read with ?. so the id part is empty, rather than throwing, while UserInfo is
		/// still null before ReceivingUserInfo.
		/// </summary>
		private void UpdateVersionText()
		{
			versionText.text = $"ver: {Application.version} bundle: {Singleton<DataManager>.Instance.BundleVersion} id: {Singleton<DataManager>.Instance.UserInfo?.Alias}";
		}
		
		/// <summary>
		/// Subscribes before calling Authenticate so an immediate callback is not missed. Any
		/// onAuthenticated call ends the wait whatever its bool, and the outcome is then read from
		/// IsAuthenticated. Failure reports code 100 to the error callback, and the handler is
		/// removed afterwards.
		/// </summary>
		private IEnumerator AuthorizationUser(Action<SocialHandler.User> success, Action<int, string> error)
		{
			preloaderView.SetText("Authorization user");

			var isComplete = false;
			Action<bool> onAuthenticated = (value) => { isComplete = true; };
			Singleton<SocialHandler>.Instance.onAuthenticated += onAuthenticated;
			Singleton<SocialHandler>.Instance.Authenticate();
			while (!isComplete)
				yield return null;

			if (Singleton<SocialHandler>.Instance.IsAuthenticated)
				success?.Invoke(Singleton<SocialHandler>.Instance.AuthUser);
			else
				error?.Invoke(100, "Authorisation error");

			Singleton<SocialHandler>.Instance.onAuthenticated -= onAuthenticated;
		}
		
		/// <summary>
		/// Repeats the request until it succeeds. After each error a new error window is loaded and
		/// the loop polls IsActive until its close button hides it, then sends again. Most helpers
		/// below share this pattern.
		/// </summary>
		private IEnumerator ReceivingCreateUserGuest()
		{
			preloaderView.SetText("Create guest user");
			while (true)
			{
				var request = SingletonMonoBehaviour<NetworkController>.Instance.CreateUser();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
		}

		/// <summary>
		/// Leaves the retry loop on success or on response code 605. Either way the response is
		/// parsed as UserKeyBody and handed to the callback.
		/// </summary>
		private IEnumerator ReceivingGetUserBySocial(E_SocialType socialType, string socialToken, Action<UserKeyBody> success)
		{
			preloaderView.SetText("Receiving get user by social");
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetUserBySocial(socialType, socialToken);
				while (!request.IsDone) yield return null;

				if (!request.IsError || request.ResponseCode == 605)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}

			success?.Invoke(request.GetResponse<UserKeyBody>());
		}
		
		/// <summary>
		/// The response is parsed only after a successful request, so the caller always gets a body
		/// from a non-error response.
		/// </summary>
		private IEnumerator ReceivingUserKey(Action<UserKeyBody> success)
		{
			preloaderView.SetText("Receiving user key");
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GenerateUkey();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			
			success?.Invoke(request.GetResponse<UserKeyBody>());
		}
		
		/// <summary>
		/// Also stops retrying on code 630 and returns the parsed Body, so the caller can tell that
		/// case apart through responseBody.code.
		/// </summary>
		private IEnumerator ReceivingCreateUserBySocial(E_SocialType socialType, string socialToken, Action<Body> success)
		{
			preloaderView.SetText("Receiving create user by social");
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.CreateUserBySocial(socialType, socialToken);
				while (!request.IsDone) yield return null;

				if (!request.IsError || request.ResponseCode == 630)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			
			success?.Invoke(request.GetResponse<Body>());
		}
		
		/// <summary>
		/// Makes a single attempt with no retry or error window. The parsed body is passed on
		/// whatever the outcome, and the caller checks for code 200.
		/// </summary>
		private IEnumerator ReceivingAddSocialToUser(E_SocialType socialType, string socialToken, Action<Body> success)
		{
			preloaderView.SetText("Receiving add social to user");
			var request = SingletonMonoBehaviour<NetworkController>.Instance.AddSocialToUser(socialType, socialToken);
			while (!request.IsDone) yield return null;
			
			success?.Invoke(request.GetResponse<Body>());
		}
		
		/// <summary>
		/// The OK handler is assigned with =, replacing any earlier one. The view is shown once
		/// with the default text. Each pass clears isComplete and waits for OK, then sends the
		/// current input behind a loading window. On error, the view stays open for another try,
		/// and it is hidden only after a successful send.
		/// </summary>
		private IEnumerator InputAndSendingUserNickname(string defaultNickname = "")
		{
			preloaderView.SetText("Input user nickname");
			var isComplete = false;
			inputNicknameView.onOkButtonClicked = () => isComplete = true;
			inputNicknameView.Show(defaultNickname);
			while (true)
			{
				isComplete = false;
				while (!isComplete)
					yield return null;

				var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow>();
				loadingWindow.Show(true);
				var request = SingletonMonoBehaviour<NetworkController>.Instance.SetUserNickname(inputNicknameView.InputText);
				while (!request.IsDone) yield return null;
				loadingWindow.Hide(true);
				
				if (!request.IsError)
					break;
				
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			inputNicknameView.Hide();
		}
		
		/// <summary>
		/// A single attempt whose result is not checked. The coroutine only waits for it to finish.
		/// </summary>
		private IEnumerator SendingUserEmail(string email)
		{
			preloaderView.SetText("Sending user email");
			var request = SingletonMonoBehaviour<NetworkController>.Instance.SetUserEmail(email);
			while (!request.IsDone) yield return null;
		}
		
		/// <summary>
		/// Sends app version, bundle version, language name, device identifier and platform,
		/// retrying until the server accepts them.
		/// </summary>
		private IEnumerator SendingUserInfo()
		{
			preloaderView.SetText("Sending user info");
			while (true)
			{
				var request = SingletonMonoBehaviour<NetworkController>.Instance.SetUserInfo(Application.version, Singleton<DataManager>.Instance.BundleVersion, AppSettings.Language.ToString(),
				                                                                             SystemInfo.deviceUniqueIdentifier, Application.platform);
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
		}
		
		/// <summary>
		/// The settings body is converted with ToSettingsInfo and stored. Start reads the API
		/// switch, message and app version from the stored copy.
		/// </summary>
		private IEnumerator ReceivingSettingsInfo()
		{
			preloaderView.SetText("Receiving settings");
			SettingsInfoBody responseSettingsInfoBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetSettings();
				while (!request.IsDone) yield return null;
				
				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseSettingsInfoBody = request.GetResponse<SettingsInfoBody>();
			
			Singleton<DataManager>.Instance.SetSettingsInfo(responseSettingsInfoBody.data.ToSettingsInfo());
		}
		
		/// <summary>
		/// Only success matters here. The response body is not read by this method.
		/// </summary>
		private IEnumerator ReceivingSecondSalt()
		{
			preloaderView.SetText("Receiving salt");
			while (true)
			{
				var request = SingletonMonoBehaviour<NetworkController>.Instance.GenerateSecondSalt();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
		}
		
		/// <summary>
		/// The cache file is named after the body type, for example persistentDataPath +
		/// "/ChestTypesBody". With loadFromCache and an existing file, it deserialises that file
		/// and returns with no network call. Otherwise it fetches with retries, stores the types
		/// and overwrites the cache with the new body.
		/// </summary>
		private IEnumerator ReceivingChestTypes(bool loadFromCache)
		{
			preloaderView.SetText("Receiving chests");
			var cacheFilePath = Application.persistentDataPath + "/" + typeof(ChestTypesBody).Name;
			if (loadFromCache && FileManager.Exists(cacheFilePath))
			{
				var chestTypesBody = FileManager.Deserialize<ChestTypesBody>(cacheFilePath);
				Singleton<DataManager>.Instance.SetChestTypes(chestTypesBody.data.chest_types.ToChestTypes());
				yield break;
			}

			ChestTypesBody responseChestTypesBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetChestTypes();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseChestTypesBody = request.GetResponse<ChestTypesBody>();
			
			Singleton<DataManager>.Instance.SetChestTypes(responseChestTypesBody.data.chest_types.ToChestTypes());
			FileManager.Serialize(responseChestTypesBody, cacheFilePath);
		}

		/// <summary>
		/// Same cache-or-fetch pattern as ReceivingChestTypes, using the DraftTypesBody file and
		/// the draft_types list.
		/// </summary>
		private IEnumerator ReceivingDraftTypes(bool loadFromCache)
		{
			preloaderView.SetText("Receiving drafts");
			var cacheFilePath = Application.persistentDataPath + "/" + typeof(DraftTypesBody).Name;
			if (loadFromCache && FileManager.Exists(cacheFilePath))
			{
				var draftTypesBody = FileManager.Deserialize<DraftTypesBody>(cacheFilePath);
				Singleton<DataManager>.Instance.SetDraftTypes(draftTypesBody.data.draft_types.ToDraftTypes());
				yield break;
			}

			DraftTypesBody responseDraftTypesBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetDraftTypes();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseDraftTypesBody = request.GetResponse<DraftTypesBody>();
			
			Singleton<DataManager>.Instance.SetDraftTypes(responseDraftTypesBody.data.draft_types.ToDraftTypes());
			FileManager.Serialize(responseDraftTypesBody, cacheFilePath);
		}

		/// <summary>
		/// Same cache-or-fetch pattern as ReceivingChestTypes, using the ShipTypesBody file and the
		/// ship_types list.
		/// </summary>
		private IEnumerator ReceivingShipTypes(bool loadFromCache)
		{
			preloaderView.SetText("Receiving ships");
			var cacheFilePath = Application.persistentDataPath + "/" + typeof(ShipTypesBody).Name;
			if (loadFromCache && FileManager.Exists(cacheFilePath))
			{
				var shipTypesBody = FileManager.Deserialize<ShipTypesBody>(cacheFilePath);
				Singleton<DataManager>.Instance.SetShipTypes(shipTypesBody.data.ship_types.ToShipTypes());
				yield break;
			}

			ShipTypesBody responseShipTypesBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetShipTypes();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseShipTypesBody = request.GetResponse<ShipTypesBody>();
			
			Singleton<DataManager>.Instance.SetShipTypes(responseShipTypesBody.data.ship_types.ToShipTypes());
			FileManager.Serialize(responseShipTypesBody, cacheFilePath);
		}

		/// <summary>
		/// Same cache-or-fetch pattern as ReceivingChestTypes, using the SkinTypesBody file and the
		/// skin_types list.
		/// </summary>
		private IEnumerator ReceivingSkinTypes(bool loadFromCache)
		{
			preloaderView.SetText("Receiving skins");
			var cacheFilePath = Application.persistentDataPath + "/" + typeof(SkinTypesBody).Name;
			if (loadFromCache && FileManager.Exists(cacheFilePath))
			{
				var skinTypesBody = FileManager.Deserialize<SkinTypesBody>(cacheFilePath);
				Singleton<DataManager>.Instance.SetSkinTypes(skinTypesBody.data.skin_types.ToSkinTypes());
				yield break;
			}

			SkinTypesBody responseSkinTypesBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetSkinTypes();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseSkinTypesBody = request.GetResponse<SkinTypesBody>();
			
			Singleton<DataManager>.Instance.SetSkinTypes(responseSkinTypesBody.data.skin_types.ToSkinTypes());
			FileManager.Serialize(responseSkinTypesBody, cacheFilePath);
		}
		
		/// <summary>
		/// Only data.info is converted and stored. Start reads SocialType from it right after this
		/// returns.
		/// </summary>
		private IEnumerator ReceivingUserInfo()
		{
			preloaderView.SetText("Receiving user info");
			UserInfoBody responseUserInfoBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetUserInfo();
				while (!request.IsDone) yield return null;
				
				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseUserInfoBody = request.GetResponse<UserInfoBody>();
			
			Singleton<DataManager>.Instance.SetUserInfo(responseUserInfoBody.data.info.ToUserInfo());
		}
		
		private IEnumerator ReceivingUserResources()
		{
			preloaderView.SetText("Receiving user resources");
			UserResourcesBody responseUserResourcesBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetUserResources();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseUserResourcesBody = request.GetResponse<UserResourcesBody>();
			
			Singleton<DataManager>.Instance.SetUserResources(responseUserResourcesBody.data.resources.ToUserResources());
		}
		
		/// <summary>
		/// Drafts are resolved against DraftTypes, and ships are built from the ship and skin lists
		/// using ShipTypes and SkinTypes. So the catalogs must be loaded first, and the current
		/// ship id is set only after the ships exist.
		/// </summary>
		private IEnumerator ReceivingUserGallery()
		{
			preloaderView.SetText("Receiving user gallary");
			UserGalleryBody responseUserGalleryBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetUserGallery();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseUserGalleryBody = request.GetResponse<UserGalleryBody>();
			
			Singleton<DataManager>.Instance.SetDrafts(responseUserGalleryBody.data.drafts.ToDrafts(Singleton<DataManager>.Instance.DraftTypes));
			Singleton<DataManager>.Instance.SetShips(responseUserGalleryBody.data.ships.CreateShips(responseUserGalleryBody.data.skins, Singleton<DataManager>.Instance.ShipTypes, Singleton<DataManager>.Instance.SkinTypes));
			Singleton<DataManager>.Instance.SetCurrShip(responseUserGalleryBody.data.curr_ship_id);
		}
		
		/// <summary>
		/// Chest entries are built against DataManager.ChestTypes, which ReceivingChestTypes must
		/// have set earlier.
		/// </summary>
		private IEnumerator ReceivingUserChests()
		{
			preloaderView.SetText("Receiving user chests");
			UserChestsBody responseUserChestsBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetUserChests();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseUserChestsBody = request.GetResponse<UserChestsBody>();
			
			Singleton<DataManager>.Instance.SetChests(responseUserChestsBody.data.chests.CreateChests(Singleton<DataManager>.Instance.ChestTypes));
		}
		
		/// <summary>
		/// Downloads the manifest with retries, showing its progress as a percentage, for example
		/// 0.423 shows as 42.3%. It then downloads each listed bundle in order.
		/// </summary>
		private IEnumerator LoadAssetBundles()
		{
			const float fillAmountMin = 0f;
			const float fillAmountMax = 1f;
			
			var loop = 0;

			while (true)
			{
				var request = SingletonMonoBehaviour<BundleManager>.Instance.DownloadAssetBundleManifest();
				while (!request.IsDone)
				{
					preloaderView.SetText($"Download Manifest: {(request.UnityWebRequest.downloadProgress * 100f):F1}%");
					yield return null;
				}
				if (!request.IsError)
					break;
				
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}

			// Copied into a List so entries can be removed. The loop runs backwards so that
			// RemoveAt never shifts an index still to be visited. If the language lowers to "ru",
			// "localization_en" is dropped, while "localization_ru" and non-localization bundles
			// stay.
			var assetBundleNames = new List<string>(SingletonMonoBehaviour<BundleManager>.Instance.AssetBundleManifest.GetAllAssetBundles());
			for (int i = assetBundleNames.Count - 1; i >= 0; i--)
				if (assetBundleNames[i].Contains("localization"))	// remove localization without lang in hash name
					if (!assetBundleNames[i].Contains($"{AppSettings.Language.ToString().ToLower()}"))
						assetBundleNames.RemoveAt(i);
			
			// Each remaining bundle's hash is read from the manifest up front and passed with its
			// name to DownloadAssetBundle.
			var assetBundleHashes = new Hash128[assetBundleNames.Count];
			for (int i = 0; i < assetBundleNames.Count; i++)
				assetBundleHashes[i] = SingletonMonoBehaviour<BundleManager>.Instance.AssetBundleManifest.GetAssetBundleHash(assetBundleNames[i]);
			
			for (loop = 0; loop < assetBundleNames.Count; loop++)
			{
				var request = SingletonMonoBehaviour<BundleManager>.Instance.DownloadAssetBundle(assetBundleNames[loop], assetBundleHashes[loop]);
				while (!request.IsDone)
				{
					preloaderView.SetText($"Download {assetBundleNames[loop]}: {(request.UnityWebRequest.downloadProgress * 100f):F1}%");
					// Overall progress counts finished bundles plus the current fraction. For 4
					// bundles at loop 1 with 0.5 downloaded, that is (1 + 0.5) / 4 = 0.375.
					preloaderView.SetProgress(Mathf.Lerp(fillAmountMin, fillAmountMax, (loop + request.UnityWebRequest.downloadProgress) / assetBundleNames.Count));
					yield return null;
				}
				
				if (!request.IsError)
					continue;
				
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);
				while (errorWindow.IsActive)
					yield return null;

				// Stepping back cancels the for loop's increment, so the same bundle is downloaded
				// again once the error window closes.
				loop--;
			}
		}
		
		/// <summary>
		/// A single attempt. Start calls ApplayInviteCode once this finishes, without checking the
		/// request for errors.
		/// </summary>
		private IEnumerator SendingUserInviteCode(string inviteCode)
		{
			preloaderView.SetText("Sending user invite code");
			var request = SingletonMonoBehaviour<NetworkController>.Instance.ApplyUserInviteCode(inviteCode);
			while (!request.IsDone) yield return null;
		}
		
		private IEnumerator ReceivingProducts()
		{
			preloaderView.SetText("Receiving products");
			ProductsBody responseProductsBody = null;
			Request request;
			while (true)
			{
				request = SingletonMonoBehaviour<NetworkController>.Instance.GetProducts();
				while (!request.IsDone) yield return null;

				if (!request.IsError)
					break;

				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5f, false);
				while (errorWindow.IsActive)
					yield return null;
			}
			responseProductsBody = request.GetResponse<ProductsBody>();
			
			Singleton<DataManager>.Instance.SetProducts(responseProductsBody.data.products.ToProducts());
		}
		
		/// <summary>
		/// Only products whose currency is Donate are registered. Each uses its numeric id as a
		/// string, is marked Consumable or NonConsumable, and carries its App Store and Google Play
		/// ids. FakeStoreUIMode only affects the purchasing fake store.
		/// </summary>
		private IEnumerator InitializePurchase()
		{
			preloaderView.SetText("Initialize purchasing");

			var isComplete = false;
			StandardPurchasingModule standardPurchasingModule = StandardPurchasingModule.Instance();
			standardPurchasingModule.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

			var builder = ConfigurationBuilder.Instance(standardPurchasingModule);
			foreach (var product in Singleton<DataManager>.Instance.Products)
				if (product.Value.CurrencyType == E_CurrencyType.Donate)
					builder.AddProduct(product.Value.Id.ToString(), product.Value.IsConsumable ? ProductType.Consumable : ProductType.NonConsumable,
					                   new IDs { { product.Value.AppStoreProductId, AppleAppStore.Name }, { product.Value.GooglePlayProductId, GooglePlay.Name } });

			// Local functions are used so the same delegates can be unsubscribed after the wait.
			void onInitialized() => isComplete = true;
			void onInitializeFailed() => isComplete = true;
			PurchaseHandler.onInitialized += onInitialized;
			PurchaseHandler.onInitializeFailed += onInitializeFailed;
			SingletonMonoBehaviour<PurchaseHandler>.Instance.InitializePurchasing(builder);
			// Waits at most 45 seconds of unscaled time, unaffected by Time.timeScale, or until
			// either callback fires.
			var wait = 45f;
			while (!isComplete && wait > 0f)
			{
				wait -= Time.unscaledDeltaTime;
				yield return null;
			}

			PurchaseHandler.onInitialized -= onInitialized;
			PurchaseHandler.onInitializeFailed -= onInitializeFailed;

			// Checks IsInitialized rather than the flag, so a timeout and a reported failure are
			// handled the same way. The error is shown, and Donate prices are set to "-" so the
			// shop still has a value to display.
			if (!SingletonMonoBehaviour<PurchaseHandler>.Instance.IsInitialized())
			{
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => errorWindow.Hide();
				errorWindow.Show(Singleton<Localization>.Instance.Get("window_error_title"), Singleton<Localization>.Instance.Get("error_init_purchase"), 0f, false);
				while (errorWindow.IsActive)
					yield return null;
				foreach (var product in Singleton<DataManager>.Instance.Products)
					if (product.Value.CurrencyType == E_CurrencyType.Donate)
						product.Value.SetDisplayPrice("-");
			}
			else
			{
				// On success, each Donate product's display price is the store's localized price
				// string, looked up by the same id string it was registered with.
				foreach (var product in Singleton<DataManager>.Instance.Products)
					if (product.Value.CurrencyType == E_CurrencyType.Donate)
						product.Value.SetDisplayPrice(SingletonMonoBehaviour<PurchaseHandler>.Instance.GetProduct(product.Value.Id.ToString()).metadata.localizedPriceString);
			}
		}

		#endregion
	}
}
