/*
 * Shows the combo task banners: every banner is hidden first, then each is turned on only when the
 * shared DataManager holds data for it. Clicks on the game event and special product banners are
 * passed on through this window's events, and the season banner gets no click handler here.
 * IsShowed is set on each Show and is not reset on Hide.
 */
using UnityEngine;
using Lanvedex.Window.ComboBanner;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using System;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    /// <summary>
    /// Окно боннеров комбо заданий.
    /// </summary>
    public class ComboBannerWindow : Window
    {
        /// <summary>
        /// Empty delegates let the banner callbacks raise these events without a null check when
        /// nothing is subscribed.
        /// </summary>
        public event Action onGameEventButtonClicked = delegate { };
        public event Action onStoreButtonClicked = delegate { };

        [SerializeField]
        private GameEventBanner gameEventBanner;
        [SerializeField]
        private SeasonBanner seasonBanner;
        [SerializeField]
        private SpecialProductBanner specialProductBanner;

        /// <summary>
        /// Static, so it can be read without a window instance.
        /// </summary>
        public static bool IsShowed { get; private set; }

        protected override void Start()
        {
            base.Start();
        }

        public override void Show(bool animation = true)
        {
            base.Show(animation);

            // Hiding all banners first keeps one shown by an earlier Show from staying visible
            // once its data is null.
            gameEventBanner.gameObject.SetActive(false);
            seasonBanner.gameObject.SetActive(false);
            specialProductBanner.gameObject.SetActive(false);

            IsShowed = true;

            if (Singleton<DataManager>.Instance.GameEvent != null)
            {
                gameEventBanner.gameObject.SetActive(true);
                // Assigned, not added, so repeated Show calls replace the handler instead of
                // stacking duplicates.
                gameEventBanner.onButtonClicked = () =>
                {
                    onGameEventButtonClicked();
                };
                gameEventBanner.Init(Singleton<DataManager>.Instance.GameEvent);
            }

            if (Singleton<DataManager>.Instance.Season != null)
            {
                seasonBanner.gameObject.SetActive(true);
                seasonBanner.Init(Singleton<DataManager>.Instance.Season);
            }

            if (Singleton<DataManager>.Instance.Products != null)
            {
                // Products being non-null does not ensure a banner, since this lookup may still
                // return null and leave the banner hidden.
                var activeCpecialProduct = Singleton<DataManager>.Instance.GetAvailableCpecialProduct();

                if (activeCpecialProduct != null)
                {
                    specialProductBanner.gameObject.SetActive(true);
                    specialProductBanner.onButtonClicked = () =>
                    {
                        onStoreButtonClicked();
                    };
                    specialProductBanner.Init(activeCpecialProduct);
                }
            }
        }

        public override void Hide(bool animation = true)
        {
            base.Hide(animation);
        }
    }
}
