/*
 * Plays one battle round between two Ship components, whose outcome is already fixed by the round
 * results passed in. Init gives each ship its data, skin textures and max HP, and links each
 * ship's bullet-end callback to the other ship's hit effects. ShowBattle then replays the round:
 * it ramps the player's stats up, plays any heart healing, and trades one point of fire per tick
 * until a ship's HP or both attacks reach zero. ShowAfterBattle shows buffs or explosions based on
 * each side's status. The static events mark the start and end of the fighting, and IsPause can
 * hold the coroutine just after each one.
 */
using Lanvedex.Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex.Game.Battle
{
    public class BattleHandler : MonoBehaviour
    {
        [SerializeField] Ship playerShip = default;
        [SerializeField] Ship opponentShip = default;

        /// <summary>
        /// Attack value at which a ship dodges the other's stream of fire. It is drawn once per
        /// battle in ShowBattle and compared against the other ship's remaining attack on every
        /// tick.
        /// </summary>
        int playerDodgeFactor;
        int opponentDodgeFactor;

        /// <summary>
        /// Cached yield objects reused every tick, so no new object is made each time; being
        /// realtime, they ignore Time.timeScale. A tick is 0.1 s while both ships fire and 0.08 s
        /// for healing or when only one ship still fires.
        /// </summary>
        WaitForSecondsRealtime normalWaitForSeconds = new WaitForSecondsRealtime(0.1f);
        WaitForSecondsRealtime specialWaitForSeconds = new WaitForSecondsRealtime(0.08f);

        public static event Action onBattleStarted;
        public static event Action onBattleEnded;

        /// <summary>
        /// While true, ShowBattle waits frame by frame after it raises onBattleStarted and again
        /// after onBattleEnded, so a listener can hold the sequence.
        /// </summary>
        public bool IsPause { get; set; }

        public Ship PlayerShip
        {
            get { return playerShip; }
        }

        public Ship OpponentShip
        {
            get { return opponentShip; }
        }

        /// <summary>
        /// Must run before ShowBattle, since the ships need their data, textures and max HP first.
        /// </summary>
        public void Init(PlayerInfo playerInfo, PlayerInfo opponentInfo)
        {
            // Init player ship
            playerShip.Init(ShipTypeResources.GetShipData(playerInfo.ShipTypeId), new Dictionary<E_SkinState, Texture2D>()
            {
                { E_SkinState.HP_100, SkinTypeResources.GetTexture(playerInfo.SkinTypeId) },
                { E_SkinState.HP_70, SkinTypeResources.Get30Texture(playerInfo.SkinTypeId) },
                { E_SkinState.HP_30, SkinTypeResources.Get70Texture(playerInfo.SkinTypeId) },
            }, Singleton<DataManager>.Instance.Ships[playerInfo.ShipTypeId].GetHp(playerInfo.ShipLevel));
            playerShip.onBulletAnimationEnded = opponentShip.ShowRicochetAndSplash;

            // Init opponent ship
            opponentShip.Init(ShipTypeResources.GetShipData(opponentInfo.ShipTypeId), new Dictionary<E_SkinState, Texture2D>()
            {
                { E_SkinState.HP_100, SkinTypeResources.GetTexture(opponentInfo.SkinTypeId) },
                { E_SkinState.HP_70, SkinTypeResources.Get30Texture(opponentInfo.SkinTypeId) },
                { E_SkinState.HP_30, SkinTypeResources.Get70Texture(opponentInfo.SkinTypeId) },
            }, Singleton<DataManager>.Instance.Ships[opponentInfo.ShipTypeId].GetHp(opponentInfo.ShipLevel));
            opponentShip.onBulletAnimationEnded = playerShip.ShowRicochetAndSplash;
        }

        /// <summary>
        /// The player's attack and defense start from the round's values and count up to the
        /// result. The opponent's stats are set straight to its result values.
        /// </summary>
        public IEnumerator ShowBattle(Round round, PlayerRoundResult playerRoundResult, PlayerRoundResult opponentRoundResult)
        {
            onBattleStarted?.Invoke();

            // Waits one frame so onBattleStarted listeners can run, and possibly set IsPause,
            // before the pause check.
            yield return null;

            while (IsPause)
            {
                yield return null;
            }

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/BattleStart");

            playerShip.Attack = round.Attack;
            playerShip.Defense = round.Defense;

            opponentShip.Attack = opponentRoundResult.Attack;
            opponentShip.Defense = opponentRoundResult.Defense;

            playerShip.ShowShipBonus();
            opponentShip.ShowShipBonus();

            // Adds one to attack and defense per frame, and Mathf.Min stops each at its target.
            // For example, attack 3 with target 6 goes 4, 5, 6 over three frames. A start of 8
            // with target 6 drops straight to 6, because Min(9, 6) is 6.
            while (playerShip.Attack != playerRoundResult.Attack ||
                playerShip.Defense != playerRoundResult.Defense)
            {
                playerShip.Attack = Mathf.Min(++playerShip.Attack, playerRoundResult.Attack);

                playerShip.Defense = Mathf.Min(++playerShip.Defense, playerRoundResult.Defense);

                yield return null;
            }

            playerShip.Attack = playerRoundResult.Attack;
            playerShip.Defense = playerRoundResult.Defense;

            yield return new WaitForSecondsRealtime(1.0f);

            // Shows HP without the heal amount first, so the heart animation can climb back to the
            // result. For example, Hp 20 with HpAdd 5 shows 15, then rises one point per tick to
            // 20.
            playerShip.Hp = playerRoundResult.Hp - playerRoundResult.HpAdd;
            opponentShip.Hp = opponentRoundResult.Hp - opponentRoundResult.HpAdd;

            if (playerRoundResult.IsHeartBuff || opponentRoundResult.IsHeartBuff)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/HeartUse");

                if (playerRoundResult.IsHeartBuff)
                {
                    playerShip.ShowBuff(E_ChipType.HeartBuff);
                }

                if (opponentRoundResult.IsHeartBuff)
                {
                    opponentShip.ShowBuff(E_ChipType.HeartBuff);
                }

                int playerHpAdd = playerRoundResult.HpAdd;
                int opponentHpAdd = opponentRoundResult.HpAdd;

                // Both heals run in the same loop at one HP per ship per tick, so the larger HpAdd
                // sets how long it lasts.
                while (playerHpAdd != 0 || opponentHpAdd != 0)
                {
                    if (playerHpAdd > 0)
                    {
                        playerShip.AddHp(1);
                        --playerHpAdd;
                    }

                    if (opponentHpAdd > 0)
                    {
                        opponentShip.AddHp(1);
                        --opponentHpAdd;
                    }

                    yield return specialWaitForSeconds;
                }

                if (playerRoundResult.IsHeartBuff)
                {
                    playerShip.HideBuff(E_ChipType.HeartBuff);
                }

                if (opponentRoundResult.IsHeartBuff)
                {
                    opponentShip.HideBuff(E_ChipType.HeartBuff);
                }
            }

            // Sets the exact result HP. When neither ship has the heart buff, this is where HP
            // jumps straight to the result.
            playerShip.Hp = playerRoundResult.Hp;
            opponentShip.Hp = opponentRoundResult.Hp;

            string[] battleMusicNames = new string[] { "Music/Battle1", "Music/Battle2" };
            // Int Random.Range excludes its upper bound, so the index is 0 or 1.
            SingletonMonoBehaviour<AudioManager>.Instance.PlayMusic(battleMusicNames[UnityEngine.Random.Range(0, battleMusicNames.Length)], true, 0);

            // The upper bound is exclusive. For example, DodgeAttack 2 with opponent attack 10
            // gives a factor from 2 to 8; when the opponent's attack counts down to it, the player
            // dodges.
            playerDodgeFactor = UnityEngine.Random.Range(playerRoundResult.DodgeAttack, opponentRoundResult.Attack - 1);
            opponentDodgeFactor = UnityEngine.Random.Range(opponentRoundResult.DodgeAttack, playerRoundResult.Attack - 1);

            while (true)
            {
                // Stops once either hull is at zero HP or neither ship has attack left.
                if (playerShip.Hp == 0 || opponentShip.Hp == 0 || (playerShip.Attack == 0 && opponentShip.Attack == 0))
                {
                    break;
                }

                // When DodgeAttack is positive and the player's remaining attack reaches the
                // opponent's factor, the player loses DodgeAttack points of attack at once through
                // SetMiss, and the opponent shows the dodge.
                if (playerShip.Attack == opponentDodgeFactor && opponentRoundResult.DodgeAttack > 0)
                {
                    playerShip.SetMiss(opponentRoundResult.DodgeAttack);
                    opponentShip.SetDodge(opponentRoundResult.DodgeAttack);
                }

                if (opponentShip.Attack == playerDodgeFactor && playerRoundResult.DodgeAttack > 0)
                {
                    opponentShip.SetMiss(playerRoundResult.DodgeAttack);
                    playerShip.SetDodge(playerRoundResult.DodgeAttack);
                }

                // Each ship with attack left spends one point and deals one damage; ReceiveDamage
                // takes it from defense before HP.
                if (playerShip.Attack > 0)
                {
                    playerShip.DealDamage(1);
                    opponentShip.ReceiveDamage(1);
                }

                if (opponentShip.Attack > 0)
                {
                    opponentShip.DealDamage(1);
                    playerShip.ReceiveDamage(1);
                }

                // Uses the shorter tick once only one side is still firing.
                if (playerShip.Attack == 0 || opponentShip.Attack == 0)
                {
                    yield return specialWaitForSeconds;
                }
                else
                {
                    yield return normalWaitForSeconds;
                }
            }

            SingletonMonoBehaviour<AudioManager>.Instance.StopMusic();

            onBattleEnded?.Invoke();

            // Waits one frame after onBattleEnded so listeners can set IsPause, then honors it the
            // same way as at the start.
            yield return null;

            while (IsPause)
            {
                yield return null;
            }
        }

        /// <summary>
        /// If both sides are Neutralized, buff icons appear on the other side's ship, and only the
        /// opponent's parrot buff adds a 1 s wait. If either side Lost, a loser left with 0 HP
        /// explodes, the winner is shown 0.5 s later, and the scene holds for 2 s. Any other status
        /// pair shows nothing.
        /// </summary>
        public IEnumerator ShowAfterBattle(Round round, PlayerRoundResult playerRoundResult, PlayerRoundResult opponentRoundResult)
        {
            if (playerRoundResult.PlayerStatus == E_PlayerStatus.Neutralized && opponentRoundResult.PlayerStatus == E_PlayerStatus.Neutralized)
            {
                if (playerRoundResult.IsParrotBuff)
                {
                    opponentShip.ShowBuff(E_ChipType.ParrotBuff);
                }

                if (playerRoundResult.IsOctopusBuff)
                {
                    opponentShip.ShowBuff(E_ChipType.OctopusBuff);
                }

                if (opponentRoundResult.IsParrotBuff)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/ParrotUse");
                    playerShip.ShowBuff(E_ChipType.ParrotBuff);
                    yield return new WaitForSecondsRealtime(1.0f);
                }

                if (opponentRoundResult.IsOctopusBuff)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/OctopusUse");
                    playerShip.ShowBuff(E_ChipType.OctopusBuff);
                }
            }
            else if (playerRoundResult.PlayerStatus == E_PlayerStatus.Lost || opponentRoundResult.PlayerStatus == E_PlayerStatus.Lost)
            {
                if (playerRoundResult.PlayerStatus == E_PlayerStatus.Lost && playerRoundResult.HpLeft == 0)
                {
                    playerShip.ShowBoom();
                }

                if (opponentRoundResult.PlayerStatus == E_PlayerStatus.Lost && opponentRoundResult.HpLeft == 0)
                {
                    opponentShip.ShowBoom();
                }

                yield return new WaitForSecondsRealtime(0.5f);

                if (playerRoundResult.PlayerStatus == E_PlayerStatus.Won)
                {
                    playerShip.ShowWinner();
                }

                if (opponentRoundResult.PlayerStatus == E_PlayerStatus.Won)
                {
                    opponentShip.ShowWinner();
                }

                yield return new WaitForSecondsRealtime(2.0f);
            }
        }
    }
}
