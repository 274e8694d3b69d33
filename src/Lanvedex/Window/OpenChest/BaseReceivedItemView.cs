/*
 * Base for views that show one received item with an animation: Init stores the item and clears
 * IsAnimation, StartAnimation sets it, and subclasses call EndAnimation when their animation
 * finishes, which is also what BreakAnimation does by default.
 */
using UnityEngine;

namespace Lanvedex.Window.OpenChest
{
    public abstract class BaseReceivedItemView : MonoBehaviour
    {
        protected ReceivedItem receivedItem;
        
        public bool IsAnimation
        {
            get;
            private set;
        }

        public virtual void Init(ReceivedItem receivedItem)
        {
            IsAnimation = false;

            this.receivedItem = receivedItem;
        }

        public virtual void StartAnimation()
        {
            IsAnimation = true;
        }

        public virtual void BreakAnimation()
        {
            EndAnimation();
        }

        protected void EndAnimation()
        {
            IsAnimation = false;
        }
    }
}
