/*
 * Fills a rank badge on top of RankMiniView: title, icon, background, wings and a row of stars. A
 * legend rank uses the legend icon and wings and hides the background and every star. Otherwise
 * the star layout is picked by StarsMaxInRank, and each star image in that layout takes its
 * position and size from the matching Rect and is lit while its index is below StarsInRank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
	public class RankView : RankMiniView
	{
		[SerializeField]
		protected Image wingLeftImage;
		[SerializeField]
		protected Image wingRightImage;
		[SerializeField]
		protected Image[] starImages;

		[Space]
		[SerializeField]
		Sprite wingMainSprite;
		[SerializeField]
		Sprite wingLegendSprite;
		[SerializeField]
		protected Sprite onStarSprite;
		[SerializeField]
		protected Sprite offStarSprite;

		[Space]
		[SerializeField]
		Rect[] twoStarRects;
		[SerializeField]
		Rect[] threeStarRects;
		[SerializeField]
		Rect[] fourStarRects;
		[SerializeField]
		Rect[] fiveStarRects;

		protected Rect[] currentStarRects;

		public override void SetRank(Rank rank)
		{
			if (rank.IsLegend)
			{
				titleText.text = Localization.Instance.Get("rank_legend", rank.Place);

				rankIconImage.sprite = Resources.Load<Sprite>("Rank/RankLegend");
				rankBgImage.gameObject.SetActive(false);

				wingLeftImage.sprite = wingLegendSprite;
				wingRightImage.sprite = wingLegendSprite;

				for (int i = 0; i < starImages.Length; i++)
				{
					starImages[i].gameObject.SetActive(false);
				}

			}
			else
			{
				titleText.text = Localization.Instance.Get("rank_main", rank.RankNumber);

				rankIconImage.sprite = Resources.Load<Sprite>("Rank/Rank_" + rank.RankNumber);
				rankBgImage.gameObject.SetActive(true);
				rankBgImage.sprite = Resources.Load<Sprite>("Rank/RankBg_" + GetRankBg(rank.RankNumber));

				wingLeftImage.sprite = wingMainSprite;
				wingRightImage.sprite = wingMainSprite;

				currentStarRects = GetStarRects(rank.StarsMaxInRank);

				// Example: StarsMaxInRank 3, StarsInRank 1 and five images gives images 0 to 2 the
				// three-star rects, image 0 lit and images 1 and 2 unlit, with images 3 and 4
				// hidden.
				for (int i = 0; i < starImages.Length; i++)
				{
					if (currentStarRects.Length > i)
					{
						starImages[i].gameObject.SetActive(true);

						starImages[i].rectTransform.anchoredPosition = currentStarRects[i].position;
						starImages[i].rectTransform.sizeDelta = currentStarRects[i].size;
						starImages[i].sprite = rank.StarsInRank > i ? onStarSprite : offStarSprite;
					}
					else
					{
						starImages[i].gameObject.SetActive(false);
					}
				}
			}
		}

		Rect[] GetStarRects(int starsMaxInRank)
		{
			switch (starsMaxInRank)
			{
				case 2:
					return twoStarRects;
				case 3:
					return threeStarRects;
				case 4:
					return fourStarRects;
				case 5:
					return fiveStarRects;
			}
			// Counts outside 2 to 5 log an error and return null.
			Debug.LogError("GetStarRects value out of range");
			return null;
		}
	}
}
