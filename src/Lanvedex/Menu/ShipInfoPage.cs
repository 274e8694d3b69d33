/*
 * Shows one ship's details and its skins, lets the player select a skin, apply it or sell it, and
 * forwards upgrade or create requests. Show reads the ship at ShipKey from DataManager, rebuilds
 * the pooled skin list sorted by rarity and then type id, and selects the ship's current skin.
 * SetSelectSkin is the one place that syncs the previews, the name label, the item marks and which
 * action buttons are visible. Apply and sell run as coroutines behind a loading window and change
 * local data only after the server request succeeds. ShipKey must be set before Show is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lanvedex.Menu.ShipInfo;
using Lanvedex.UI;
using Lanvedex.Window;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu
{
	public class ShipInfoPage : Page
	{
		public event Action onSkinItemViewClicked;
		/// <summary>
		/// The page only passes ShipKey out here; the caller decides whether that means upgrading
		/// or creating the ship.
		/// </summary>
		public Action<int> onUpgradeButtonClicked;

		[SerializeField]
		private SkinItemView skinItemViewPrefab;

		[Space]
		[SerializeField]
		private ShipNameView shipNameView;

		[SerializeField]
		private Text skinNameText;

		[SerializeField]
		private ShipView shipView;

		[SerializeField]
		private ShipInfoView shipInfoView;

		[SerializeField]
		private ScrollRect skinsScrollRect;

		[Space]
		[SerializeField]
		private Button upgradeShipButton;

		[SerializeField]
		private Text upgradeShipButtonText;

		[SerializeField]
		private Button applySkinButton;

		[SerializeField]
		private Button sellSkinButton;

		public override bool IsShowTopBar
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Write-only from outside; used as the key into DataManager.Ships and passed to the
		/// upgrade callback.
		/// </summary>
		public int ShipKey { private get; set; }

		protected override void Start()
		{
			base.Start();
			// Listeners are added in Start, so they are added once per page instance even though
			// Show can run many times.
			upgradeShipButton.onClick.AddListener(upgradeShipButton_OnClick);
			applySkinButton.onClick.AddListener(applySkinButton_OnClick);
			sellSkinButton.onClick.AddListener(sellSkinButton_OnClick);
		}

		public override void Show()
		{
			base.Show();

			currShip = Singleton<DataManager>.Instance.Ships[ShipKey];
			shipView.SetShip(currShip);
			shipInfoView.SetShip(currShip);
			if (currShip.IsCreated == true)
			{
				shipNameView.SetText(
					ShipTypeResources.GetName(currShip.Key, currShip.Level),
					currShip == Singleton<DataManager>.Instance.CurrShip
				);
				upgradeShipButtonText.text = Singleton<Localization>.Instance.Get("button_upgrade");
			}
			else
			{
				shipNameView.SetText(ShipTypeResources.GetName(currShip.Key), false);
				upgradeShipButtonText.text = Singleton<Localization>.Instance.Get("button_create");
			}

			// Views from the previous Show go back to the pool and the map is cleared, otherwise
			// the Add below would throw on a repeated skin key.
			foreach (var skinItemView in skinItemViews)
			{
				ObjectPool.Recycle(skinItemView.Value.gameObject);
			}
			skinItemViews.Clear();

			// For example, rarity 3 skins come before rarity 1, and two rarity 3 skins with TypeId
			// 7 and 4 appear as 7 then 4.
			var orderSkins = currShip.Skins.OrderByDescending(pair => pair.Value.Rarity).ThenByDescending(pair => pair.Value.TypeId);
			foreach (var skin in orderSkins)
			{
				var skinItemView = ObjectPool.Spawn(skinItemViewPrefab, skinsScrollRect.content);
				skinItemView.transform.localScale = Vector3.one;
				// Assigned with = rather than +=, so a recycled view's old handler is replaced
				// instead of stacked.
				skinItemView.onClicked = skinItemView_OnClickButton;
				skinItemView.Init(skin.Key, skin.Value);
				skinItemViews.Add(skin.Key, skinItemView);
			}

			// Must follow building the views, because SetSelectSkin indexes skinItemViews.
			SetSelectSkin(currShip.CurrSkin);

			// A value of 1 scrolls the list to the top.
			skinsScrollRect.verticalNormalizedPosition = 1f;
		}

		private void RemoveSkinItemView(int key)
		{
			ObjectPool.Recycle(skinItemViews[key].gameObject);
			skinItemViews.Remove(key);
		}

		/// <summary>
		/// Clears every mark, then marks the selected and applied items. On a created ship, the
		/// applied skin shows no buttons, a default-type skin can be applied but not sold, and any
		/// other skin can be both. On an uncreated ship, only selling is offered. A null skin hides
		/// both buttons and empties the label.
		/// </summary>
		private void SetSelectSkin(Skin skin)
		{
			selectSkin = skin;

			foreach (var skinItemView in skinItemViews)
			{
				skinItemView.Value.SetSelected(false);
				skinItemView.Value.SetApplied(false);
			}

			shipView.SetSkin(selectSkin);
			shipInfoView.SetSkin(selectSkin);

			if (selectSkin == null)
			{
				skinNameText.text = "";
				applySkinButton.gameObject.SetActive(false);
				sellSkinButton.gameObject.SetActive(false);
			}
			else
			{
				selectSkin.IsNew = false;
				skinNameText.text = SkinTypeResources.GetNameQuotes(skin.TypeId);
				skinNameText.color = SkinType.SkinRarityColors[skin.Rarity];

				// Throws KeyNotFoundException if the skin has no view built by Show.
				skinItemViews[selectSkin.Id].SetSelected(true);
				if (currShip.IsCreated == true)
				{
					skinItemViews[currShip.CurrSkin.Id].SetApplied(true);

					if (selectSkin.Id == currShip.CurrSkin.Id)
					{
						applySkinButton.gameObject.SetActive(false);
						sellSkinButton.gameObject.SetActive(false);
					}
					else if (selectSkin.TypeId == currShip.DefaultSkinTypeId)
					{
						applySkinButton.gameObject.SetActive(true);
						sellSkinButton.gameObject.SetActive(false);
					}
					else
					{
						applySkinButton.gameObject.SetActive(true);
						sellSkinButton.gameObject.SetActive(true);
					}
				}
				else
				{
					applySkinButton.gameObject.SetActive(false);
					sellSkinButton.gameObject.SetActive(true);
				}
			}
		}

		private IEnumerator SendingSetShipSkin(Ship ship, Skin skin)
		{
			var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow>();
			loadingWindow.Show(true);

			var request = SingletonMonoBehaviour<Network.NetworkController>.Instance.SetShipSkin(ship.Id, skin.Id);
			// Polls the request once per frame until it finishes.
			while (request.IsDone == false)
			{
				yield return null;
			}

			loadingWindow.Hide(true);

			// On error, only the error window is shown; DataManager and the selection stay
			// unchanged.
			if (request.IsError == true)
			{
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);
				yield break;
			}

			// Reselecting the same skin refreshes the applied mark and button visibility after
			// DataManager is updated.
			Singleton<DataManager>.Instance.ApplySkin(skin);
			SetSelectSkin(skin);
		}

		private IEnumerator SendingSellSkin(Skin skin)
		{
			var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow>();
			loadingWindow.Show(true);

			var request = SingletonMonoBehaviour<Network.NetworkController>.Instance.SellSkin(skin.Id);
			while (request.IsDone == false)
			{
				yield return null;
			}

			loadingWindow.Hide(true);

			if (request.IsError == true)
			{
				var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
				errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);
				yield break;
			}

			Singleton<DataManager>.Instance.SellSkin(skin);
			// The sold skin's view is recycled, and selection falls back to the ship's current
			// skin.
			RemoveSkinItemView(skin.Id);
			SetSelectSkin(currShip.CurrSkin);
		}

		private void skinItemView_OnClickButton(int key)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
			onSkinItemViewClicked?.Invoke();
			// The key is the Skins dictionary key that Show passed to the view's Init.
			SetSelectSkin(currShip.Skins[key]);
		}

		private void upgradeShipButton_OnClick()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click2");
			onUpgradeButtonClicked?.Invoke(ShipKey);
		}

		private void sellSkinButton_OnClick()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
			var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
			messageWindow.onCloseButtonClicked += () => { messageWindow.Hide(true); };
			messageWindow.onOkButtonClicked += () =>
			{
				messageWindow.Hide(false);
				// selectSkin is read when OK is pressed, not when the dialog was opened.
				StartCoroutine(SendingSellSkin(selectSkin));
			};
			messageWindow.Show(
				Singleton<Localization>.Instance.Get("window_confirm_title"),
				Singleton<Localization>.Instance.Get(
					"window_confirm_sell_skin",
					SkinTypeResources.GetName(selectSkin.TypeId),
					selectSkin.PriceSellGold
				),
				true
			);
		}

		private void applySkinButton_OnClick()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
			StartCoroutine(SendingSetShipSkin(currShip, selectSkin));
		}

		/// <summary>
		/// Set by Show and read by every handler and coroutine afterwards.
		/// </summary>
		private Ship currShip;
		private Skin selectSkin;
		/// <summary>
		/// Maps each skin key to its pooled view; rebuilt on each Show and trimmed when a skin is
		/// sold.
		/// </summary>
		private Dictionary<int, SkinItemView> skinItemViews = new Dictionary<int, SkinItemView>();
	}
}
