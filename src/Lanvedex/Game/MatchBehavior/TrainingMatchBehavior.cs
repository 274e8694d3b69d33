/*
 * Simulates a match against a bot entirely on the client, producing the same kind of round results
 * that the server-backed behavior returns. Ending a round waits one real-time second and computes
 * the result from the round's input, the previous round's stored result, both ships and random bot
 * stats. It then stores the result under the round number. Fetching a round waits one second and
 * returns that stored result. A round must be ended before it is fetched, and HP carries over from
 * round N-1 to round N when N-1 is stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex.Game.MatchBehavior
{
    public class TrainingMatchBehavior : IMatchBehavior
    {
        /// <summary>
        /// Mutable per-side scratch values for one round, filled in step by step and then copied
        /// into a PlayerRoundResult.
        /// </summary>
        protected struct Player
        {
            public E_PlayerStatus playerStatus;
            public int hp;
            public int hpLeft;
            public int hpAdd;
            public int attack;
            public int defense;
            public int dodgeAttack;
            public bool isHeartBuff;
            public bool isOctopusBuff;
            public bool isParrotBuff;
        }

        protected BotInfo botInfo;
        protected Ship playerShip;
        protected Ship opponentShip;
        private SkinPropertyHandler skinPropertyHandler;

        /// <summary>
        /// Results keyed by round number; protected so the game event subclass can read them and
        /// reseed round 0.
        /// </summary>
        protected Dictionary<int, MatchRoundResult> matchRoundResults = new Dictionary<int, MatchRoundResult>();

        public TrainingMatchBehavior(BotInfo botInfo, Ship playerShip, Ship opponentShip, SkinPropertyHandler skinPropertyHandler)
        {
            this.botInfo = botInfo;
            this.playerShip = playerShip;
            this.opponentShip = opponentShip;
            this.skinPropertyHandler = skinPropertyHandler;
        }

        public bool NeedRecheckingMatchStatus()
        {
            return false;
        }

        /// <summary>
        /// Applies the same chip rules as PvpMatchBehavior.GetRoundSettings, reading the locally
        /// stored results instead of server ones.
        /// </summary>
        public virtual RoundSettings GetRoundSettings(Round round)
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
        /// Add throws if the round number is already stored, so each round can be ended only once
        /// until the results are cleared.
        /// </summary>
        public virtual IEnumerator SendingEndMatchRound(int matchId, Round round, Action success, Action endMatch)
        {
            yield return new WaitForSecondsRealtime(1);

            var matchRoundResult = GetMatchRoundResult(round);
            matchRoundResults.Add(round.Number, matchRoundResult);
            success?.Invoke();
        }

        /// <summary>
        /// A round that was never ended logs a warning and calls endMatch instead of success.
        /// </summary>
        public virtual IEnumerator ReceivingGetMatchRound(int matchId, Round round, Action<MatchRoundResult> success, Action endMatch)
        {
            yield return new WaitForSecondsRealtime(1);

            if (matchRoundResults.ContainsKey(round.Number))
            {
                success?.Invoke(matchRoundResults[round.Number]);
            }
            else
            {
                Debug.LogWarning("Not sent round results number: " + round.Number);
                endMatch?.Invoke();
            }
        }

        protected virtual MatchRoundResult GetMatchRoundResult(Round round)
        {
            // The previous round's result, if stored, supplies both sides' starting HP; without
            // it, both start at full ship HP.
            var lastMatchRoundResult = matchRoundResults.ContainsKey(round.Number - 1) ? matchRoundResults[round.Number - 1] : null;

            Player player = new Player
            {
                playerStatus = E_PlayerStatus.Live,
                hp = lastMatchRoundResult == null ? playerShip.Hp : lastMatchRoundResult.PlayerRoundResult.HpLeft,
                attack = Mathf.FloorToInt(round.Attack * playerShip.AttackModifier),
                defense = Mathf.FloorToInt(round.Defense * playerShip.DefenseModifier),
                isHeartBuff = round.IsBuffCollected(E_ChipType.HeartBuff),
                isParrotBuff = round.IsBuffCollected(E_ChipType.ParrotBuff),
                isOctopusBuff = round.IsBuffCollected(E_ChipType.OctopusBuff)
            };

            // The heal is capped at the ship's full HP and hpAdd records the real gain: HP 80, a
            // heal of 30 and a maximum of 100 give HP 100 and hpAdd 20.
            if (player.isHeartBuff)
            {
                var hp = Math.Min(player.hp + skinPropertyHandler.GetBuffHeartHp(), playerShip.Hp);
                player.hpAdd = hp - player.hp;
                player.hp = hp;
            }

            // Bot attack and defense are drawn from the bot's ranges, scaled by the opponent
            // ship's modifiers, then floored.
            Player other = new Player
            {
                playerStatus = E_PlayerStatus.Live,
                hp = lastMatchRoundResult == null ? opponentShip.Hp : lastMatchRoundResult.OpponentRoundResult.HpLeft,
                attack = Mathf.FloorToInt(UnityEngine.Random.Range(botInfo.AttackMin, botInfo.AttackMax) * opponentShip.AttackModifier),
                defense = Mathf.FloorToInt(UnityEngine.Random.Range(botInfo.DefenseMin, botInfo.DefenseMax) * opponentShip.DefenseModifier)
            };
            // The bot can take Heart only when damaged. Each buff is rolled separately against
            // BuffChance, so a chance of 0.3 gives each buff about a 30% chance.
            other.isHeartBuff = other.hp < opponentShip.Hp ? (UnityEngine.Random.value <= botInfo.BuffChance) : false;
            other.isParrotBuff = UnityEngine.Random.value <= botInfo.BuffChance;
            other.isOctopusBuff = UnityEngine.Random.value <= botInfo.BuffChance;

            // Each of Parrot and Octopus that the player took in the previous round cuts the bot's
            // attack and defense by 5%, floored after each step: attack 100 becomes 95, then 90
            // with both.
            if (lastMatchRoundResult != null)
            {
                if (lastMatchRoundResult.PlayerRoundResult.IsParrotBuff)
                {
                    other.attack = Mathf.FloorToInt(other.attack * 0.95f);
                    other.defense = Mathf.FloorToInt(other.defense * 0.95f);
                }

                if (lastMatchRoundResult.PlayerRoundResult.IsOctopusBuff)
                {
                    other.attack = Mathf.FloorToInt(other.attack * 0.95f);
                    other.defense = Mathf.FloorToInt(other.defense * 0.95f);
                }
            }

            if (other.isHeartBuff)
            {
                // The bot's heal is a fixed 30 capped at full HP, unlike the player's
                // skin-dependent amount.
                var hp = Mathf.Min(other.hp + 30, opponentShip.Hp);
                other.hpAdd = hp - other.hp;
                other.hp = hp;
            }

            // Each side dodges a random part, from 0 to its ship's Dodge fraction, of the attack
            // it receives.
            player.dodgeAttack = Mathf.FloorToInt(other.attack * UnityEngine.Random.Range(0f, playerShip.Dodge));
            other.dodgeAttack = Mathf.FloorToInt(player.attack * UnityEngine.Random.Range(0f, opponentShip.Dodge));

            // Damage is the incoming attack less dodge and defense, applied to HP after any heal
            // and floored at 0: attack 50, dodge 5 and defense 20 take 100 HP to 75.
            int playerAttack = other.attack - player.dodgeAttack - player.defense;
            if (playerAttack > 0)
            {
                player.hpLeft = Mathf.Max(player.hp - playerAttack, 0);
            }
            else
            {
                player.hpLeft = player.hp;
            }

            int otherAttack = player.attack - other.dodgeAttack - other.defense;
            if (otherAttack > 0)
            {
                other.hpLeft = Mathf.Max(other.hp - otherAttack, 0);
            }
            else
            {
                other.hpLeft = other.hp;
            }

            E_MatchStatus matchStatus = E_MatchStatus.Started;
            // If both sides drop to 0, the higher sum of this round's starting HP and defense
            // wins, and equal sums draw.
            if (player.hpLeft == 0 && other.hpLeft == 0)
            {
                if (player.hp + player.defense > other.hp + other.defense)
                {
                    player.playerStatus = E_PlayerStatus.Won;
                    other.playerStatus = E_PlayerStatus.Lost;
                }
                else if (other.hp + other.defense > player.hp + player.defense)
                {
                    player.playerStatus = E_PlayerStatus.Lost;
                    other.playerStatus = E_PlayerStatus.Won;
                }
                else
                {
                    player.playerStatus = E_PlayerStatus.Draw;
                    other.playerStatus = E_PlayerStatus.Draw;
                }

                matchStatus = E_MatchStatus.Ended;
            }
            else if (player.hpLeft == 0 || other.hpLeft == 0 || round.Number >= 3)
            {
                // Otherwise the match ends when one side reaches 0, or from round 3 on, and the
                // side with more HP left wins; equal HP is a draw. Earlier rounds in which both
                // sides are still alive stay Started, with both sides Live.
                if (player.hpLeft > other.hpLeft)
                {
                    player.playerStatus = E_PlayerStatus.Won;
                    other.playerStatus = E_PlayerStatus.Lost;
                }
                else if (other.hpLeft > player.hpLeft)
                {
                    player.playerStatus = E_PlayerStatus.Lost;
                    other.playerStatus = E_PlayerStatus.Won;
                }
                else
                {
                    player.playerStatus = E_PlayerStatus.Draw;
                    other.playerStatus = E_PlayerStatus.Draw;
                }

                matchStatus = E_MatchStatus.Ended;
            }

            PlayerRoundResult playerRoundResult = new PlayerRoundResult(player.playerStatus, player.attack, player.defense, player.dodgeAttack, player.isHeartBuff, player.isOctopusBuff, player.isParrotBuff, player.hp, player.hpLeft, player.hpAdd);
            PlayerRoundResult otherRoundResult = new PlayerRoundResult(other.playerStatus, other.attack, other.defense, other.dodgeAttack, other.isHeartBuff, other.isOctopusBuff, other.isParrotBuff, other.hp, other.hpLeft, other.hpAdd);
            return new MatchRoundResult(playerRoundResult, otherRoundResult, matchStatus, 0);
        }
    }
}
