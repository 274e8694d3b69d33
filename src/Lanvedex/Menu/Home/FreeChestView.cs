/*
 * Drives the home screen's free chest button. The button shows a text label until the free chest
 * countdown ends, then switches to an icon with a show animation. OnEnable subscribes to
 * DataManager's free chest and received item events and refreshes the view, and OnDisable
 * unsubscribes and cancels the timer. UpdateData first returns to the text state, then, if free
 * chest info exists, loads its icon and starts a timer that writes the remaining time on each tick
 * and calls ShowIcon when it finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Menu.Home
{
    public class FreeChestView : MonoBehaviour
    {
        public Action onClick;

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Button button;
        [SerializeField]
        private Image buttonIcon;
        [SerializeField]
        private Text buttonText;
        [SerializeField]
        private Text timerText;
        [Space]
        private int showHash = Animator.StringToHash("ShowAnimation");

        private Timer timer;


        private void OnEnable()
        {
            DataManager.onFreeChestInfoChenged += DataManager_OnFreeChestInfoChenged;
            DataManager.onReceivedItemApplied += DataManager_OnReceivedItemApplied;

            ShowText();
            UpdateData();
        }

        private void OnDisable()
        {
            DataManager.onFreeChestInfoChenged -= DataManager_OnFreeChestInfoChenged;
            DataManager.onReceivedItemApplied -= DataManager_OnReceivedItemApplied;

            // Null-conditional because no timer exists if free chest info was null on every
            // refresh.
            timer?.Cancel();
        }

        private void Start()
        {
            button.onClick.AddListener(Button_OnClick);
        }


        private void UpdateData()
        {
            FreeChestInfo freeChestInfo = DataManager.Instance.FreeChestInfo;
            ShowText();
            // With no free chest info, the button stays in text mode and no timer starts.
            if (freeChestInfo == null) return;

            buttonIcon.sprite = ReceivedItemResources.GetSprite(freeChestInfo.ReceivedItem);
            buttonIcon.SetNativeSize();
            // The earlier timer is cancelled before being replaced, so only the newest countdown
            // writes to the labels.
            timer?.Cancel();
            timer = new Timer((float)DataManager.Instance.FreeChestInfo.LeftTime.TotalSeconds, ShowIcon, null, delegate (float time, float totalTime)
            {
                // The cast applies to the difference before it is scaled to ticks, so the time is
                // cut to whole seconds. A difference of 90.7 shows as 90 seconds in the localized
                // time format.
                timerText.text = new TimeSpan((long)(totalTime - time) * TimeSpan.TicksPerSecond).ToString(Localization.Instance.Get("time_format"));
            }, false, true);
            timer.Start();
        }

        private void ShowIcon()
        {
            buttonIcon.gameObject.SetActive(true);
            buttonText.gameObject.SetActive(false);
            timerText.text = Localization.Instance.Get("home_collect_free_chest");
            animator.enabled = true;
            animator.Play(showHash, -1, 0);
            animator.Update(0);
        }

        private void ShowText()
        {
            animator.enabled = false;
            buttonIcon.gameObject.SetActive(false);
            buttonText.gameObject.SetActive(true);
            // The label points to owned chests when the player has any, otherwise to the store.
            if(DataManager.Instance.GetCountChests() > 0)
            {
                buttonText.text = Localization.Instance.Get("home_chests_btn");
            }
            else
            {
                buttonText.text = Localization.Instance.Get("button_store");
            }
            timerText.text = "";
        }


        private void DataManager_OnFreeChestInfoChenged(FreeChestInfo freeChestInfo)
        {
            UpdateData();
        }

        private void DataManager_OnReceivedItemApplied(ReceivedItem receivedItem)
        {
            // Only chest items refresh the button. Other received items are ignored.
            if (receivedItem.Type == E_ReceivedItemType.Chest) UpdateData();
        }

        private void Button_OnClick()
        {
            onClick?.Invoke();
        }
    }
}
