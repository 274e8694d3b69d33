/*
 * Shows how long a season has left, computed as EndDate minus TimeManager's NetworkDateTime and
 * placed into the localized season_banner_time text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.ComboBanner
{
    public class SeasonBanner : BaseBanner
    {
        [SerializeField]
        private Text timeText;

        public void Init(Season season)
        {
            timeText.text = Singleton<Localization>.Instance.Get("season_banner_time", season.EndDate
                .Subtract(SingletonMonoBehaviour<TimeManager>.Instance.NetworkDateTime).ToLeftDateTimeFormat());
        }
    }
}
