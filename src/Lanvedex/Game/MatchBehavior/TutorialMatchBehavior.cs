using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex.Game.MatchBehavior
{
    /// <summary>
    /// Матч обучения против слабого бота (DataManager.CreateTutorialMatch), по сценарию TutorialProcess:
    /// раунд 1 - заданное поле для трёх подсказанных ходов, без баффов и бустов; после него у бота осьминог и попугай,
    /// чтобы в раунде 2 показать бусты Clean и Catch. Бот не уклоняется, его выстрелы не пробивают защиту игрока,
    /// в раунде 1 он не тонет; матч кончается победой игрока, когда бот потоплен или после раунда 3.
    /// </summary>
    public class TutorialMatchBehavior : TrainingMatchBehavior
    {
        #region Constants

        /// <summary>
        /// Фишки раунда 1 в порядке, в котором их берёт Grid (bufferChipTypes), цифра = E_ChipType:
        /// счастливая фишка, поле по столбцам (от строки 0), затем падающие фишки после подсказанных ходов:
        /// 3 Blades (5,4)-(6,4), 4 Cannon (4,3)-(4,4), 3 Shield (3,3)-(4,3).
        /// </summary>
        private const string GUIDED_ROUND_CHIPS =
            "5" +
            "02260566" + "26423322" + "62244516" + "26641210" + "63564135" + "11045116" + "10330554" + "33662602" +
            "045" + "2036" + "403";

        #endregion

        #region Constructors

        public TutorialMatchBehavior(BotInfo botInfo, Ship playerShip, Ship opponentShip, SkinPropertyHandler skinPropertyHandler) : base(botInfo, playerShip, opponentShip, skinPropertyHandler)
        {
        }

        #endregion

        #region Methods

        public override RoundSettings GetRoundSettings(Round round)
        {
            if (round.Number > 0)
            {
                return base.GetRoundSettings(round);
            }

            E_ChipType[] chipTypes = new E_ChipType[GUIDED_ROUND_CHIPS.Length];
            for (int i = 0; i < chipTypes.Length; i++)
            {
                chipTypes[i] = (E_ChipType)(GUIDED_ROUND_CHIPS[i] - '0');
            }

            return new RoundSettings(new List<E_ChipType>(), new List<E_ChipType>(), false, chipTypes);
        }

        protected override MatchRoundResult GetMatchRoundResult(Round round)
        {
            int number = round.Number;
            var lastMatchRoundResult = matchRoundResults.ContainsKey(number - 1) ? matchRoundResults[number - 1] : null;

            int hp = lastMatchRoundResult == null ? playerShip.Hp : lastMatchRoundResult.PlayerRoundResult.HpLeft;
            int attack = Mathf.FloorToInt(round.Attack * playerShip.AttackModifier);
            int defense = Mathf.FloorToInt(round.Defense * playerShip.DefenseModifier);

            int otherHp = lastMatchRoundResult == null ? opponentShip.Hp : lastMatchRoundResult.OpponentRoundResult.HpLeft;
            int otherAttack = Mathf.Min(Mathf.FloorToInt(botInfo.AttackMin * opponentShip.AttackModifier), defense);
            int otherDefense = Mathf.FloorToInt(botInfo.DefenseMin * opponentShip.DefenseModifier);
            if (number == 1)
            {
                otherDefense = Mathf.Max(otherDefense, attack - otherHp + 1);
            }
            int otherHpLeft = Mathf.Max(otherHp - Mathf.Max(attack - otherDefense, 0), 0);

            bool isEnd = otherHpLeft == 0 || number >= 3;
            E_PlayerStatus playerStatus = isEnd ? E_PlayerStatus.Won : E_PlayerStatus.Live;
            E_PlayerStatus otherStatus = isEnd ? E_PlayerStatus.Lost : E_PlayerStatus.Live;

            PlayerRoundResult playerRoundResult = new PlayerRoundResult(playerStatus, attack, defense, 0, false, round.IsBuffCollected(E_ChipType.OctopusBuff), round.IsBuffCollected(E_ChipType.ParrotBuff), hp, hp, 0);
            PlayerRoundResult otherRoundResult = new PlayerRoundResult(otherStatus, otherAttack, otherDefense, 0, false, number == 1, number == 1, otherHp, otherHpLeft, 0);
            return new MatchRoundResult(playerRoundResult, otherRoundResult, isEnd ? E_MatchStatus.Ended : E_MatchStatus.Started, 0);
        }

        #endregion
    }
}
