/*
 * Fills a game-event banner with the event's sprite, name and remaining time, all looked up by the
 * event's Id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.ComboBanner
{
    public class GameEventBanner : BaseBanner
    {
        [SerializeField]
        private Image bgImage;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text timeText;

        public void Init(GameEvent gameEvent)
        {
            bgImage.sprite = GameEventResources.GetBannerComboSprite(gameEvent.Id);
            nameText.text = GameEventResources.GetName(gameEvent.Id);
            // Remaining time is EndDate minus TimeManager's NetworkDateTime, formatted once here;
            // the text is not updated afterward unless Init runs again.
            timeText.text = gameEvent.EndDate.Subtract(SingletonMonoBehaviour<TimeManager>.Instance.NetworkDateTime).ToLeftDateTimeFormat();
        }
    }
}
