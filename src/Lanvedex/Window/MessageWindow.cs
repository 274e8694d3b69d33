/*
 * Generic dialog with OK and cancel buttons, where each button appears only if a handler is
 * attached. Callers subscribe to onOkButtonClicked and/or onCloseButtonClicked and then call
 * Show(title, message). Hide clears both events, so handlers from one use never fire in the next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    public class MessageWindow : Window
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text messageText;
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button cancelButton;


        public event Action onOkButtonClicked;
        /// <summary>
        /// Overrides the base event. The cancel button raises it through closeButton_OnClick.
        /// </summary>
        public override event Action onCloseButtonClicked;


        protected override void Start()
        {
            base.Start();

            okButton.onClick.AddListener(okButton_OnClick);
            cancelButton.onClick.AddListener(closeButton_OnClick);
        }

        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        public void Show(string title, string message, bool animation = true)
        {
            base.Show(animation);

            titleText.text = title;
            messageText.text = message;
			// Button visibility is read from the events at Show time, so handlers must be attached
			// before Show or their button stays hidden.
			okButton.gameObject.SetActive (onOkButtonClicked != null);
			cancelButton.gameObject.SetActive (onCloseButtonClicked != null);
        }

        public override void Hide(bool animation = true)
        {
            // Clearing the events before the base hide means that a reused window starts with no
            // handlers and no visible buttons until the next caller attaches some.
            onOkButtonClicked = null;
            onCloseButtonClicked = null;
            base.Hide(animation);
        }

        private void okButton_OnClick()
        {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

			if (onOkButtonClicked != null)
            {
                onOkButtonClicked();
            }
        }

        protected override void closeButton_OnClick()
        {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySound ("Sounds/Click");

			if (onCloseButtonClicked != null)
            {
                onCloseButtonClicked();
            }
        }
    }
}
