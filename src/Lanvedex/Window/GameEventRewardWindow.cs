/*
 * Shows the reward a player earned in a game event: the event's title sprite and name, a message
 * with the points needed, and the reward's icon and name, all looked up by event Id and reward Id.
 * When the show animation finishes, it plays the reward sound and spawns a pooled particle effect
 * under the background's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvedex.Network;
using Lanvedex.Network.Response;

namespace Lanvedex.Window
{
    /// <summary>
    /// Окно получения награды ивента.
    /// </summary>
    public class GameEventRewardWindow : Window
    {
        [SerializeField]
        private Image titleBg;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text messageText;

        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text nameText;

        [Space]
        [SerializeField]
        private GameObject particlePrefab;

        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        public void Show(GameEventReward gameEventReward, bool animation = true)
        {
            base.Show(animation);

            titleBg.sprite = GameEventResources.GetSearchOpponentTitleSprite(gameEventReward.GameEventId);
            titleText.text = GameEventResources.GetName(gameEventReward.GameEventId);
            messageText.text = Singleton<Localization>.Instance.Get("game_event_reward_message", gameEventReward.NeedPoints);
            
            iconImage.sprite = GameEventResources.GetRewardSprite(gameEventReward.GameEventId, gameEventReward.Id);
            // Resizes the image to the native pixel size of the sprite just assigned.
            iconImage.SetNativeSize();

            var type = gameEventReward.ReceivedItem.Type;

            // Only skin rewards recolor the name, using the rarity color of the skin type taken
            // from DataManager. Other item types keep whatever color the text already has.
            switch (type)
            {
                case E_ReceivedItemType.Skin:
                    nameText.color = SkinType.SkinRarityColors[Singleton<DataManager>.Instance.SkinTypes[gameEventReward.ReceivedItem.TypeId].Rarity];
                    break;
            }

            nameText.text = GameEventResources.GetRewardName(gameEventReward.GameEventId, gameEventReward.Id);
        }

        protected override void OnEndShowAnimation()
        {
            base.OnEndShowAnimation();

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Reward");
            ObjectPool.Spawn(particlePrefab, bgImage.transform.parent);
        }
    }
}
