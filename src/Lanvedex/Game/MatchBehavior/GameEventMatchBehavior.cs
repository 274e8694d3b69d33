/*
 * Runs a bot match for a game event item, reusing the locally simulated rounds of its base class
 * and reporting each round's outcome to the server. After the base yields a round's stored result,
 * the item's status is set from that result and sent with the round's boost usage. The result
 * reaches the caller only once that send succeeds. Event rewards are fetched separately, and
 * Restart reseeds the stored rounds so a new simulation starts against an opponent with a given
 * amount of HP left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using Lanvedex.Window;
using UnityEngine;

namespace Lanvedex.Game.MatchBehavior
{
    public class GameEventMatchBehavior : TrainingMatchBehavior
    {
        /// <summary>
        /// Item whose status is set from each round's outcome; its Id and GameEventId key the
        /// server calls.
        /// </summary>
        private GameEventItem gameEventItem;

        public GameEventMatchBehavior(GameEventItem gameEventItem, BotInfo botInfo, Ship playerShip, Ship opponentShip, SkinPropertyHandler skinPropertyHandler) : base(botInfo, playerShip, opponentShip, skinPropertyHandler)
        {
            this.gameEventItem = gameEventItem;
        }

        /// <summary>
        /// Requires that SendingEndMatchRound has already stored a result for this round. The base
        /// runs with null callbacks only for its one-second wait, and the result is then read
        /// straight from matchRoundResults, so the lookup needs the round to be present.
        /// </summary>
        public override IEnumerator ReceivingGetMatchRound(int matchId, Round round, Action<MatchRoundResult> success, Action endMatch)
        {
            yield return base.ReceivingGetMatchRound(matchId, round, null, null);

            var matchRoundResult = matchRoundResults[round.Number];
            // A draw counts as a win for the event item, and a match still in progress marks it
            // Play.
            if (matchRoundResult.MatchStatus == E_MatchStatus.Ended)
            {
                if (matchRoundResult.PlayerRoundResult.PlayerStatus == E_PlayerStatus.Won || matchRoundResult.PlayerRoundResult.PlayerStatus == E_PlayerStatus.Draw)
                {
                    gameEventItem.SetStatus(E_GameEventItemStatus.Won);
                }
                else
                {
                    gameEventItem.SetStatus(E_GameEventItemStatus.Lost);
                }
            } 
            else
            {
                gameEventItem.SetStatus(E_GameEventItemStatus.Play);
            }

            Request request;
            // Resends until the server accepts the request. On response code 0 an error window is
            // shown with 5 as its third argument, and the request is retried once the window
            // closes. Any other error shows a window with 0, waits for it to close, then calls
            // endMatch and stops without calling success.
            while (true)
            {
                request = NetworkController.Instance.SetGameEventItemResult(gameEventItem.Id, gameEventItem.Status, round.CatchBoostUsed, round.CleanBoostUsed, round.ShuffleBoostUsed, round.HintBoostUsed);
                while (!request.IsDone)
                {
                    yield return null;
                }

                if (!request.IsError)
                {
                    break;
                }

                if (request.ResponseCode == 0)
                {
                    var errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                    errorWindow.onCloseButtonClicked += () =>
                    {
                        errorWindow.Hide(false);
                    };
                    errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5, false);

                    while (errorWindow.IsActive)
                        yield return null;

                    continue;
                }

                var errorWindow2 = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow2.onCloseButtonClicked += () =>
                {
                    errorWindow2.Hide(false);
                };
                errorWindow2.Show(request.ResponseCode, request.ResponseMessage, 0, false);

                while (errorWindow2.IsActive)
                    yield return null;

                endMatch?.Invoke();
                yield break;
            }

            // Reached only after a successful send, so the caller gets the round result only once
            // the status call has succeeded.
            success?.Invoke(matchRoundResult);
        }

        /// <summary>
        /// Fetches the rewards for the item's game event with the same retry and error-window
        /// handling as the round report, then converts the response's reward list and passes it to
        /// success.
        /// </summary>
        public IEnumerator ReceivingGameEventRewards(Action<GameEventReward[]> success, Action endMatch)
        {
            Request request;
            while (true)
            {
                request = NetworkController.Instance.GetGameEventRewards(gameEventItem.GameEventId);
                while (!request.IsDone)
                {
                    yield return null;
                }

                if (!request.IsError)
                {
                    break;
                }

                if (request.ResponseCode == 0)
                {
                    var errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                    errorWindow.onCloseButtonClicked += () =>
                    {
                        errorWindow.Hide(false);
                    };
                    errorWindow.Show(request.ResponseCode, request.ResponseMessage, 5, false);

                    while (errorWindow.IsActive)
                        yield return null;

                    continue;
                }

                var errorWindow2 = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow2.onCloseButtonClicked += () =>
                {
                    errorWindow2.Hide(false);
                };
                errorWindow2.Show(request.ResponseCode, request.ResponseMessage, 0, false);

                while (errorWindow2.IsActive)
                    yield return null;

                endMatch?.Invoke();
                yield break;
            }

            var responseBody = request.GetResponse<GameEventRewardsBody>();
            success?.Invoke(responseBody.data.rewards.ToGameEventRewards());
        }

        /// <summary>
        /// Replaces all stored rounds with a synthetic round 0, which GetMatchRoundResult reads as
        /// the previous round for round 1. The player starts at full ship HP and the opponent at
        /// opponentHpLeft, for example 40 of 100. The player's Parrot and Octopus flags are false,
        /// so the bot's stats are not cut in round 1.
        /// </summary>
        public void Restart(int opponentHpLeft)
        {
            PlayerRoundResult playerRoundResult = new PlayerRoundResult(E_PlayerStatus.Live, 0, 0, 0, false, false, false, playerShip.Hp, playerShip.Hp, 0);
            PlayerRoundResult opponentRoundResult = new PlayerRoundResult(E_PlayerStatus.Live, 0, 0, 0, false, false, false, opponentShip.Hp, opponentHpLeft, 0);
            MatchRoundResult matchRoundResult = new MatchRoundResult(playerRoundResult, opponentRoundResult, E_MatchStatus.Started, 0);

            matchRoundResults.Clear();
            matchRoundResults.Add(0, matchRoundResult);
        }
    }
}
