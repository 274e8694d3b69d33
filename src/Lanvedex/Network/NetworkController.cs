using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Lanvedex.Network
{
    /// <summary>
    /// Методы API сервера: POST {ObscuredConfig.ApiUrl}/{метод} с телом {"ukey", "salt2", аргументы метода по именам}.
    /// Вторая соль (ответ GenerateSecondSalt) отправляется со всеми следующими запросами.
    /// </summary>
    public class NetworkController : SingletonMonoBehaviour<NetworkController>
    {
        #region Fields

        private const int TIMEOUT = 30;

        private string userKey;
        private string salt2;

        #endregion

        #region MonoBehaviour Methods

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        #endregion

        #region User

        public void SetUserKey(string ukey)
        {
            userKey = ukey;
            salt2 = null;
        }

        public Request GetSettings() => Send(nameof(GetSettings));
        public Request GenerateUkey() => Send(nameof(GenerateUkey));
        public Request GenerateSecondSalt() => Send(nameof(GenerateSecondSalt));
        public Request CreateUser() => Send(nameof(CreateUser));
        public Request CreateUserBySocial(E_SocialType socialType, string socialToken) => Send(nameof(CreateUserBySocial), nameof(socialType), socialType, nameof(socialToken), socialToken);
        public Request GetUserBySocial(E_SocialType socialType, string socialToken) => Send(nameof(GetUserBySocial), nameof(socialType), socialType, nameof(socialToken), socialToken);
        public Request AddSocialToUser(E_SocialType socialType, string socialToken) => Send(nameof(AddSocialToUser), nameof(socialType), socialType, nameof(socialToken), socialToken);
        public Request SetUserNickname(string nickname) => Send(nameof(SetUserNickname), nameof(nickname), nickname);
        public Request SetUserEmail(string email) => Send(nameof(SetUserEmail), nameof(email), email);
        public Request SetUserInfo(string appVersion, int bundleVersion, string language, string deviceId, RuntimePlatform platform) => Send(nameof(SetUserInfo), nameof(appVersion), appVersion, nameof(bundleVersion), bundleVersion, nameof(language), language, nameof(deviceId), deviceId, nameof(platform), platform);
        public Request GetUserInfo() => Send(nameof(GetUserInfo));
        public Request ApplyUserInviteCode(string inviteCode) => Send(nameof(ApplyUserInviteCode), nameof(inviteCode), inviteCode);
        public Request SetTutorialSettings(Response.TutorialSettings settings) => Send(nameof(SetTutorialSettings), nameof(settings), settings);
        public Request StartSession() => Send(nameof(StartSession));
        public Request EndSession(int sessionId) => Send(nameof(EndSession), nameof(sessionId), sessionId);

        #endregion

        #region Catalog, resources, gallery

        public Request GetChestTypes() => Send(nameof(GetChestTypes));
        public Request GetDraftTypes() => Send(nameof(GetDraftTypes));
        public Request GetShipTypes() => Send(nameof(GetShipTypes));
        public Request GetSkinTypes() => Send(nameof(GetSkinTypes));
        public Request GetProducts() => Send(nameof(GetProducts));
        public Request BuyProduct(int productId, int count, string receipt) => Send(nameof(BuyProduct), nameof(productId), productId, nameof(count), count, nameof(receipt), receipt);
        public Request GetUserResources() => Send(nameof(GetUserResources));
        public Request GetUserGallery() => Send(nameof(GetUserGallery));
        public Request GetUserChests() => Send(nameof(GetUserChests));
        public Request OpenUserChest(int chestId) => Send(nameof(OpenUserChest), nameof(chestId), chestId);
        public Request GetUserFreeChestInfo() => Send(nameof(GetUserFreeChestInfo));
        public Request SetUserFreeChest() => Send(nameof(SetUserFreeChest));
        public Request BuyDraft(int draftTypeId, int count) => Send(nameof(BuyDraft), nameof(draftTypeId), draftTypeId, nameof(count), count);
        public Request SellDraft(int draftTypeId, int count) => Send(nameof(SellDraft), nameof(draftTypeId), draftTypeId, nameof(count), count);
        public Request CreateShip(int shipTypeId) => Send(nameof(CreateShip), nameof(shipTypeId), shipTypeId);
        public Request UpgradeShip(int shipId) => Send(nameof(UpgradeShip), nameof(shipId), shipId);
        public Request SetShipCurrent(int shipId) => Send(nameof(SetShipCurrent), nameof(shipId), shipId);
        public Request SetShipSkin(int shipId, int skinId) => Send(nameof(SetShipSkin), nameof(shipId), shipId, nameof(skinId), skinId);
        public Request SellSkin(int skinId) => Send(nameof(SellSkin), nameof(skinId), skinId);

        #endregion

        #region Daily quests, season, gifts

        public Request GetDailyQuests() => Send(nameof(GetDailyQuests));
        public Request ChangeDailyQuest(int dailyQuestId) => Send(nameof(ChangeDailyQuest), nameof(dailyQuestId), dailyQuestId);
        public Request SetProgressDailyQuest(int dailyQuestId, int currentValue) => Send(nameof(SetProgressDailyQuest), nameof(dailyQuestId), dailyQuestId, nameof(currentValue), currentValue);
        public Request GetSeasonCurrent() => Send(nameof(GetSeasonCurrent));
        public Request GetSeasonReward() => Send(nameof(GetSeasonReward));
        public Request GetUserGifts() => Send(nameof(GetUserGifts));

        #endregion

        #region Match

        public Request NewMatch() => Send(nameof(NewMatch));
        public Request GetMatchOpponent(int matchId) => Send(nameof(GetMatchOpponent), nameof(matchId), matchId);
        public Request CancelMatch(int matchId) => Send(nameof(CancelMatch), nameof(matchId), matchId);
        public Request EndMatchRound(int matchId, int roundNumber, int attack, int defense, bool isHeartBuffCollected, bool isOctopusBuffCollected, bool isParrotBuffCollected, int catchBoostUsed, int cleanBoostUsed, int shuffleBoostUsed, int hintBoostUsed) =>
            Send(nameof(EndMatchRound), nameof(matchId), matchId, nameof(roundNumber), roundNumber, nameof(attack), attack, nameof(defense), defense, nameof(isHeartBuffCollected), isHeartBuffCollected,
                 nameof(isOctopusBuffCollected), isOctopusBuffCollected, nameof(isParrotBuffCollected), isParrotBuffCollected, nameof(catchBoostUsed), catchBoostUsed, nameof(cleanBoostUsed), cleanBoostUsed,
                 nameof(shuffleBoostUsed), shuffleBoostUsed, nameof(hintBoostUsed), hintBoostUsed);
        public Request GetMatchRound(int matchId, int roundNumber) => Send(nameof(GetMatchRound), nameof(matchId), matchId, nameof(roundNumber), roundNumber);
        public Request FinishMatch() => Send(nameof(FinishMatch));
        public Request SetMatchDoubleReward(int matchId) => Send(nameof(SetMatchDoubleReward), nameof(matchId), matchId);

        #endregion

        #region Game event

        public Request GetGameEventCurrent() => Send(nameof(GetGameEventCurrent));
        public Request GetGameEventRewardInfos(int gameEventId) => Send(nameof(GetGameEventRewardInfos), nameof(gameEventId), gameEventId);
        public Request GetGameEventRewards(int gameEventId) => Send(nameof(GetGameEventRewards), nameof(gameEventId), gameEventId);
        public Request CreateGameEventItem(int gameEventId) => Send(nameof(CreateGameEventItem), nameof(gameEventId), gameEventId);
        public Request SetGameEventItemResult(int gameEventItemId, E_GameEventItemStatus status, int catchBoostUsed, int cleanBoostUsed, int shuffleBoostUsed, int hintBoostUsed) =>
            Send(nameof(SetGameEventItemResult), nameof(gameEventItemId), gameEventItemId, nameof(status), status, nameof(catchBoostUsed), catchBoostUsed, nameof(cleanBoostUsed), cleanBoostUsed,
                 nameof(shuffleBoostUsed), shuffleBoostUsed, nameof(hintBoostUsed), hintBoostUsed);
        public Request ContinueGameEventItem(int gameEventItemId) => Send(nameof(ContinueGameEventItem), nameof(gameEventItemId), gameEventItemId);

        #endregion

        #region Private Methods

        /// <summary>
        /// POST метода с ключом, солью и аргументами (пары имя, значение; перечисления - числами).
        /// </summary>
        private Request Send(string method, params object[] args)
        {
            var body = new JObject { ["ukey"] = userKey, ["salt2"] = salt2 };
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                var value = args[i + 1];
                body[(string)args[i]] = value == null ? JValue.CreateNull() : value is System.Enum ? new JValue(System.Convert.ToInt32(value)) : JToken.FromObject(value);
            }

            var unityWebRequest = new UnityWebRequest($"{SingletonScriptableObject<ObscuredConfig>.Instance.ApiUrl}/{method}", UnityWebRequest.kHttpVerbPOST,
                                                      new DownloadHandlerBuffer(), new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None))));
            unityWebRequest.SetRequestHeader("Content-Type", "application/json");
            unityWebRequest.timeout = TIMEOUT;

            if (method == nameof(GenerateSecondSalt))
            {
                return new Request(unityWebRequest, request =>
                {
                    if (!request.IsError)
                    {
                        salt2 = request.GetResponse<Response.Body>().salt2;
                    }
                });
            }
            return new Request(unityWebRequest);
        }

        #endregion
    }
}
