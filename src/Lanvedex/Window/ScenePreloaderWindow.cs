/*
 * A loading-screen window whose preloader indicator is hidden on both Show and Hide. It appears
 * with the localized "loading" text only after the show animation completes.
 */
using UnityEngine;
using Lanvedex.UI;

namespace Lanvedex.Window
{
	public class ScenePreloaderWindow : Window
	{
		[SerializeField]
		private PreloaderView preloaderView;
        

        public override void Show (bool animation = true)
		{
			// Hiding first keeps the indicator out of sight while the window animates in.
			preloaderView.Hide ();
            base.Show(animation);
        }

        public override void Hide (bool animation = true)
        {
            preloaderView.Hide();
            base.Hide(animation);
        }

        protected override void OnEndShowAnimation ()
		{
			base.OnEndShowAnimation ();

			preloaderView.Show (Singleton<Localization>.Instance.Get("loading"));
		}
	}
}
