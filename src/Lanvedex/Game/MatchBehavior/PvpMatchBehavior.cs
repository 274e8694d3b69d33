/*
 * Drives a player-versus-player match through the server: round input is posted, then the round
 * result is polled and cached by round number. Both network coroutines loop on the same request
 * until it completes. After a window for response code 0 they retry, and after any other error
 * they end the match. Polling also waits two seconds and tries again on response code 615. Chip
 * choices for a round are derived from the cached results, so GetRoundSettings depends on earlier
 * ReceivingGetMatchRound calls having stored them.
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
    public class PvpMatchBehavior : IMatchBehavior
    {
        /// <summary>
        /// Server round results keyed by round number; an entry is overwritten when the same round
        /// is fetched again.
        /// </summary>
        Dictionary<int, MatchRoundResult> matchRoundResults = new Dictionary<int, MatchRoundResult>();

        /// <summary>
        /// The player is always offered Scatter and Spyglass. Heart is offered only in rounds after
        /// 0 when the cached HP left for this round is below the HP recorded for round 1, which
        /// requires both rounds to be cached. Octopus and Parrot are offered in every round but 2.
        /// The opponent's chips mirror the Octopus and Parrot flags of its cached result for this
        /// round, if there is one.
        /// </summary>
        public RoundSettings GetRoundSettings(Round round)
        {
            List<E_ChipType> playerChips = new List<E_ChipType>();
            playerChips.Add(E_ChipType.ScatterBuff);
            playerChips.Add(E_ChipType.SpyglassBuff);

            if (round.Number > 0 && matchRoundResults[round.Number].PlayerRoundResult.HpLeft < matchRoundResults[1].PlayerRoundResult.Hp)
            {
                playerChips.Add(E_ChipType.HeartBuff);
            }

            if (round.Number != 2)
            {
                playerChips.Add(E_ChipType.OctopusBuff);
                playerChips.Add(E_ChipType.ParrotBuff);
            }

            List<E_ChipType> opponentChips = new List<E_ChipType>();
            if (matchRoundResults.ContainsKey(round.Number))
            {
                if (matchRoundResults[round.Number].OpponentRoundResult.IsOctopusBuff)
                {
                    opponentChips.Add(E_ChipType.OctopusBuff);
                }

                if (matchRoundResults[round.Number].OpponentRoundResult.IsParrotBuff)
                {
                    opponentChips.Add(E_ChipType.ParrotBuff);
                }
            }

            E_ChipType[] pairChips = new E_ChipType[0];

            return new RoundSettings(playerChips, opponentChips, true, pairChips);
        }

        /// <summary>
        /// Returns true, where TrainingMatchBehavior returns false.
        /// </summary>
        public bool NeedRecheckingMatchStatus()
        {
            return true;
        }

        /// <summary>
        /// Posts the round's attack, defense, which of Heart, Octopus and Parrot were collected,
        /// and boost usage. success runs only once the server accepts, and endMatch runs instead
        /// after any error other than response code 0.
        /// </summary>
        public IEnumerator SendingEndMatchRound(int matchId, Round round, Action success, Action endMatch)
        {
            Request request;
            while (true)
            {
                request = NetworkController.Instance.EndMatchRound(matchId, round.Number, round.Attack, round.Defense, round.IsBuffCollected(E_ChipType.HeartBuff), round.IsBuffCollected(E_ChipType.OctopusBuff), round.IsBuffCollected(E_ChipType.ParrotBuff), round.CatchBoostUsed, round.CleanBoostUsed, round.ShuffleBoostUsed, round.HintBoostUsed);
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

            success?.Invoke();
        }

        public IEnumerator ReceivingGetMatchRound(int matchId, Round round, Action<MatchRoundResult> success, Action endMatch)
        {
            Request request;
            while (true)
            {
                request = NetworkController.Instance.GetMatchRound(matchId, round.Number);
                while (!request.IsDone)
                {
                    yield return null;
                }

                if (!request.IsError)
                {
                    break;
                }

                // Response code 615 shows no window; the loop sleeps two real-time seconds,
                // unaffected by Time.timeScale, and polls the same round again.
                if (request.ResponseCode == 615)
                {
                    yield return new WaitForSecondsRealtime(2);
                    continue;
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

            var responseBody = request.GetResponse<MatchRoundResultBody>();
            // Overwriting an existing entry lets the same round be fetched again without the
            // duplicate-key exception that Add would raise.
            if (matchRoundResults.ContainsKey(round.Number))
            {
                matchRoundResults[round.Number] = responseBody.data.ToMatchRoundResult();
            }
            else
            {
                matchRoundResults.Add(round.Number, responseBody.data.ToMatchRoundResult());
            }

            success?.Invoke(matchRoundResults[round.Number]);
        }
    }
}
