using UnityEngine;

namespace Lanvedex.Game.UI
{
    /// <summary>
    /// Значок баффа у корабля игрока (сердце, осьминог, попугай): появляется и прячется анимацией.
    /// </summary>
    public class Buff : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Animator animator;

        #endregion

        #region Fields

        private readonly int showHash = Animator.StringToHash("ShowAnimation");
        private readonly int hideHash = Animator.StringToHash("HideAnimation");

        #endregion

        #region Properties

        public bool IsShowed
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        public void Show()
        {
            gameObject.SetActive(true);

            IsShowed = true;

            if (animator != null)
            {
                animator.enabled = true;
                animator.Play(showHash, -1, 0.0f);
                animator.Update(0.0f);
            }
            else
            {
                OnEndShowAnimation();
            }
        }

        public void Hide()
        {
            IsShowed = false;

            if (animator != null)
            {
                animator.enabled = true;
                animator.Play(hideHash, -1, 0.0f);
                animator.Update(0.0f);
            }
            else
            {
                OnEndHideAnimation();
            }
        }

        #endregion

        #region Animation Events

        protected virtual void OnEndShowAnimation()
        {
            if (animator != null)
            {
                animator.enabled = false;
            }
        }

        private void OnEndHideAnimation()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
