/*
 * Shows a compact rank badge. SetRank chooses sprites loaded from Resources and a localized title
 * for a legend rank, a numbered rank or a null rank, and GetRankBg maps the rank number to the
 * background tier used in the sprite name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
    public class RankMiniView : MonoBehaviour
    {
        [SerializeField]
        protected Image rankBgImage;
        [SerializeField]
        protected Image rankIconImage;
        [SerializeField]
        protected Text titleText;

        /// <summary>
        /// A null rank shows the event background and hides the icon but leaves titleText
        /// unchanged. Legend ranks hide the background and title themselves with their place.
        /// </summary>
        public virtual void SetRank(Rank rank)
        {
            if (rank == null)
            {
                rankBgImage.gameObject.SetActive(true);
                rankBgImage.sprite = Resources.Load<Sprite>("RankMini/GameEvent");
                rankIconImage.gameObject.SetActive(false);
            }
            else if (rank.IsLegend)
            {
                titleText.text = Singleton<Localization>.Instance.Get("rank_legend", rank.Place);
                rankBgImage.gameObject.SetActive(false);
                rankIconImage.sprite = Resources.Load<Sprite>("RankMini/RankLegend");
                rankIconImage.gameObject.SetActive(true);
            }
            else
            {
                titleText.text = Singleton<Localization>.Instance.Get("rank_main", rank.RankNumber);
                rankBgImage.gameObject.SetActive(true);
                rankBgImage.sprite = Resources.Load<Sprite>($"RankMini/RankBg_{GetRankBg(rank.RankNumber)}");
                rankIconImage.sprite = Resources.Load<Sprite>($"RankMini/Rank_{rank.RankNumber}");
                rankIconImage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns the upper bound of the bracket containing rankNumber. For example, 10 falls in
        /// 10..12 and returns 12, zero or below returns 3, and anything above 21 returns 25.
        /// </summary>
        protected int GetRankBg(int rankNumber)
        {
            if (rankNumber <= 3)
            {
                return 3;
            }
            if (rankNumber <= 9)
            {
                return 9;
            }
            if (rankNumber <= 12)
            {
                return 12;
            }
            if (rankNumber <= 15)
            {
                return 15;
            }
            if (rankNumber <= 18)
            {
                return 18;
            }
            if (rankNumber <= 21)
            {
                return 21;
            }
            return 25;
        }
    }
}
