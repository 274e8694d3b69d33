using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Tutorial progress. Unlike the other data classes, it is changed in place through the Set and
    /// Complete methods.
    /// </summary>
    public class TutorialSettings
    {
        /// <summary>
        /// Статус туториала.
        /// </summary>
        public E_TutorialStatus MainStatus { get; private set; }
        /// <summary>
        /// Статус окончания обучения новичка.
        /// </summary>
        public bool IsEndHelpNewbie { get; private set; }
        /// <summary>
        /// Статус туториала апгрейда корабля.
        /// </summary>
        public bool IsUpgadeShip { get; private set; }
        /// <summary>
        /// Статус открытия сундука со скином.
        /// </summary>
        public bool IsChestWithSkin { get; private set; }
        /// <summary>
        /// Все туториалы закончены?
        /// </summary>
        public bool IsAllCompleted { get { return MainStatus != E_TutorialStatus.In_Game_Help_Free && IsEndHelpNewbie && IsUpgadeShip && IsChestWithSkin; } }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="mainStatus"> Статус туториала. </param>
        /// <param name="isEndHelpNewbie"> Статус окончания обучения новичка. </param>
        /// <param name="isUpgadeShip"> Статус туториала апгрейда корабля. </param>
        /// <param name="isChestWithSkin"> Статус открытия сундука со скином. </param>
        public TutorialSettings(E_TutorialStatus mainStatus, bool isEndHelpNewbie, bool isUpgadeShip, bool isChestWithSkin)
        {
            // IsAllCompleted needs all three flags set and a main status other than
            // In_Game_Help_Free.
            MainStatus = mainStatus;
            IsEndHelpNewbie = isEndHelpNewbie;
            IsUpgadeShip = isUpgadeShip;
            IsChestWithSkin = isChestWithSkin;
        }

        /// <summary>
        /// Any status is accepted, including In_Game_Help_Free, which makes IsAllCompleted false
        /// again.
        /// </summary>
        public void SetMainStatus(E_TutorialStatus tutorialStatus)
        {
            MainStatus = tutorialStatus;
        }

        /// <summary>
        /// The completion flags only go from false to true. No method clears them, short of
        /// building a new instance.
        /// </summary>
        public void CompleteHelpNewbie()
        {
            IsEndHelpNewbie = true;
        }

        public void CompleteUpgadeShip()
        {
            IsUpgadeShip = true;
        }

        public void CompleteChestWithSkin()
        {
            IsChestWithSkin = true;
        }

        /// <summary>
        /// Вернуть строковое представление информации о туториале.
        /// </summary>
        /// <returns> Строковое представление. </returns>
        public override string ToString()
        {
            return string.Format("[TutorialSettings]" +
                " MainStatus: {0}," +
                " IsEndHelpNewbie: {1}," +
                " IsUpgadeShip: {2}," +
                " IsChestWithSkin: {3}", MainStatus, IsEndHelpNewbie, IsUpgadeShip, IsChestWithSkin);
        }
    }
}
