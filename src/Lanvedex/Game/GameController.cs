/*
 * Runs one match scene. Start reads the current match from DataManager, picks a match behavior by
 * match type and initializes the game process and the interface. The first round begins only when
 * the scene preloader is hidden. Every round end starts RoundResultCoroutine, which sends the
 * round, fetches its result, raises onMatchChenged, plays the battle, and then either starts the
 * next round or runs the end-of-match flow. That flow sends daily quest progress, shows result
 * windows and returns to the menu through EndMatch. Boost buttons are refreshed at each round
 * start, every second and after a boost is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanvedex.Window;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using Lanvedex.Game.MatchBehavior;

namespace Lanvedex.Game
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// The empty default handler lets the event be invoked with no subscribers without a null
        /// reference exception.
        /// </summary>
        public static event System.Action<Match> onMatchChenged = (match) => { };

        [SerializeField]
        private GameProcess gameProcess;
        [SerializeField]
        private GameInterface gameInterface;

        /// <summary>
        /// Chosen once in Start from the match type. It supplies round settings and performs the
        /// send and receive steps for each round.
        /// </summary>
        private IMatchBehavior matchBehavior;
        /// <summary>
        /// Match data held by DataManager. SetMatchRoundResult updates it after each round, and the
        /// ending flow reads IsEnd, the statuses and the rewards from it.
        /// </summary>
        private Match match;

        void OnEnable()
        {
            // The first round is started from AfterStart when the preloader hides, not from Start.
            SceneController.onPreloaderHided += AfterStart;
            
            TimeManager.onEverySecondUpdate += TimeManager_OnEverySecondUpdate;
            GameProcess.onRoundStarted += GameProcess_OnRoundStarted;
            GameProcess.onRoundEnded += GameProcess_OnRoundEnded;
            GameInterface.onBoostButtonClicked += GameInterface_OnBoostButtonClicked;
        }

        void OnDisable()
        {
            SceneController.onPreloaderHided -= AfterStart;
            
            TimeManager.onEverySecondUpdate -= TimeManager_OnEverySecondUpdate;
            GameProcess.onRoundStarted -= GameProcess_OnRoundStarted;
            GameProcess.onRoundEnded -= GameProcess_OnRoundEnded;
            GameInterface.onBoostButtonClicked -= GameInterface_OnBoostButtonClicked;
        }

        void Start()
        {
            match = DataManager.Instance.Match;
            // Built from the current skin's property types. The second argument is true while the
            // newbie help is not finished. The same handler is given to the game process and to
            // the bot behaviors.
            SkinPropertyHandler playerSkinPropertyHandler = new SkinPropertyHandler(DataManager.Instance.CurrShip.CurrSkin.PropertyTypes, DataManager.Instance.UserInfo.TutorialSettings.IsEndHelpNewbie == false);

            // PVP builds no local opponent. The other three cases build an opponent Ship from
            // OpponentInfo's ship type, level and skin and pass it to their behavior together with
            // the bot info and the player's ship.
            switch (match.MatchType)
            {
                case E_MatchType.PVP:
                {
                    matchBehavior = new PvpMatchBehavior();

                    break;
                }

                case E_MatchType.Training:
                {
                    Ship opponentShip = new Ship(DataManager.Instance.ShipTypes[match.OpponentInfo.ShipTypeId]);
                    opponentShip.SetShipInfo(new ShipInfo(0, match.OpponentInfo.ShipTypeId, match.OpponentInfo.ShipLevel, 0, match.OpponentInfo.SkinTypeId));

                    matchBehavior = new TrainingMatchBehavior(match.BotInfo, DataManager.Instance.CurrShip, opponentShip, playerSkinPropertyHandler);

                    break;
                }

                case E_MatchType.Tutorial:
                {
                    Ship opponentShip = new Ship(DataManager.Instance.ShipTypes[match.OpponentInfo.ShipTypeId]);
                    opponentShip.SetShipInfo(new ShipInfo(0, match.OpponentInfo.ShipTypeId, match.OpponentInfo.ShipLevel, 0, match.OpponentInfo.SkinTypeId));

                    matchBehavior = new TutorialMatchBehavior(match.BotInfo, DataManager.Instance.CurrShip, opponentShip, playerSkinPropertyHandler);

                    break;
                }

                case E_MatchType.Match3Event:
                {
                    Ship opponentShip = new Ship(DataManager.Instance.ShipTypes[match.OpponentInfo.ShipTypeId]);
                    opponentShip.SetShipInfo(new ShipInfo(0, match.OpponentInfo.ShipTypeId, match.OpponentInfo.ShipLevel, 0, match.OpponentInfo.SkinTypeId));
                    
                    matchBehavior = new GameEventMatchBehavior(DataManager.Instance.GameEventItem, match.BotInfo, DataManager.Instance.CurrShip, opponentShip, playerSkinPropertyHandler);

                    break;
                }
            }

            // Runs after the switch, and UpdateBoosts runs after both Init calls because it asks
            // gameProcess whether each boost can be used.
            gameProcess.Init(match.Id, playerSkinPropertyHandler);
            gameInterface.Init(match.PlayerInfo, match.OpponentInfo);

            UpdateBoosts();
        }

        void AfterStart()
        {
            NextRound();
        }

        private void UpdateBoosts()
        {
            // A button is usable only when both DataManager.CanUseBoost and
            // gameProcess.CanUseBoost return true. The number shown comes from DataManager's count
            // for that boost.
            gameInterface.SetBoost(E_BoostType.Catch, DataManager.Instance.CatchBoost, DataManager.Instance.CanUseBoost(E_BoostType.Catch) && gameProcess.CanUseBoost(E_BoostType.Catch));
            gameInterface.SetBoost(E_BoostType.Clean, DataManager.Instance.CleanBoost, DataManager.Instance.CanUseBoost(E_BoostType.Clean) && gameProcess.CanUseBoost(E_BoostType.Clean));
            gameInterface.SetBoost(E_BoostType.Shuffle, DataManager.Instance.ShuffleBoost, DataManager.Instance.CanUseBoost(E_BoostType.Shuffle) && gameProcess.CanUseBoost(E_BoostType.Shuffle));
            gameInterface.SetBoost(E_BoostType.Hint, DataManager.Instance.HintBoost, DataManager.Instance.CanUseBoost(E_BoostType.Hint) && gameProcess.CanUseBoost(E_BoostType.Hint));
        }

        private void NextRound()
        {
            // The behavior derives the settings from the current Round object, so each behavior
            // decides how a round is configured.
            gameProcess.StartRound(matchBehavior.GetRoundSettings(gameProcess.Round));
        }

        /// <summary>
        /// Used after a lost event match the player chose to continue. It restores the player's HP,
        /// passes the opponent ship's current Hp to the behavior's Restart, resets the round with
        /// 0, None and an empty chip list, and starts a new round in the same scene.
        /// </summary>
        private void RestartGameEventMatch()
        {
            gameInterface.BattleHandler.PlayerShip.RestoreHp();
            (matchBehavior as GameEventMatchBehavior).Restart(gameInterface.BattleHandler.OpponentShip.Hp);
            gameProcess.Round.Restart(0, E_ChipType.None, new List<E_ChipType>());
            NextRound();
        }

        private void EndMatch()
        {
            // Stops every coroutine on this component first, including one that is waiting on a
            // request. EndMatch is also passed as the failure callback for network steps, so it
            // can run in the middle of RoundResultCoroutine.
            StopAllCoroutines();
            DataManager.Instance.EndMatch();
            SingletonMonoBehaviour<SceneController>.Instance.LoadScene(E_SceneBuildIndex.Menu, true, true);
        }

        /// <summary>
        /// Per-round result flow. It pauses, sends the round, fetches the result, notifies
        /// listeners, animates the battle, optionally fetches the result again, and then continues
        /// or ends the match.
        /// </summary>
        private IEnumerator RoundResultCoroutine()
        {
            yield return new WaitForSecondsRealtime(0.6f);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
            
            gameInterface.WaitOpponentFlyPanel.Show();

            // No success callback is given. On failure EndMatch runs and leaves for the menu.
            yield return matchBehavior.SendingEndMatchRound(match.Id, gameProcess.Round, null, EndMatch);

            yield return matchBehavior.ReceivingGetMatchRound(match.Id, gameProcess.Round, (value) =>
            {
                match.SetMatchRoundResult(value);
            }, EndMatch);

            // Raised after SetMatchRoundResult so listeners such as DailyQuestHandler read this
            // round's values. It fires every round, not only at the end.
            onMatchChenged(match);

            gameInterface.WaitOpponentFlyPanel.Hide();

            yield return new WaitForSecondsRealtime(1f);

            gameInterface.FightFlyPanel.Show();

            // With animation off, no battle is shown and the outcome appears in a message window
            // further down.
            if (match.IsAnimationBattle)
            {
                yield return gameInterface.BattleHandler.ShowBattle(gameProcess.Round, match.PlayerRoundResult, match.OpponentRoundResult);

                yield return gameInterface.BattleHandler.ShowAfterBattle(gameProcess.Round, match.PlayerRoundResult, match.OpponentRoundResult);
            }
            
            // A second fetch runs only while the match is still open and the behavior asks for a
            // recheck, so the status can change after the battle animation.
            if (match.IsEnd == false && matchBehavior.NeedRecheckingMatchStatus())
            {
                yield return matchBehavior.ReceivingGetMatchRound(match.Id, gameProcess.Round, (value) =>
                {
                    match.SetMatchRoundResult(value);
                }, EndMatch);
            }

            if (match.IsAnimationBattle == false)
            {
                MessageWindow messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                messageWindow.onOkButtonClicked                                                                                                 += delegate { messageWindow.Hide(); };
                // The message key is built from the numeric MatchStatus and PlayerStatus: values 2
                // and 1 give "window_match_ended_2_1".
                messageWindow.Show(Localization.Instance.Get("window_match_ended_title"), Localization.Instance.Get("window_match_ended_" + (int)match.MatchStatus + "_" + (int)match.PlayerRoundResult.PlayerStatus), true);

                while (messageWindow.IsActive) yield return null;
            }

            // Daily quest progress is sent before any result window, for both event and normal
            // endings.
            if (match.IsEnd)
            {
                yield return SendingAllDailyQuestProgress();

                if (matchBehavior is GameEventMatchBehavior) yield return GameEventEnding();
                else yield return Ending();
            }
            else
            {
                gameInterface.FightFlyPanel.Hide();

                yield return new WaitForSecondsRealtime(1f);

                // A new round follows a one-second pause after the fight panel is hidden.
                NextRound();
            }
        }

        /// <summary>
        /// Branches on the event item's status. Won fetches the rewards and shows the boss victory
        /// window. Lost shows the loss window with a continue option. Any other status ends the
        /// match at once.
        /// </summary>
        private IEnumerator GameEventEnding()
        {
            GameEventMatchBehavior gameEventMatchBehavior = matchBehavior as GameEventMatchBehavior;
            GameEventItem gameEventItem = DataManager.Instance.GameEventItem;

            gameInterface.FightFlyPanel.Hide();

            switch (gameEventItem.Status)
            {
                case E_GameEventItemStatus.Won:
                    {
                        // No failure callback is given, so the win window is shown whatever the
                        // rewards request does.
                        yield return gameEventMatchBehavior.ReceivingGameEventRewards((value) =>
                        {
                            DataManager.Instance.SetGameEventRewards(value);
                        }, null);

                        WinBossWindow winBossWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<WinBossWindow>();
                        winBossWindow.onCloseButtonClicked                                                                                                 += delegate { winBossWindow.Hide(false); };
                        winBossWindow.Show(gameEventItem);

                        while (winBossWindow.IsActive) yield return null;

                        EndMatch();

                        break;
                    }

                case E_GameEventItemStatus.Lost:
                    {
                        LossBossWindow lossBossWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LossBossWindow>();
                        lossBossWindow.onCloseButtonClicked                                                                                                 += delegate { lossBossWindow.Hide(false); };
                        lossBossWindow.onGameEventItemContinued                                                                                             += delegate { lossBossWindow.Hide(false); DataManager.Instance.ContinueGameEventItem(); };
                        lossBossWindow.Show(gameEventItem);

                        while (lossBossWindow.IsActive) yield return null;

                        // The status is read again after the window closes. If continuing set it
                        // to Play, the match restarts here instead of returning to the menu.
                        if (gameEventItem.Status == E_GameEventItemStatus.Play) RestartGameEventMatch();
                        else EndMatch();

                        break;
                    }

                default:
                    {
                        EndMatch();
                        break;
                    }
            }
        }

        /// <summary>
        /// Fetches the current season first so the result windows can show the stored season rank
        /// next to the freshly fetched one. If that fetch fails, EndMatch stops this coroutine
        /// before any window appears.
        /// </summary>
        private IEnumerator Ending()
        {
            Rank rank = null;

            yield return ReceivingSeasonCurrent((value) =>
            {
                rank = value.data.season.ToSeason().Rank;
            });

            gameInterface.FightFlyPanel.Hide();

            switch (match.PlayerRoundResult.PlayerStatus)
            {
                case E_PlayerStatus.Won:
                    {
                        WinWindow winWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<WinWindow>();
                        winWindow.onCloseButtonClicked += delegate { winWindow.Hide(false); };
                        // Choosing to double sets IsDoubleReward, which then shows a reward window
                        // for twice RewardSilver: 150 becomes 300.
                        winWindow.onRewardSilverDoubled += delegate { winWindow.Hide(false); match.IsDoubleReward = true; };
                        winWindow.Show(match.Id, match.RewardSilver, DataManager.Instance.Season.Rank, rank);

                        while (winWindow.IsActive) yield return null;

                        if (match.IsDoubleReward)
                        {
                            RewardWindow rewardWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<RewardWindow>();
                            rewardWindow.onCloseButtonClicked += delegate { rewardWindow.Hide(false); };
                            rewardWindow.Show(Localization.Instance.Get("window_reward_double_title"), Localization.Instance.Get("window_reward_message"), new ReceivedItem(E_ReceivedItemType.Silver, 0, match.RewardSilver * 2), false);

                            while (rewardWindow.IsActive) yield return null;
                        }

                        break;
                    }

                case E_PlayerStatus.Lost:
                    {
                        LossWindow lossWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LossWindow>();
                        lossWindow.onCloseButtonClicked += delegate { lossWindow.Hide(false); };
                        lossWindow.Show(DataManager.Instance.Season.Rank, rank);

                        while (lossWindow.IsActive) yield return null;

                        break;
                    }

                case E_PlayerStatus.Draw:
                    {
                        // A draw reuses LossWindow, with the third argument set to true.
                        LossWindow drawWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LossWindow>();
                        drawWindow.onCloseButtonClicked += delegate { drawWindow.Hide(false); };
                        drawWindow.Show(DataManager.Instance.Season.Rank, rank, true);

                        while (drawWindow.IsActive) yield return null;

                        break;
                    }
            }

            // The result is recorded in statistics only after the result windows are closed, just
            // before leaving for the menu.
            SingletonMonoBehaviour<StatisticsManager>.Instance.AddMatchResult(match.PlayerRoundResult.PlayerStatus);
            EndMatch();
        }

        /// <summary>
        /// Retry loop for the season request. Response code 0 shows an error window and tries again
        /// once it is closed. Any other error code shows a window and then ends the match. The
        /// success callback runs only for a request without error.
        /// </summary>
        private IEnumerator ReceivingSeasonCurrent(System.Action<SeasonBody> success)
        {
            while (true)
            {
                Request request = SingletonMonoBehaviour<NetworkController>.Instance.GetSeasonCurrent();

                while (request.IsDone == false) yield return null;

                if (request.IsError)
                {
                    switch (request.ResponseCode)
                    {
                        case 0:
                            {
                                ErrorWindow errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                                errorWindow.onCloseButtonClicked += delegate { errorWindow.Hide(false); };
                                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5.0f, false);

                                while (errorWindow.IsActive) yield return null;

                                continue;
                            }

                        default:
                            {
                                ErrorWindow errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                                errorWindow.onCloseButtonClicked += delegate { errorWindow.Hide(false); };
                                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0, false);

                                while (errorWindow.IsActive) yield return null;

                                break;
                            }
                    }

                    EndMatch();
                    yield break;
                }

                success(request.GetResponse<SeasonBody>());

                break;
            }
        }

        /// <summary>
        /// Sends progress only for quests marked NeedSync, one request at a time in dictionary
        /// order. Each such quest whose IsComplete is true after its send is gathered into the
        /// reward list.
        /// </summary>
        private IEnumerator SendingAllDailyQuestProgress()
        {
            List<DailyQuest> dailyQuestRewards = new List<DailyQuest>();

            foreach (KeyValuePair<int, DailyQuest> item in DataManager.Instance.DailyQuests)
            {
                if (item.Value.NeedSync)
                {
                    yield return SendingDailyQuestProgress(item.Value);

                    if (item.Value.IsComplete)
                    {
                        dailyQuestRewards.Add(item.Value);
                    }
                }
            }

            // Rewards are handed to DataManager only when at least one quest was gathered.
            if (dailyQuestRewards.Count > 0) DataManager.Instance.SetDailyQuestRewards(dailyQuestRewards.ToArray());
        }

        /// <summary>
        /// Same retry pattern as the season request. A non-zero error code returns without calling
        /// Sync and without ending the match, so the quests after it are still sent.
        /// </summary>
        private IEnumerator SendingDailyQuestProgress(DailyQuest dailyQuest)
        {
            while (true)
            {
                Request request = SingletonMonoBehaviour<NetworkController>.Instance.SetProgressDailyQuest(dailyQuest.Id, dailyQuest.CurrentValue);

                while (request.IsDone == false) yield return null;

                if (request.IsError)
                {
                    switch (request.ResponseCode)
                    {
                        case 0:
                            {
                                ErrorWindow errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                                errorWindow.onCloseButtonClicked += delegate { errorWindow.Hide(false); };
                                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5.0f, false);

                                while (errorWindow.IsActive) yield return null;

                                continue;
                            }

                        default:
                            {
                                ErrorWindow errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                                errorWindow.onCloseButtonClicked += delegate { errorWindow.Hide(false); };
                                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0, false);

                                while (errorWindow.IsActive) yield return null;

                                break;
                            }
                    }

                    yield break;
                }

                // Sync is called only after the server accepted the value.
                dailyQuest.Sync();

                break;
            }
        }

        #region GameProcess Event Handlers
        private void GameProcess_OnRoundStarted()
        {
            UpdateBoosts();
        }

        private void GameProcess_OnRoundEnded()
        {
            // Every round end starts the result coroutine, which finishes with NextRound or the
            // end-of-match flow.
            StartCoroutine(RoundResultCoroutine());
        }
        #endregion

        #region TimeManager Event Handlers
        private void TimeManager_OnEverySecondUpdate()
        {
            // Refreshed every second, so the button states follow changes in
            // DataManager.CanUseBoost while a round is running.
            UpdateBoosts();
        }
        #endregion

        #region GameInterface Event Handlers
        private void GameInterface_OnBoostButtonClicked(E_BoostType boostType)
        {
            // Both conditions are checked again when the button is clicked. The stored boost count
            // is charged through UseBoost only when match.IsBoostSpent is true; otherwise only
            // gameProcess applies the boost.
            if (DataManager.Instance.CanUseBoost(boostType) && gameProcess.CanUseBoost(boostType))
            {
                if (match.IsBoostSpent) DataManager.Instance.UseBoost(boostType);
                gameProcess.UseBoost(boostType);

                UpdateBoosts();
            }
        }
        #endregion
    }
}
