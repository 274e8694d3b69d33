/*
 * Fills the game event page once, in Init. It shows the event's description and current points,
 * plus one reward view per reward info, each marked as reached when the event's points meet that
 * reward's NeedPoints.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvedex.UI;
using Lanvedex.Menu.GameEvents;
using System;

namespace Lanvedex.Menu
{
    public class GameEventPage : Page
    {
        [SerializeField]
        private GameEventRewardInfoView gameEventRewardInfoViewPrefab;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private Text pointsText;

        private Dictionary<int, GameEventRewardInfoView> gameEventRewardInfoViews;
 
		public override bool IsShowTopBar
		{
			get
			{
				return true;
			}
		}
        public override bool IsShowBannerTopBar
        {
            get
            {
                return true;
            }
        }

		#region Page Methods

		public override void Init()
        {
            base.Init();

            var gameEvent = DataManager.Instance.GameEvent;
            descriptionText.text = GameEventResources.GetDescription(gameEvent.Id);

            var gameEventRewardInfos = DataManager.Instance.GameEventRewardInfos;
            // Sized to the number of reward infos and keyed the same way they are.
            gameEventRewardInfoViews = new Dictionary<int, GameEventRewardInfoView>(gameEventRewardInfos.Count);
            foreach (var gameEventRewardInfo in gameEventRewardInfos)
            {
                var newGameEventRewardInfoView = Instantiate(gameEventRewardInfoViewPrefab, scrollRect.content);
                // A reward needing 100 points is flagged as reached at 100 points or more.
                newGameEventRewardInfoView.Init(gameEventRewardInfo.Value, gameEvent.Id, gameEventRewardInfo.Value.NeedPoints <= gameEvent.Points);
                gameEventRewardInfoViews.Add(gameEventRewardInfo.Key, newGameEventRewardInfoView);
            }
            // The prefab is destroyed after cloning, so this setup cannot run a second time on the
            // same page.
            Destroy(gameEventRewardInfoViewPrefab.gameObject);

            pointsText.text = gameEvent.Points.ToString();
        }

        #endregion
    }
}
