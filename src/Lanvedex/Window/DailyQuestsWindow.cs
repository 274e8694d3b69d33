/*
 * Lists the player's daily quests as pooled item views and lets each one be swapped for a new
 * quest through the server. Every Show rebuilds the list from DataManager.DailyQuests. A refresh
 * click starts a coroutine that shows a loading window and waits for the ChangeDailyQuest request.
 * It then either shows an error or stores the returned quest and rebuilds the list again.
 */
using System.Collections;
using System.Collections.Generic;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using Lanvedex.Window.DailyQuests;
using UnityEngine;

namespace Lanvedex.Window
{
    /// <summary>
    /// Окно ежедневных заданий.
    /// </summary>
    public class DailyQuestsWindow : Window
    {
        [SerializeField]
        private DailyQuestItemView dailyQuestItemViewPrefab;
        [SerializeField]
        private GameObject groupGO;

        private Dictionary<int, DailyQuestItemView> dailyQuestItemViews = new Dictionary<int, DailyQuestItemView>();

        public override void Show(bool animation = true)
        {
            base.Show(animation);

            UpdateData();
        }

        /// <summary>
        /// Обновить информацию.
        /// </summary>
        private void UpdateData()
        {
            // Views from the previous build go back to the pool before the dictionary is cleared,
            // so repeated Show or refresh calls reuse objects instead of adding duplicates under
            // groupGO.
            foreach (var questView in dailyQuestItemViews)
            {
                ObjectPool.Recycle(questView.Value);
            }
            dailyQuestItemViews.Clear();

            foreach (var quest in Singleton<DataManager>.Instance.DailyQuests)
            {
                var questView = ObjectPool.Spawn(dailyQuestItemViewPrefab, groupGO.transform);
                questView.transform.localScale = Vector3.one;
                // The view reports its dictionary key, not the quest Id; the handler below maps
                // the key to the Id before calling the server.
                questView.onRefreshButtonClicked = dailyQuestView_OnRefreshButtonClicked;
                questView.Init(quest.Key, quest.Value, Singleton<DataManager>.Instance.ChangeAvailableDailyQuest);
                dailyQuestItemViews.Add(quest.Key, questView);
            }
        }

        /// <summary>
        /// Сменить задание.
        /// </summary>
        /// <param name="id"> Идентификатор задания. </param>
        private IEnumerator ReceivingChangeDailyQuest(int id)
        {
            LoadingWindow loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show();

            Request request = SingletonMonoBehaviour<NetworkController>.Instance.ChangeDailyQuest(id);

            // Polls once per frame until the request finishes, while the loading window stays up.
            while (!request.IsDone)
            {
                yield return null;
            }

            loadingWindow.Hide();

            if (request.IsError)
            {
                ErrorWindow errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage);

                // The coroutine ends only after the user closes the error window, whose close
                // handler hides it without animation.
                while (errorWindow.IsActive)
                {
                    yield return null;
                }
            }
            else
            {
                var response = request.GetResponse<DailyQuestBody>();
                Singleton<DataManager>.Instance.ChangeDailyQuest(id, response.data.daily_quest.ToDailyQuest());
                UpdateData();
            }
        }

        private void dailyQuestView_OnRefreshButtonClicked(int key)
        {
            StartCoroutine(ReceivingChangeDailyQuest(Singleton<DataManager>.Instance.DailyQuests[key].Id));
        }
    }
}
