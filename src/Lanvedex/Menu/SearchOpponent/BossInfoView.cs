/*
 * Fills the opponent card for a boss event. The title and background sprites come from the event
 * id, and the nickname comes from the event id and difficulty. The ship sprite comes from the
 * bot's skin type, and the reward label from the event's reward points.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Menu.SearchOpponent
{
    public class BossInfoView : MonoBehaviour
    {
        [SerializeField]
        private Image nicknameBgImage;
        [SerializeField]
        private Text nicknameText;
        [SerializeField]
        private Image bgImage;
        [SerializeField]
        private Image shipImage;
        [SerializeField]
        private Text rewardText;


        public void Init(GameEventItem gameEventItem)
        {
            nicknameBgImage.sprite = GameEventResources.GetSearchOpponentTitleSprite(gameEventItem.GameEventId);
            nicknameText.text = GameEventResources.GetNickname(gameEventItem.GameEventId, gameEventItem.Difficulty);
            bgImage.sprite = GameEventResources.GetSearchOpponentBgSprite(gameEventItem.GameEventId);
            shipImage.sprite = SkinTypeResources.GetSprite(gameEventItem.BotInfo.SkinTypeId);
            // Resized after the sprite is set, so the ship keeps the new sprite's pixel
            // dimensions.
            shipImage.SetNativeSize();
            rewardText.text = gameEventItem.RewardPoints.ToString();
        }
    }
}
