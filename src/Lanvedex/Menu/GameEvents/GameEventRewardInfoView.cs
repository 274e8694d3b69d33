/*
 * Fills one reward row of a game event. The icon and name are looked up by event id and reward id,
 * the label shows the points needed, and a received marker comes with a matching icon material.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Menu.GameEvents
{
    public class GameEventRewardInfoView : MonoBehaviour
    {
        [SerializeField]
        private GameObject receivedGO;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text pointsText;
        [SerializeField]
        private Material normalMaterial;
        [SerializeField]
        private Material receivedMaterial;

        public void Init(GameEventRewardInfo gameEventRewardInfo, int gameEventId, bool isReceived)
        {
            iconImage.sprite = GameEventResources.GetRewardSprite(gameEventId, gameEventRewardInfo.Id);
            // Resizes the icon to the sprite's pixel size after the sprite is assigned.
            iconImage.SetNativeSize();
            

            if (isReceived)
            {
                receivedGO.SetActive(true);
                iconImage.material = receivedMaterial;
            }
            else
            {
                receivedGO.SetActive(false);
                iconImage.material = normalMaterial;
            }

            // Only skin rewards recolour the name, using the skin type's rarity. Other reward
            // types leave nameText's colour as it was.
            switch (gameEventRewardInfo.ReceivedItem.Type)
            {
                case E_ReceivedItemType.Skin:
                    nameText.color = SkinType.SkinRarityColors[DataManager.Instance.SkinTypes[gameEventRewardInfo.ReceivedItem.TypeId].Rarity];
                    break;
            }

            nameText.text = GameEventResources.GetRewardName(gameEventId, gameEventRewardInfo.Id);
            pointsText.text = gameEventRewardInfo.NeedPoints.ToString();

        }
    }
}
