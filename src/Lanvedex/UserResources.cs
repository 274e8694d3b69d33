using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Ресурсы пользователя.      
    /// </summary>
    public class UserResources
    {
        /// <summary>
        /// Кол-во серебра.
        /// </summary>
        public int Silver { get; private set; }
        /// <summary>
        /// Кол-во золота.
        /// </summary>
        public int Gold { get; private set; }
        /// <summary>
        /// Кол-во дерева.
        /// </summary>
        public int Wood { get; private set; }
        /// <summary>
        /// Кол-во железа.
        /// </summary>
        public int Iron { get; private set; }
        /// <summary>
        /// Кол-во ткани.
        /// </summary>
        public int Cotton { get; private set; }
        /// <summary>
        /// Кол-во усилителей ловкости.
        /// </summary>
        public int CatchBoost { get; private set; }
        /// <summary>
        /// Кол-во усилителей очистки.
        /// </summary>
        public int CleanBoost { get; private set; }
        /// <summary>
        /// Кол-во усилителей перемещений.
        /// </summary>
        public int ShuffleBoost { get; private set; }
        /// <summary>
        /// Кол-во усилителей подсказок.
        /// </summary>
        public int HintBoost { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="silver"> Кол-во серебра. </param>
        /// <param name="gold"> Кол-во золота. </param>
        /// <param name="wood"> Кол-во дерева. </param>
        /// <param name="iron"> Кол-во железа. </param>
        /// <param name="cotton"> Кол-во ткани. </param>
        /// <param name="catchBoost"> Кол-во усилителей ловкости. </param>
        /// <param name="cleanBoost"> Кол-во усилителей очистки. </param>
        /// <param name="shuffleBoost"> Кол-во усилителей сортировки. </param>
        /// <param name="hintBoost"> Кол-во усилителей подсказок. </param>
        public UserResources(int silver, int gold, int wood, int iron, int cotton, int catchBoost, int cleanBoost, int shuffleBoost, int hintBoost)
        {
            // A fixed snapshot, because there are no setters or mutators and new balances need a
            // new instance. Counts are plain ints stored as given, with no range check, so
            // negatives pass. The argument order is silver, gold, wood, iron, cotton, then catch,
            // clean, shuffle and hint boosts. Swapping two ints still compiles.
            Silver = silver;
            Gold = gold;
            Wood = wood;
            Iron = iron;
            Cotton = cotton;
            CatchBoost = catchBoost;
            CleanBoost = cleanBoost;
            ShuffleBoost = shuffleBoost;
            HintBoost = hintBoost;
        }
    }
}
