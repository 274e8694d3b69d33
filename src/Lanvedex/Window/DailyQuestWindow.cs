/*
 * Shows one daily quest's localized task text and its progress, plays a click sound, then hides
 * itself as soon as the show animation ends. The parameterless Show only logs a warning, so
 * callers must pass the quest.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    /// <summary>
    /// Окно ежедневного задания.
    /// </summary>
    public class DailyQuestWindow : Window
    {
        [SerializeField]
        private Text taskText;
        [SerializeField]
        private Text valueText;

        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        public void Show(DailyQuest dailyQuest, bool animation = true)
        {
            base.Show(animation);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");

            taskText.text = Singleton<Localization>.Instance.Get("daily_quest_type2_" + (int)dailyQuest.Type);
            // For example, CurrentValue 3 and TaskValue 10 display as "3/10".
            valueText.text = string.Format("{0}/{1}", dailyQuest.CurrentValue, dailyQuest.TaskValue);
        }

        protected override void OnEndShowAnimation()
        {
            base.OnEndShowAnimation();

            Hide();
        }
    }
}
