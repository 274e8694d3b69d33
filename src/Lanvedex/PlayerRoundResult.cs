/*
 * Immutable snapshot of one player's side of a battle round: status, attack, defense, dodged
 * attack, hit points before, left and added, and three buff flags. Every value comes in through
 * the constructor and has a private setter, so the object cannot change afterwards. ToString
 * exists for logging.
 */
namespace Lanvedex
{
    public class PlayerRoundResult {
        
        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public E_PlayerStatus PlayerStatus {get; private set;}
        public int Attack {get; private set;}
        public int Defense {get; private set;}
        public int DodgeAttack {get; private set;}
        public int Hp {get; private set;}
        public int HpLeft {get; private set;}
        public int HpAdd {get; private set;}
        public bool IsHeartBuff {get; private set;}
        public bool IsOctopusBuff {get; private set;}
        public bool IsParrotBuff {get; private set;}

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public PlayerRoundResult(
            E_PlayerStatus playerStatus,
            int attack,
            int defense,
            int dodgeAttack,
            bool isHeartBuff,
            bool isOctopusBuff,
            bool isParrotBuff,
            
            int hp,
            int hpLeft,
            int hpAdd) {

            // The constructor takes its parameters in a different order from the properties. The
            // three buff booleans come before hp, hpLeft and hpAdd, so positional callers must
            // pass the flags before the three hit-point ints.
            PlayerStatus = playerStatus;
            Attack = attack;
            Defense = defense;
            DodgeAttack = dodgeAttack;
            Hp = hp;
            HpLeft = hpLeft;
            HpAdd = hpAdd;

            IsHeartBuff = isHeartBuff;
            IsOctopusBuff = isOctopusBuff;
            IsParrotBuff = isParrotBuff;
        }

        public override string ToString() {
            // Fields print in the order the properties are declared, not in constructor order, so
            // Hp, HpLeft and HpAdd appear before the buff flags.
            return string.Format(
                "[PlayerRoundResult] " +
                "PlayerStatus: {0}, " +
                "Attack: {1}, " +
                "Defense: {2}, " +
                "DodgeAttack: {3}, " +
                "Hp: {4}, " +
                "HpLeft: {5}, " +
                "HpAdd: {6}, " +
                "IsHeartBuff: {7}, " +
                "IsOctopusBuff: {8}, " +
                "IsParrotBuff: {9}", 
                PlayerStatus, 
                Attack, 
                Defense, 
                DodgeAttack, 
                Hp,
                HpLeft,
                HpAdd,
                IsHeartBuff,
                IsOctopusBuff,
                IsParrotBuff);
        }
    }
}
