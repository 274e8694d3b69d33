/*
 * Base for all dialogs. It shows and hides the window with optional Animator clips, tracks
 * IsActive, IsAnimation and IsStopped, and raises lifecycle events around each step. The end steps
 * OnEndShowAnimation and OnEndHideAnimation run directly when there is no animator or no animation
 * is asked for. Each lifecycle event fires once and is then cleared, so handlers must be added
 * again for every show. The base click handler only plays a sound and raises onCloseButtonClicked;
 * it does not hide the window itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    public abstract class Window : MonoBehaviour
    {
        [SerializeField] protected Image bgImage;
        [SerializeField] protected Animator animator;
        [SerializeField] protected Transform panelTransform;
        [SerializeField] protected Button closeButton;

        private readonly int showHash = Animator.StringToHash("ShowAnimation");
        private readonly int hideHash = Animator.StringToHash("HideAnimation");
        private readonly Vector3 panelPosition = new Vector3(0, 0, 0);
        private readonly Color bgColor = new Color(0.0f, 0.0f, 0.0f, 0.85f);

        public event Action<Window> onShowed;
        public event Action<Window> onAfterShowed;
        public event Action<Window> onBeforeHided;
        public event Action<Window> onHided;

        public bool IsActive
        {
            get;
            private set;
        }

        public bool IsStopped
        {
            get;
            private set;
        }

        public bool IsAnimation
        {
            get;
            private set;
        }

        public virtual event Action onCloseButtonClicked;

        protected virtual void Start()
        {
            // Если кнопки Close нет, то закрытие должно происходить только программно
            closeButton?.onClick.AddListener(closeButton_OnClick);
        }

        /// <summary>
        /// WindowManager calls this right after instantiating, so the window starts inactive with
        /// all flags cleared.
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(false);

            IsActive = false;
            IsStopped = false;
            IsAnimation = false;
        }

        public virtual void Show(bool animation = true)
        {
            // A second Show while the window is active is ignored, so the show events and
            // animation do not repeat.
            if (IsActive)
            {
                return;
            }

            gameObject.SetActive(true);

            IsActive = true;
            IsAnimation = true;

            if (onShowed != null)
            {
                onShowed(this);
                // Cleared after firing, which makes the event one-shot; WindowManager relies on
                // this to push a window onto its stack only once.
                onShowed = null;
            }

            if (animator != null && animation)
            {
                animator.enabled = true;
                animator.Play(showHash, -1, 0.0f);
                // Update(0) applies the clip's first frame now, so the window does not appear for
                // a frame in its old pose.
                animator.Update(0.0f);
            }
            else
            {
                OnEndShowAnimation();
            }
        }

        public virtual void Hide(bool animation = true)
        {
            IsStopped = false;
            IsAnimation = true;

            if (onBeforeHided != null)
            {
                onBeforeHided(this);
                onBeforeHided = null;
            }

            // Hiding drops all close handlers, so a later Close on this instance does nothing but
            // play the click.
            if (onCloseButtonClicked != null)
            {
                onCloseButtonClicked = null;
            }

            if (animator != null && animation)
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

        public void Close()
        {
            closeButton_OnClick();
        }

        protected virtual void OnEndShowAnimation()
        {
            // The final pose is set in code, with the background colour set and the panel placed
            // at the origin, so it is correct even when the clip was skipped.
            IsStopped = true;
            IsAnimation = false;

            if (bgImage != null)
            {
                bgImage.color = bgColor;
            }

            if (panelTransform != null)
            {
                panelTransform.localPosition = panelPosition;
            }

            if (animator != null)
            {
                animator.enabled = false;
            }

            if (onAfterShowed != null)
            {
                onAfterShowed(this);
                onAfterShowed = null;
            }
        }

        protected virtual void OnEndHideAnimation()
        {
            gameObject.SetActive(false);
            IsAnimation = false;
            IsActive = false;

            if (animator != null)
            {
                animator.enabled = false;
            }

            if (onHided != null)
            {
                onHided(this);
                onHided = null;
            }
        }

        protected virtual void closeButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");

            if (onCloseButtonClicked != null)
            {
                onCloseButtonClicked();
            }
        }
    }
}
