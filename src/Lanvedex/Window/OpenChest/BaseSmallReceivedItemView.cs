/*
 * Base for small item views that restart their show animation on every Init; OnEndShowAnimation
 * switches the animator off, leaving the view in the pose the clip ended on.
 */
using UnityEngine;

namespace Lanvedex.Window.OpenChest
{
    public abstract class BaseSmallReceivedItemView : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        private readonly int showHash = Animator.StringToHash("ShowAnimation");

        public virtual void Init(ReceivedItem receivedItem)
        {
            animator.enabled = true;
            animator.Play(showHash, -1, 0.0f);
            animator.Update(0.0f);
        }

        protected void OnEndShowAnimation()
        {
            animator.enabled = false;
        }
    }
}
