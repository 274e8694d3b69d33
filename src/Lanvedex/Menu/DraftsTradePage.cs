/*
 * Drives a shop screen for trading drafts for gold. Init builds one tab per draft. The selected
 * draft's name, icon and prices are shown, with a quantity stepper kept between 1 and 999. Show
 * picks a default draft and calls UpdateData, which refreshes the tab counts and reapplies the
 * selection through SetSelect; SetSelect then calls SetCount to recompute the button states and
 * gold totals. Buying and selling each go through a confirmation window and then a coroutine that
 * waits on the network request. Only on success does that coroutine update DataManager, reset the
 * quantity to 1 and refresh the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Lanvedex.UI;
using Lanvedex.Menu.DraftsTrade;
using Lanvedex.Window;
using Lanvedex.Network;
using Lanvedex.Network.Response;

namespace Lanvedex.Menu
{
    public class DraftsTradePage : Page
    {
        #region UI Variables

        [SerializeField]
        private DraftTabButton draftTabButtonPrefab;
        [Space(25), SerializeField]
        private ScrollRect tabsScrollRect;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text countText;
        [SerializeField]
        private Button removeButton;
        [SerializeField]
        private Button addButton;
        [SerializeField]
        private Button sellButton;
        [SerializeField]
        private Text sellButtonText;
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private Text buyButtonText;

        #endregion

        /// <summary>
        /// Quantity bounds enforced by SetCount; the remove button is hidden at the minimum and the
        /// add button at the maximum.
        /// </summary>
        private const int COUNT_MIN = 1;
        private const int COUNT_MAX = 999;

        /// <summary>
        /// Tab buttons keyed by the same int keys as drafts, so a single key indexes both
        /// dictionaries.
        /// </summary>
        private Dictionary<int, DraftTabButton> draftTabButtons = new Dictionary<int, DraftTabButton>();
        private Dictionary<int, Draft> drafts;

        #region Properties

        public override bool IsShowTopBar
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Zero means nothing is selected yet, and Show then picks a default; the value is used
        /// directly as a key into drafts and draftTabButtons.
        /// </summary>
        public int CurrDraftTypeId { private get; set; }
        /// <summary>
        /// Starts at 0, but SetCount clamps it to 1 on first display; it is kept when switching
        /// tabs and reset to 1 after a successful trade.
        /// </summary>
        public int Count { private get; set; }

        #endregion

        #region Lifecycle methods

        protected override void Start()
        {
            base.Start();

            removeButton.onClick.AddListener(removeButton_OnClick);
            addButton.onClick.AddListener(addButton_OnClick);
            sellButton.onClick.AddListener(sellButton_OnClick);
            buyButton.onClick.AddListener(buyButton_OnClick);
        }

        #endregion

        #region Page Methods

        public override void Init()
        {
            base.Init();

            // drafts must be set here before Show runs, since Show, SetSelect and SetCount all
            // index it.
            drafts = DataManager.Instance.Drafts;

            foreach (var draft in drafts)
            {
                DraftTabButton newDraftTabButton = Instantiate(draftTabButtonPrefab, tabsScrollRect.content);
                newDraftTabButton.onClick = draftTabButton_OnClick;
                newDraftTabButton.Init(draft.Key, DraftTypeResources.GetSprite(draft.Value.TypeId));
                draftTabButtons.Add(draft.Key, newDraftTabButton);
            }
            // The prefab is destroyed once every tab has been cloned from it, so this loop can
            // only run once per page instance.
            Destroy(draftTabButtonPrefab.gameObject);
        }

        public override void Show()
        {
            base.Show();

            // First() throws on an empty collection, so at least one draft must exist; the default
            // is the first draft's TypeId, which is then used as a key, so draft keys are expected
            // to equal their TypeIds.
            if (CurrDraftTypeId == 0)
            {
                CurrDraftTypeId = drafts.First().Value.TypeId;
            }

            UpdateData();
        }

        private void UpdateData()
        {
            foreach (var draft in drafts)
            {
                // Owned counts are copied onto the tabs on every refresh, so tab badges follow
                // completed trades.
                draftTabButtons[draft.Key].Count = draft.Value.Count;
            }

            SetSelect(CurrDraftTypeId);
        }

        #endregion

        private void SetSelect(int key)
        {
            CurrDraftTypeId = key;

            foreach (var draftTabButton in draftTabButtons)
            {
                // Only the tab whose key matches the selection is checked; all others are cleared.
                draftTabButton.Value.IsChecked = draftTabButton.Key == CurrDraftTypeId;
            }

            nameText.text = DraftTypeResources.GetName(CurrDraftTypeId);
            iconImage.sprite = DraftTypeResources.GetSprite(CurrDraftTypeId);
            // 1 is the top of a vertical ScrollRect, so the tab list scrolls back to its start on
            // each selection.
            tabsScrollRect.verticalNormalizedPosition = 1f;

            // Reapplies the current quantity so the limits and totals use the newly selected
            // draft's stock and prices.
            SetCount(Count);
        }

        private void SetCount(int value)
        {
            // Clamps into [COUNT_MIN, COUNT_MAX]; for example 0 becomes 1 and 1000 becomes 999.
            Count = Math.Max(Math.Min(value, COUNT_MAX), COUNT_MIN);
            removeButton.gameObject.SetActive(Count > COUNT_MIN);
            addButton.gameObject.SetActive(Count < COUNT_MAX);
            // Selling is enabled only when the quantity does not exceed the owned count; buying
            // only when gold covers quantity times unit price, e.g. 4 drafts at 30 gold need at
            // least 120.
            sellButton.interactable = Count <= drafts[CurrDraftTypeId].Count;
            buyButton.interactable = DataManager.Instance.Gold >= Count * drafts[CurrDraftTypeId].PriceBuyGold;
            countText.text = Count.ToString();
            sellButtonText.text = (Count * drafts[CurrDraftTypeId].PriceSellGold).ToString();
            buyButtonText.text = (Count * drafts[CurrDraftTypeId].PriceBuyGold).ToString();
        }

        private IEnumerator SendingBuyDraft(Draft draft, int count)
        {
            var loadingWindow = WindowManager.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show();
            var request = NetworkController.Instance.BuyDraft(draft.TypeId, count);

            // Polls the request once per frame until it completes; the loading window stays up for
            // that time.
            while (!request.IsDone)
            {
                yield return null;
            }
            loadingWindow.Hide();

            if (request.IsError)
            {
                var errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage);
            }
            else
            {
                // Local data changes only after the server accepted the purchase; an error leaves
                // counts and gold untouched.
                DataManager.Instance.BuyDraft(draft.TypeId, count);
                // The quantity returns to 1, and UpdateData refreshes the tab counts and button
                // states against the new totals.
                Count = 1;
                UpdateData();
            }
        }

        private IEnumerator SendingSellDraft(Draft draft, int count)
        {
            var loadingWindow = WindowManager.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show();
            var request = NetworkController.Instance.SellDraft(draft.TypeId, count);

            while (!request.IsDone)
            {
                yield return null;
            }
            loadingWindow.Hide();

            if (request.IsError)
            {
                var errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage);
            }
            else
            {
                // As with buying, stored counts change only on success, followed by the same reset
                // and refresh.
                DataManager.Instance.SellDraft(draft.TypeId, count);
                Count = 1;
                UpdateData();
            }
        }

        #region Events

        private void draftTabButton_OnClick(int key)
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            SetSelect(key);
		}

        private void removeButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            // --Count writes the decremented value before SetCount clamps it, so at 1 it becomes 0
            // and is clamped back to 1.
            SetCount(--Count);
        }

        private void addButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            // At 999 the increment gives 1000, which SetCount clamps back to 999.
            SetCount(++Count);
        }

        private void sellButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            var messageWindow = WindowManager.Instance.LoadWindow<MessageWindow>();
            messageWindow.onCloseButtonClicked += () => {
                messageWindow.Hide();
            };
            messageWindow.onOkButtonClicked += () => {
                messageWindow.Hide(false);
                // The draft and quantity are read when OK is pressed, not when the window was
                // opened.
                StartCoroutine(SendingSellDraft(drafts[CurrDraftTypeId], Count));
            };
            // The message arguments are the quantity, the draft's display name and the total gold
            // received for the sale.
            messageWindow.Show(Localization.Instance.Get("window_confirm_title"), Localization.Instance.Get("window_confirm_sell_draft", Count, DraftTypeResources.GetName(drafts[CurrDraftTypeId].TypeId), drafts[CurrDraftTypeId].PriceSellGold * Count), true);
        }

        private void buyButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            var messageWindow = WindowManager.Instance.LoadWindow<MessageWindow>();
            messageWindow.onCloseButtonClicked += () => {
                messageWindow.Hide();
            };
            messageWindow.onOkButtonClicked += () => {
                messageWindow.Hide(false);
                StartCoroutine(SendingBuyDraft(drafts[CurrDraftTypeId], Count));
            };
            // Same confirmation flow as selling, but the total uses the buy price.
            messageWindow.Show(Localization.Instance.Get("window_confirm_title"), Localization.Instance.Get("window_confirm_bay_draft", Count, DraftTypeResources.GetName(drafts[CurrDraftTypeId].TypeId), drafts[CurrDraftTypeId].PriceBuyGold * Count), true);
        }

        #endregion
    }
}
