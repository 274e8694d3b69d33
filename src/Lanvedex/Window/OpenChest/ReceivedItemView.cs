/*
 * Large view for countable rewards. Init shows the amount gained next to the current total.
 * StartAnimation moves the amount into the total one unit per frame, and BreakAnimation finishes
 * that transfer at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.OpenChest
{
    public class ReceivedItemView : BaseReceivedItemView
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text countText;
        [SerializeField]
        private Text currCountText;

        /// <summary>
        /// count is the amount still to transfer; currCount is the total shown beside it.
        /// </summary>
        int count;
        int currCount;

        Coroutine animationCoroutine;

        public override void Init(ReceivedItem receivedItem)
        {
            base.Init(receivedItem);

            count = receivedItem.Count;
            // Starting total as reported by ReceivedItemResources for this item, before the gain
            // is added.
            currCount = ReceivedItemResources.GetCurrentValue(receivedItem);
            // The icon path uses the item type's integer value.
            iconImage.sprite = Resources.Load<Sprite>($"ReceivedItemIcons/ReceivedItemIcon_{(int)receivedItem.Type}");
            iconImage.SetNativeSize();
            countText.text = $"+ {count}";
            currCountText.text = currCount.ToString();
        }

        public override void StartAnimation()
        {
            base.StartAnimation();
            animationCoroutine = StartCoroutine(AnimationCoroutine());
        }

        public override void BreakAnimation()
        {
            base.BreakAnimation();

            if (animationCoroutine != null)
            {
                StopCoroutine(animationCoroutine);
            }

            // Adds whatever remains in one step; for example, 7 left on a total of 40 gives 47 and
            // + 0.
            currCount += count;
            count = 0;
            countText.text = $"+ {count}";
            currCountText.text = currCount.ToString();
        }

        private IEnumerator AnimationCoroutine()
        {
            // Example with count 12: the loop runs for twelve frames, and the tick sounds when
            // count reaches 10, 5 and 0.
            while (count > 0)
            {
                count--;
                currCount++;
                countText.text = $"+ {count}";
                currCountText.text = currCount.ToString();

                if (count % 5 == 0)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Tick");
                }

                yield return null;
            }
            // Cleared so a later BreakAnimation finds no running coroutine.
            animationCoroutine = null;
            EndAnimation();
        }
    }
}
