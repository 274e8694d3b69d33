/*
 * Reveals the items from an opened chest one at a time, then lays them all out together. Show
 * stores the items and resets the counter. Once the show animation ends, the first item opens the
 * chest, and each Next click shows the next item. When all items are shown, one more click
 * switches to the summary layout. Skip stops the chest animations and jumps straight to that
 * summary. showItemCount is the shared cursor into ReceivedItems and also drives the "n/total"
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvedex.Window.OpenChest;

namespace Lanvedex.Window
{
	public class OpenChestWindow : Window
	{
		[SerializeField]
		private ChestView chestView;
		[SerializeField]
		private Button nextButton;
		[SerializeField]
		private Button skipButton;
		[SerializeField]
		private GameObject countBgGO;
		[SerializeField]
		private Text countText;

		[Space]
		[SerializeField]
		private BaseSmallReceivedItemView smallReceivedItemViewPrefab;
		[SerializeField]
		private BaseSmallReceivedItemView skinSmallReceivedItemViewPrefab;
        [SerializeField]
        private BaseSmallReceivedItemView draftSmallReceivedItemViewPrefab;

        [Space]
		[SerializeField]
		private Vector3[] smallItem4Positions;
		[SerializeField]
		private Vector3[] smallItem5Positions;
		[SerializeField]
		private Vector3[] smallItem6Positions;


        public ReceivedItem[] ReceivedItems { get; private set; }

		/// <summary>
		/// Number of items already revealed, which is also the index of the next item to show.
		/// </summary>
		private int showItemCount;


        protected override void Start()
        {
            base.Start();

            nextButton.onClick.AddListener(nextButton_OnClick);
            skipButton.onClick.AddListener(skipButton_OnClick);
        }

        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        public void Show(int chestTypeId, ReceivedItem[] receivedItems, bool animation = true)
        {
            ReceivedItems = receivedItems;

            showItemCount = 0;

            nextButton.interactable = true;
            // Skip appears only after the show animation ends and the first item is out. Close
            // appears only in the summary.
            skipButton.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(false);

            chestView.Init(chestTypeId);
            base.Show(animation);
        }

        protected override void OnEndShowAnimation()
        {
            base.OnEndShowAnimation();

            // Needs at least one received item. The first item is shown here rather than in Show,
            // so it waits for the window animation to finish.
            ShowItem(ReceivedItems[showItemCount]);
            skipButton.gameObject.SetActive(true);
        }

		private void ShowItem (ReceivedItem value)
		{
			// The first reveal opens the chest; later reveals swap in the next item.
			if (showItemCount == 0)
			{
				chestView.OpenChest (value);
			}
			else
			{
				chestView.ShowNextItem (value);
			}

			showItemCount++;

			// For example, after the second of five items the label reads "2/5".
			countText.text = string.Format ("{0}/{1}", showItemCount, ReceivedItems.Length);
		}

		private void ShowAllItems (ReceivedItem[] values)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/OpenChestAllItem");

			nextButton.interactable = false;
			chestView.HideLastItem ();
			countBgGO.SetActive (false);
			skipButton.gameObject.SetActive (false);
			closeButton.gameObject.SetActive (true);

			// The counter jumps to the total, so the label reads e.g. "5/5" even when skipping
			// from the first item.
			showItemCount = ReceivedItems.Length;
			countText.text = string.Format ("{0}/{1}", showItemCount, ReceivedItems.Length);

			Vector3[] _smallItemPositions = null;
			if (ReceivedItems.Length == 6)
			{
				_smallItemPositions = smallItem6Positions;
			}
			else if (ReceivedItems.Length == 5)
			{
				_smallItemPositions = smallItem5Positions;
			}
			else if (ReceivedItems.Length == 4)
			{
				_smallItemPositions = smallItem4Positions;
			}
			else
			{
				// For any other count, the array holds only zero vectors, so every item sits at
				// the panel's local origin.
				Debug.LogWarningFormat ("Need to add positions for {0} items", ReceivedItems.Length);
				_smallItemPositions = new Vector3[ReceivedItems.Length];
			}

			for (int i = 0; i < ReceivedItems.Length; i++)
			{
				BaseSmallReceivedItemView smallReceivedItemView = null;
				var receivedItem = ReceivedItems [i];

				// Skin and Draft items use their own prefabs; every other type uses the generic
				// one.
				if (receivedItem.Type == E_ReceivedItemType.Skin)
				{
					smallReceivedItemView = ObjectPool.Spawn (skinSmallReceivedItemViewPrefab, panelTransform);
				}
                else if (receivedItem.Type == E_ReceivedItemType.Draft)
                {
                    smallReceivedItemView = ObjectPool.Spawn(draftSmallReceivedItemViewPrefab, panelTransform);
                }
                else
                {
                    smallReceivedItemView = ObjectPool.Spawn(smallReceivedItemViewPrefab, panelTransform);
                }

                // Each spawned view is parented to the panel, and item i is placed at slot i of
                // the chosen layout.
                smallReceivedItemView.transform.localScale = Vector3.one;
				smallReceivedItemView.transform.localPosition = _smallItemPositions [i];
				smallReceivedItemView.Init (receivedItem);
			}
		}

		#region UI Action

        private void nextButton_OnClick()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

			// Clicks during a chest animation are ignored, so reveals cannot overlap.
			if (chestView.IsAnimation)
				return;
			
			// Once every item is revealed, one more Next click opens the summary, which then
			// disables this button.
			if (showItemCount < ReceivedItems.Length)
			{
				ShowItem (ReceivedItems [showItemCount]);
			}
			else
			{
				ShowAllItems (ReceivedItems);
			}
		}

		private void skipButton_OnClick ()
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

			chestView.SkipAllAnimation ();
			ShowAllItems (ReceivedItems);
		}

		#endregion
	}
}
