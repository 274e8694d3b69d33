using System;
using StandIn.Ads;

namespace Lanvedex
{
    /// <summary>
    /// Реклама за награду (rewarded video).
    /// </summary>
    public class AdsController : SingletonMonoBehaviour<AdsController>
    {
        private RewardedAd rewardedAd;

        private string rewardVideoAdUnitId;

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Загрузить видео.
        /// </summary>
        /// <param name="adUnitId"> Id рекламного блока. </param>
        public void LoadRewardVideo(string adUnitId)
        {
            rewardVideoAdUnitId = adUnitId;

            rewardedAd = new RewardedAd();
            rewardedAd.Load(adUnitId, null);
        }

        public bool IsReadyRewardVideo()
        {
            return rewardedAd != null && rewardedAd.IsLoaded;
        }

        /// <summary>
        /// Показать видео.
        /// </summary>
        /// <param name="onFinished"> true, если видео досмотрено и награда положена. </param>
        public void ShowRewardVideo(Action<bool> onFinished)
        {
            if (!IsReadyRewardVideo())
            {
                onFinished(false);
                return;
            }

            rewardedAd.Show((isReward) =>
            {
                // следующее видео
                LoadRewardVideo(rewardVideoAdUnitId);

                onFinished(isReward);
            });
        }
    }
}
