/*
 * Counts daily quest progress during a match. It listens to static events raised by GameController
 * and GameProcess and adds to every quest whose type fits the event. Subscriptions are made in
 * OnEnable and removed in OnDisable. The quest collection is read from DataManager in Start, and
 * the component disables itself there when the match has daily quests turned off. Each handler
 * walks the whole collection, so two quests of the same type both advance from one event. Values
 * are only accumulated here; GameController's SendingAllDailyQuestProgress later sends quests
 * marked NeedSync to the server when the match ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvedex.Game.MatchBehavior;
using Lanvedex.Network;
using Lanvedex.Window;
using Lanvedex.Network.Response;

namespace Lanvedex.Game
{
    public class DailyQuestHandler : MonoBehaviour
    {
        /// <summary>
        /// Quest collection from DataManager, keyed by int. Handlers change the quest objects
        /// through AddCurrentValue and never add or remove entries.
        /// </summary>
        Dictionary<int, DailyQuest> dailyQuests;

        void OnEnable()
        {
            GameController.onMatchChenged += GameController_OnMatchChenged;
            GameProcess.onChipsDeleted += GameProcess_OnChipsDeleted;
            GameProcess.onChipMatchCollected += GameProcess_OnChipMatchCollected;
            GameProcess.onComboEnded += GameProcess_OnComboEnded;
            GameProcess.onChipBuffCollected += GameProcess_OnChipBuffCollected;
        }

        /// <summary>
        /// Mirrors OnEnable one for one. The events are static, so without this a disabled or
        /// destroyed handler would keep receiving them.
        /// </summary>
        void OnDisable()
        {
            GameController.onMatchChenged -= GameController_OnMatchChenged;
            GameProcess.onChipsDeleted -= GameProcess_OnChipsDeleted;
            GameProcess.onChipMatchCollected -= GameProcess_OnChipMatchCollected;
            GameProcess.onComboEnded -= GameProcess_OnComboEnded;
            GameProcess.onChipBuffCollected -= GameProcess_OnChipBuffCollected;
        }

        void Start()
        {
            dailyQuests = DataManager.Instance.DailyQuests;

            // Setting enabled to false runs OnDisable, which removes all five subscriptions, so
            // nothing is counted for a match without daily quests.
            if (!DataManager.Instance.Match.IsDailyQuestEnabled) this.enabled = false;
        }

        /// <summary>
        /// Raised by GameController once per round, after the round result has been stored in the
        /// match, so every field read here belongs to the round just played.
        /// </summary>
        void GameController_OnMatchChenged(Match match)
        {
            foreach (KeyValuePair<int, DailyQuest> item in dailyQuests)
            {
                switch (item.Value.Type)
                {
                    case E_DailyQuestType.DEAL_DAMAGE:
                        {
                            // If the opponent survives, the damage is the player's attack minus
                            // what the opponent dodged: Attack 30 and DodgeAttack 10 add 20.
                            // Otherwise the opponent's Hp plus Defense is added instead, for
                            // example 40 + 15 = 55, and the player's attack is not used.
                            if (match.OpponentRoundResult.HpLeft > 0) item.Value.AddCurrentValue(match.PlayerRoundResult.Attack - match.OpponentRoundResult.DodgeAttack);
                            else item.Value.AddCurrentValue(match.OpponentRoundResult.Hp + match.OpponentRoundResult.Defense);

                            break;
                        }

                    case E_DailyQuestType.WIN_MATCHES:
                        {
                            // Counts only on the final round and only for a win, so draws and
                            // losses add nothing.
                            if (match.IsEnd && match.PlayerRoundResult.PlayerStatus == E_PlayerStatus.Won) item.Value.AddCurrentValue(1);

                            break;
                        }

                    case E_DailyQuestType.PLAY_MATCHES:
                        {
                            // Every finished match counts once, whatever its outcome.
                            if (match.IsEnd) item.Value.AddCurrentValue(1);

                            break;
                        }

                    case E_DailyQuestType.COLLECT_DEFENSE:
                        {
                            // Added every round, not only when the match ends.
                            item.Value.AddCurrentValue(match.PlayerRoundResult.Defense);

                            break;
                        }
                }
            }
        }

        void GameProcess_OnChipMatchCollected(ChipMatchInfo chipMatchInfo)
        {
            foreach (KeyValuePair<int, DailyQuest> item in dailyQuests)
            {
                switch (item.Value.Type)
                {
                    case E_DailyQuestType.COLLECT_FOUR_IN_ROW:
                        {
                            // Uses >= rather than ==, so a five-chip match also advances this
                            // quest. One such match adds 1 to both the four and the five quest.
                            if (chipMatchInfo.chipCount >= 4) item.Value.AddCurrentValue(1);

                            break;
                        }

                    case E_DailyQuestType.COLLECT_FIVE_IN_ROW:
                        {
                            if (chipMatchInfo.chipCount >= 5) item.Value.AddCurrentValue(1);

                            break;
                        }
                }
            }
        }

        void GameProcess_OnChipsDeleted(E_ChipType chipType, int count)
        {
            foreach (KeyValuePair<int, DailyQuest> item in dailyQuests)
            {
                switch (item.Value.Type)
                {
                    case E_DailyQuestType.COLLECT_CHIP_WHEEL:
                        {
                            // Adds the number of chips removed: deleting 3 Wheel chips adds 3.
                            // Deletions of any other chip type are ignored by this case.
                            if (chipType == E_ChipType.Wheel) item.Value.AddCurrentValue(count);

                            break;
                        }

                    case E_DailyQuestType.COLLECT_CHIP_BARREL:
                        {
                            if (chipType == E_ChipType.Barrel) item.Value.AddCurrentValue(count);

                            break;
                        }

                    case E_DailyQuestType.COLLECT_CHIP_REVOLVER:
                        {
                            if (chipType == E_ChipType.Revolver) item.Value.AddCurrentValue(count);

                            break;
                        }

                    case E_DailyQuestType.COLLECT_CHIP_BOMB:
                        {
                            if (chipType == E_ChipType.Bomb) item.Value.AddCurrentValue(count);

                            break;
                        }

                    case E_DailyQuestType.COLLECT_CHIP_CANNON:
                        {
                            if (chipType == E_ChipType.Cannon) item.Value.AddCurrentValue(count);

                            break;
                        }

                    case E_DailyQuestType.COLLECT_CHIP_BLADES:
                        {
                            if (chipType == E_ChipType.Blades) item.Value.AddCurrentValue(count);

                            break;
                        }

                    case E_DailyQuestType.COLLECT_CHIP_SHIELD:
                        {
                            if (chipType == E_ChipType.Shield) item.Value.AddCurrentValue(count);

                            break;
                        }
                }
            }
        }

        void GameProcess_OnComboEnded(int combo)
        {
            foreach (KeyValuePair<int, DailyQuest> item in dailyQuests)
            {
                switch (item.Value.Type)
                {
                    case E_DailyQuestType.MAKE_5X_COMBO:
                    {
                        // A 6x combo passes both checks, so it advances the 5x and the 6x quests
                        // by 1 each.
                        if (combo >= 5) item.Value.AddCurrentValue(1);

                        break;
                    }
                    
                    case E_DailyQuestType.MAKE_6X_COMBO:
                    {
                        if (combo >= 6) item.Value.AddCurrentValue(1);

                        break;
                    }
                }
            }
        }

        void GameProcess_OnChipBuffCollected(E_ChipType obj)
        {
            foreach (KeyValuePair<int, DailyQuest> item in dailyQuests)
            {
                switch (item.Value.Type)
                {
                    // The chip type argument is not read, so a buff from any chip type counts as
                    // one use.
                    case E_DailyQuestType.USE_ANY_CHIP_BUFF:
                    {
                        item.Value.AddCurrentValue(1);

                        break;
                    }
                }
            }
        }
    }
}
