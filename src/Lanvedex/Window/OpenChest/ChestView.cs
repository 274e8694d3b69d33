/*
 * Drives the open-chest sequence. Init lays out the chest art, OpenChest spawns the first reward
 * view and plays the open animation, and each ShowNextItem hides the current reward before the
 * next one appears. The hide step ends in OnEndHideItemAnimation, which returns the current view
 * to the ObjectPool and then either shows the pending nextReceivedItem or clears IsAnimation.
 * OnMiddleShowItemAnimation starts the reward view's own animation and clears the busy flag, so
 * callers can read IsAnimation to tell whether a transition is running.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.OpenChest
{
    public class ChestView : MonoBehaviour
    {
        public bool IsAnimation { get; private set; }

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private GameObject containerGO;

        [Space]
        [SerializeField]
        private Image[] chestItemImages;

        [Space]
        [SerializeField]
        private BaseReceivedItemView receivedItemViewPrefab;
        [SerializeField]
        private BaseReceivedItemView skinReceivedItemViewPrefab;
        [SerializeField]
        private BaseReceivedItemView draftReceivedItemViewPrefab;

        /// <summary>
        /// Animator state hashes, computed once so Play does not hash the state names on each call.
        /// </summary>
        private int openChestHash = Animator.StringToHash("OpenChestAnimation");
        private int hideItemHash = Animator.StringToHash("HideItemAnimation");
        private int showItemHash = Animator.StringToHash("ShowItemAnimation");

        private BaseReceivedItemView receivedItemView;
        /// <summary>
        /// Reward to show after the current one has been hidden; null means the hide ends the
        /// sequence.
        /// </summary>
        private ReceivedItem nextReceivedItem;

        public void Init(int chestTypeId)
        {
            // No state plays until a transition enables the animator again.
            animator.enabled = false;

            var chestConfig = ChestTypeResources.GetChestConfig(chestTypeId);
            var itemSprites = ChestTypeResources.GetItemSprites(chestTypeId);
            // Index i is also used in itemSprites and ItemPositions, so both must have at least as
            // many entries as chestItemImages.
            for (int i = 0; i < chestItemImages.Length; i++)
            {
                chestItemImages[i].sprite = itemSprites[i];
                chestItemImages[i].SetNativeSize();
                chestItemImages[i].rectTransform.anchoredPosition = chestConfig.ItemPositions[i];
            }
        }

        public void OpenChest(ReceivedItem receivedItem)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/OpenChest");
            IsAnimation = true;
            ApplyReceivedItem(receivedItem);

            animator.enabled = true;
            animator.Play(openChestHash, -1, 0f);
            // Update(0f) applies the first frame of the state immediately instead of waiting for
            // the next animator tick.
            animator.Update(0f);
        }

        public void ShowNextItem(ReceivedItem receivedItem)
        {
            this.nextReceivedItem = receivedItem;
            HideItem();
        }

        public void SkipAllAnimation()
        {
            // Cleared first so the end handler below finishes the sequence instead of showing
            // another reward.
            nextReceivedItem = null;
            animator.enabled = true;
            // A normalized time of 10 lies ten clip lengths in, so a non-looping hide clip lands
            // on its final pose before the end handler is called directly.
            animator.Play(hideItemHash, -1, 10f);
            animator.Update(0f);
            OnEndHideItemAnimation();
        }

        public void HideLastItem()
        {
            // Runs the hide without setting a next item; nextReceivedItem is null after
            // OnMiddleShowItemAnimation, so the hide ends the sequence.
            HideItem();
        }

        private void HideItem()
        {
            IsAnimation = true;
            animator.enabled = true;
            animator.Play(hideItemHash, -1, 0f);
            animator.Update(0f);
        }

        private void ShowItem(ReceivedItem receivedItem)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/OpenChestItem");
            IsAnimation = true;
            ApplyReceivedItem(receivedItem);

            animator.enabled = true;
            animator.Play(showItemHash, -1, 0f);
            animator.Update(0f);
        }

        private void ApplyReceivedItem(ReceivedItem receivedItem)
        {
            // Draft and Skin rewards get dedicated prefabs; any other type uses the general view.
            switch (receivedItem.Type)
            {
                case E_ReceivedItemType.Draft:
                    receivedItemView = ObjectPool.Spawn(draftReceivedItemViewPrefab, containerGO.transform);
                    break;
                case E_ReceivedItemType.Skin:
                    receivedItemView = ObjectPool.Spawn(skinReceivedItemViewPrefab, containerGO.transform);
                    break;
                default:
                    receivedItemView = ObjectPool.Spawn(receivedItemViewPrefab, containerGO.transform);
                    break;
            }
            // Forces unit scale on the spawned view regardless of the scale it arrives with.
            receivedItemView.transform.localScale = Vector3.one;
            receivedItemView.Init(receivedItem);
        }

        private void OnEndHideItemAnimation()
        {
            if (receivedItemView != null)
            {
                ObjectPool.Recycle(receivedItemView.gameObject);
            }

            animator.enabled = false;

            // With a pending item, the sequence continues straight into its show animation and
            // IsAnimation stays true.
            if (nextReceivedItem != null)
            {
                ShowItem(nextReceivedItem);
            }
            else
            {
                IsAnimation = false;
            }
        }

        private void OnMiddleShowItemAnimation()
        {
            // Hands off to the reward view's own animation; from here IsAnimation reads false and
            // no item is pending.
            receivedItemView.StartAnimation();

            IsAnimation = false;
            nextReceivedItem = null;
        }

        private void OnEndShowItemAnimation()
        {
            animator.enabled = false;
        }
    }
}
