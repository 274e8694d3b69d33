using System;
using System.Collections;

namespace Lanvedex.Game.MatchBehavior
{
    /// <summary>
    /// Кто играет против игрока (сервер PvP или локальный бот): настройки раунда и результат раунда.
    /// </summary>
    public interface IMatchBehavior
    {
        RoundSettings GetRoundSettings(Round round);

        IEnumerator SendingEndMatchRound(int matchId, Round round, Action success, Action endMatch);

        IEnumerator ReceivingGetMatchRound(int matchId, Round round, Action<MatchRoundResult> success, Action endMatch);

        bool NeedRecheckingMatchStatus();
    }
}
