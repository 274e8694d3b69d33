/*
 * Fills the opponent card for a player: the nickname coloured by the legend flag, the rank, and
 * the ship sprite from the skin type.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Menu.SearchOpponent
{
    public class PlayerInfoView : MonoBehaviour
    {
        [SerializeField]
        private Text nicknameText;
        [SerializeField]
        private UI.RankMiniView rankMiniView;
        [SerializeField]
        private Image shipImage;
        [SerializeField]
        private Text shipNameText;


        public void Init(PlayerInfo playerInfo)
        {
            nicknameText.text = playerInfo.Nickname;
            nicknameText.color = playerInfo.IsLegendAchievement ? PlayerInfo.nicknameLegendColor : PlayerInfo.nicknameNormalColor;
            rankMiniView.SetRank(playerInfo.Rank);
            shipImage.sprite = SkinTypeResources.GetSprite(playerInfo.SkinTypeId);
            shipImage.SetNativeSize();
            // The ship name uses the overload that takes type, level and skin, unlike the
            // level-only call on gallery cards.
            shipNameText.text = ShipTypeResources.GetName(playerInfo.ShipTypeId, playerInfo.ShipLevel, playerInfo.SkinTypeId);
        }
    }
}
