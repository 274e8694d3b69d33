/*
 * Lists the player's owned chests in a horizontal scroll and lets the player open one by dragging
 * it onto a target area. Update reads the mouse each frame. A press on a chest item starts
 * tracking. A mostly vertical move past deltaTrigger starts a drag, while a mostly horizontal one
 * releases so the list can scroll. Release either opens the chest or cancels the drag. Input is
 * handled only while isInteractable is true, which Show clears and AfterShow sets; opening a chest
 * clears it until the result window closes. Chest item views come from ObjectPool, are rebuilt on
 * each Show, and are then pruned and recounted by UpdateData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lanvedex.UI;
using Lanvedex.Window;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using Lanvedex.Menu.GallaryChests;
using System;

namespace Lanvedex.Menu
{
    public class GallaryChestsPage : Page
    {
		/// <summary>
		/// Minimum pointer travel, in world units, before a press on a chest counts as a gesture.
		/// </summary>
		private const float deltaTrigger = 20;

		public Action onBuyButtonClicked;

		#region UI Variables

		[SerializeField]
        private ScrollRect chestsScrollRect;
        [SerializeField]
        private ChestItemView chestItemViewPrefab;
        [SerializeField]
        private DragChestView dragChestView;
        [SerializeField]
        private RectTransform dragAreaRT;
        [SerializeField]
        private Text noChestsText;
        [SerializeField]
        private Text dragAreaText;
        [SerializeField]
		private Button buyButton;

		[SerializeField]
		private GraphicRaycaster graphicRaycaster;

		#endregion

		private bool isInteractable;
        private bool isTracking;
        /// <summary>
        /// Key of the chest being pressed or dragged; reset to 0 after release.
        /// </summary>
        private int currKey;
        private Dictionary<int, ChestItemView> chestItemViews = new Dictionary<int, ChestItemView>();
        private Vector3 startPointerPosition;
        private Vector3 pointerPosition;
        /// <summary>
        /// Base color of the drag-area hint text; only its alpha is changed, to fade the hint while
        /// dragging.
        /// </summary>
        private Color dragAreaColor;
		private PointerEventData pointerEventData;
		/// <summary>
		/// Reused raycast result buffer, cleared before each press.
		/// </summary>
		private List<RaycastResult> raycastResults = new List<RaycastResult>();
		private EventSystem eventSystem;

		#region Properties

		public override bool IsShowTopBar
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Lifecycle methods

        protected override void Start()
        {
            base.Start();

            buyButton.onClick.AddListener(buyButton_OnClick);
        }

        private void Update()
        {
			if (!isInteractable)
            {
                return;
            }

            // GetMouseButtonDown is checked first because GetMouseButton is also true on the frame
            // of the press.
            if (Input.GetMouseButtonDown(0))
            {
				raycastResults.Clear();
				pointerEventData.position = Input.mousePosition;
				graphicRaycaster.Raycast(pointerEventData, raycastResults);

				foreach (RaycastResult raycastResult in raycastResults)
				{
					// Only the first hit tagged as a chest item is used; the ChestItemView holding
					// its key sits on the hit object's parent.
					if (raycastResult.gameObject.tag == ChestItemView.TAG)
					{
						isTracking = true;
						startPointerPosition = CameraController.Instance.CurrCamera.ScreenToWorldPoint(Input.mousePosition);
						startPointerPosition.z = 0;
                        OnPointerDown(raycastResult.gameObject.transform.parent.GetComponent<ChestItemView>().Key);
						return;
					}
				}
			}
            else if (Input.GetMouseButton(0))
			{
                pointerPosition = CameraController.Instance.CurrCamera.ScreenToWorldPoint(Input.mousePosition);
                pointerPosition.z = 0;

				if (isTracking)
				{
                    // Once travel reaches the threshold, the direction decides: moving 5 across
                    // and 25 down starts a drag, while 25 across and 5 down releases so the
                    // ScrollRect keeps the horizontal swipe.
                    if (Vector3.Distance(startPointerPosition, pointerPosition) >= deltaTrigger)
                    {
                        isTracking = false;

						if (Mathf.Abs(startPointerPosition.y - pointerPosition.y) > Mathf.Abs(startPointerPosition.x - pointerPosition.x))
						{
                            StartDragCurrChest(pointerPosition);
                        }
						else 
                        {
                            OnPointerUp();
                        }
                    }
				}
			    else if (dragChestView.IsActive)
                {
					dragChestView.transform.position = pointerPosition;

					// Alpha is (distance − 50) divided by the area's width, so the hint fades as
					// the chest nears the area: a width of 400 and a distance of 250 give 0.5, and
					// a distance of 50 gives 0.
					dragAreaColor.a = (Vector2.Distance(dragChestView.AnchoredPosition, dragAreaRT.anchoredPosition) - 50) / dragAreaRT.sizeDelta.x;
					dragAreaText.color = dragAreaColor;
				}
			}
            else if (Input.GetMouseButtonUp(0))
            {
                isTracking = false;
                OnPointerUp();
            }
        }

        #endregion

        #region Page Methods

        public override void Init()
        {
            base.Init();

            // The pointer event data is bound to the current EventSystem and reused for every
            // press raycast in Update.
            eventSystem = EventSystem.current;
			pointerEventData = new PointerEventData(eventSystem);
		}

        public override void Show()
        {
            base.Show();

            // Previous views go back to the pool before rebuilding, so repeated Show calls do not
            // stack items.
            foreach (var chestItemView in chestItemViews)
            {
                ObjectPool.Recycle(chestItemView.Value.gameObject);
            }
            chestItemViews.Clear();

            foreach (var chest in DataManager.Instance.Chests)
            {
                // Only chests with at least one copy get a view.
                if (chest.Value.Count >= 1)
                {
                    var newChestItemView = ObjectPool.Spawn(chestItemViewPrefab, chestsScrollRect.content);
                    newChestItemView.transform.localScale = Vector3.one;
                    newChestItemView.Init(chest.Key, chest.Value);
                    chestItemViews.Add(chest.Key, newChestItemView);
                }
            }
            chestsScrollRect.horizontalNormalizedPosition = 0;

            // Captured before UpdateData changes its alpha.
            dragAreaColor = dragAreaText.color;

            dragChestView.Hide();

            UpdateData();

            // Set after UpdateData, which turns input on, so the page stays inert until AfterShow.
            isInteractable = false;
        }

        public override void AfterShow()
        {
			base.AfterShow();

			isInteractable = true;
		}

		public override void BeforeHide()
		{
			base.BeforeHide();

            isInteractable = false;
		}

		#endregion

		private void UpdateData()
        {
            // Keys are copied first because removing entries from chestItemViews while enumerating
            // it would throw.
            var keys = new int[chestItemViews.Count];
            chestItemViews.Keys.CopyTo(keys, 0);
			foreach (var key in keys)
			{
                // Views whose chest count dropped below 1 are recycled and removed; the others
                // take the stored count, which also overwrites any count lowered by a drag.
                if (DataManager.Instance.Chests[key].Count < 1)
                {
                    ObjectPool.Recycle(chestItemViews[key].gameObject);
					chestItemViews.Remove(key);
                }
                else
                {
                    chestItemViews[key].Count = DataManager.Instance.Chests[key].Count;
                }
			}

			isInteractable = true;

			noChestsText.gameObject.SetActive(chestItemViews.Count == 0);
			dragAreaText.gameObject.SetActive(true);
			dragAreaColor.a = 1;
			dragAreaText.color = dragAreaColor;
			chestsScrollRect.horizontalNormalizedPosition = chestsScrollRect.horizontalNormalizedPosition;
        }

		private void OnPointerDown(int key)
		{
			currKey = key;
		}

		private void OnPointerUp()
		{
			if (dragChestView.IsActive)
			{
				// Compares the dragged chest's offset from the area's anchored position with half
				// the area size; a 300×200 area accepts offsets under 150 and 100, so (100, 120)
				// is outside.
				var position = dragChestView.AnchoredPosition;
				position.x -= dragAreaRT.anchoredPosition.x;
				position.y -= dragAreaRT.anchoredPosition.y;
                var dist = dragAreaRT.sizeDelta / 2;

                if (Mathf.Abs(position.x) < dist.x && Mathf.Abs(position.y) < dist.y)
                {
                    // The chest is looked up here, before currKey is reset below.
                    StartCoroutine(SendingOpenChest(DataManager.Instance.Chests[currKey]));
				}
				else
				{
					// A drop outside the area gives back the copy taken off the item's count when
					// the drag started.
					chestItemViews[currKey].Count++;
				}
			}
			dragChestView.Hide();
			currKey = 0;
			chestsScrollRect.enabled = true;
			dragAreaColor.a = 1;
			dragAreaText.color = dragAreaColor;
		}

		private void StartDragCurrChest(Vector3 position)
		{
			// The ScrollRect is disabled so the vertical drag does not also move the list;
			// OnPointerUp re-enables it.
			chestsScrollRect.enabled = false;

            // Only the displayed count is lowered here; stored data changes after the server
            // confirms the opening.
            chestItemViews[currKey].Count--;
            dragChestView.Show(chestItemViews[currKey].Sprite);
			dragChestView.transform.localPosition = position;
		}

        private void ShowOpenChest(int chestTypeId, ReceivedItem[] receivedItems)
        {
			var openChestWindow = WindowManager.Instance.LoadWindow<OpenChestWindow>();
			openChestWindow.onCloseButtonClicked += () => {
				openChestWindow.Hide();
                // The opened chest is applied to stored data only when the result window closes;
                // UpdateData then removes empty chests and re-enables input.
                DataManager.Instance.OpenChest(chestTypeId, receivedItems);
                UpdateData();
			};
			openChestWindow.Show(chestTypeId, receivedItems, false);
		}

        private IEnumerator SendingOpenChest(Chest chest)
        {
            // Input stays off and the hint stays hidden until UpdateData runs, either after an
            // error or after the result window closes.
            isInteractable = false;

            dragAreaText.gameObject.SetActive(false);

			var loadingWindow = WindowManager.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show();
            var request = NetworkController.Instance.OpenUserChest(chest.Key);

			while (!request.IsDone)
			{
				yield return null;
			}
			loadingWindow.Hide();

            if (request.IsError)
            {
                // On error, UpdateData restores the displayed counts from stored data and turns
                // input back on.
                UpdateData();

                var errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => {
                    errorWindow.Hide(false);
                };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage);
            }
            else
			{
                var receivedItems = DataExtensions.ToReceivedItems(request.GetResponse<UserOpenChestBody>().data.GetAllReceivedItems());

                ShowOpenChest(chest.Key, receivedItems); 
			}
        }

        #region Events

        private void openChestView_OnEndHideAnimation()
        {
            dragAreaText.gameObject.SetActive(true);
            isInteractable = true;
        }

        private void buyButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click2");
            // Does nothing beyond the sound when no handler is attached.
            onBuyButtonClicked?.Invoke();
        }

        #endregion
    }
}
