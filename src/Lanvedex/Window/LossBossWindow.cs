/*
 * Shows a game-event loss screen that offers to continue the event for a price in gold.
 * Show(GameEventItem) fills in the banner, name and price and hides the buttons, which fade in
 * later when OnShowRankAnimationView runs. A continue click sends the continue request straight
 * away if the player has enough gold; otherwise it first asks the player to buy the gold product.
 * A successful request raises onGameEventItemContinued. A failed one shows the error window and
 * makes the button clickable again once that window closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Lanvedex.Window
{
	public class LossBossWindow : Window
	{
		/// <summary>
		/// Key into DataManager.Products for the gold product offered when the player's gold is
		/// below the continue price.
		/// </summary>
		private const int PRODUCT_GOLD_ID = 18;

		[SerializeField]
		private Image bannerImage;
		[SerializeField]
		private Text bannerNameText;
		[SerializeField]
		private Text messageText;
		[SerializeField]
		private CanvasGroup buttonCanvasGroup;
		[SerializeField]
		private Button continueButton;
		[SerializeField]
		private Text continueButtonText;


		/// <summary>
		/// Event item from the last Show call. The continue handler reads its Id and
		/// PriceContinueGold, so Show must run before the button can be used.
		/// </summary>
		private GameEventItem gameEventItem;

		/// <summary>
		/// Raised only after the server accepts the continue request. It passes no arguments.
		/// </summary>
		public event System.Action onGameEventItemContinued;


		protected override void Start ()
		{
			base.Start ();

            continueButton.onClick.AddListener(continueButton_OnClick);
		}

        /// <summary>
        /// The parameterless Show only logs a warning and does not open the window, so callers must
        /// pass the event item.
        /// </summary>
        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        public void Show(GameEventItem gameEventItem, bool animation = true)
        {
            base.Show(animation);

            this.gameEventItem = gameEventItem;

			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/GameLoss");

			bannerImage.sprite = GameEventResources.GetBannerSprite (gameEventItem.GameEventId);
			bannerNameText.text = GameEventResources.GetName (gameEventItem.GameEventId);
            messageText.text = Singleton<Localization>.Instance.Get("game_event_continue_message", gameEventItem.PriceContinueGold);
			// The buttons are hidden every time the window opens and only appear through
			// ShowButtons, so a reused window does not show them early.
			buttonCanvasGroup.gameObject.SetActive (false);
			// The price is shown as a deduction, e.g. a price of 50 gives "-50".
			continueButtonText.text = "-" + gameEventItem.PriceContinueGold;
        }

		private void ShowButtons ()
		{
			StartCoroutine (ShowButtonsCoroutine ());
		}

		private IEnumerator ShowButtonsCoroutine ()
		{
			buttonCanvasGroup.gameObject.SetActive (true);

			buttonCanvasGroup.alpha = 0;
			// Alpha rises by the unscaled frame time, so the fade takes about one second even when
			// Time.timeScale is zero. For example, at 0.02 s per frame it takes about 50 frames.
			while (buttonCanvasGroup.alpha < 1)
			{
				buttonCanvasGroup.alpha += Time.unscaledDeltaTime;
				yield return null;
			}
		}

		private IEnumerator SendingContinueGameEventItem (int gameEventItemId)
		{
			var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow> ();
			loadingWindow.Show ();

            var request = SingletonMonoBehaviour<Network.NetworkController>.Instance.ContinueGameEventItem(gameEventItemId);
			// Polls once per frame until the network request finishes, while the loading window
			// covers the screen.
			while (!request.IsDone)
			{
				yield return null;
			}

			loadingWindow.Hide ();

			if (request.IsError)
			{
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow> ();
				errorWindow.onCloseButtonClicked += () =>
				{
					errorWindow.Hide ();
				};
				errorWindow.Show (request.ResponseCode, request.ResponseMessage);

				// Waits for the error window to close before making the button clickable again, so
				// the player cannot resend while the error is on screen.
				while (errorWindow.IsActive)
				{
					yield return null;
				}

				continueButton.interactable = true;
			}
			else
			{
				if (onGameEventItemContinued != null)
				{
                    onGameEventItemContinued();
				}
			}
		}

		#region UI Action

		private void continueButton_OnClick ()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

            // Disabled at once to block repeated clicks while a request or a purchase prompt is
            // pending.
            continueButton.interactable = false;

			// Equal gold is enough: with a price of 50 and 50 gold, the request is sent directly.
			if (gameEventItem.PriceContinueGold <= Singleton<DataManager>.Instance.Gold)
			{
				StartCoroutine (SendingContinueGameEventItem (gameEventItem.Id));
			}
			else
			{
				if (!Singleton<DataManager>.Instance.Products.ContainsKey (PRODUCT_GOLD_ID))
					return;

				var product = Singleton<DataManager>.Instance.Products [PRODUCT_GOLD_ID];

                var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                messageWindow.onOkButtonClicked += () =>
                {
                    messageWindow.Hide();
                    // The button comes back as soon as the player agrees to buy, before the
                    // purchase result arrives.
                    continueButton.interactable = true;

                    SingletonMonoBehaviour<ProductPurchaseHander>.Instance.PurchaseProduct(product, 1,
                    (value) =>
                    {
                        // In the purchase callback the product is first credited locally, then the
                        // continue request is sent for the same event item.
                        Singleton<DataManager>.Instance.BuyProduct(product, 1);

                        StartCoroutine(SendingContinueGameEventItem(gameEventItem.Id));
                    });
                };
                messageWindow.onCloseButtonClicked += () =>
                {
					messageWindow.Hide ();
					// Declining the purchase hides the prompt and also closes this window.
					Close ();
                };
                messageWindow.Show(Singleton<Localization>.Instance.Get("window_confirm_title"), Singleton<Localization>.Instance.Get("window_confirm_buy_gold"));
			}
		}

		private void OnShowRankAnimationView ()
		{
			ShowButtons ();
		}

		#endregion
	}
}
