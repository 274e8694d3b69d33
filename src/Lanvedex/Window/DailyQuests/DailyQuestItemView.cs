/*
 * Displays one daily quest row: its reward, localized task text and progress, and a change button
 * that reports the row's key back through onRefreshButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.DailyQuests
{
    public class DailyQuestItemView : MonoBehaviour
    {
        public System.Action<int> onRefreshButtonClicked;

        [SerializeField]
        private ReceivedItemView receivedItemView;
        [SerializeField]
        private Text taskText;
        [SerializeField]
        private Text valueText;
        [SerializeField]
        private Button changeButton;

        private int key;

        void Start()
        {
            // Registered once in Start, so Init can be called repeatedly without stacking
            // listeners.
            changeButton.onClick.AddListener(changeButton_OnClick);
        }

        public void Init(int key, DailyQuest dailyQuest, bool changeAvailable)
        {
            // Stored so the change button can report which quest it belongs to.
            this.key = key;

            receivedItemView.Init(dailyQuest.ReceivedItem);
            // The localization key is built from the quest type's integer value, and TaskValue is
            // passed as the format argument.
            taskText.text = Singleton<Localization>.Instance.Get($"daily_quest_type_{(int)dailyQuest.Type}", dailyQuest.TaskValue);
            // Progress reads as current over target, for example 3/10.
            valueText.text = $"{dailyQuest.CurrentValue}/{dailyQuest.TaskValue}";
            changeButton.interactable = changeAvailable;
        }

        private void changeButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");

            onRefreshButtonClicked?.Invoke(key);
        }
    }
}
