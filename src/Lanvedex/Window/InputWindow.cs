/*
 * Asks the user to edit a text value that is checked against a regular expression given on each
 * call. Show compiles the pattern, pre-fills the field with the current text only if that text
 * matches, and the field is validated again on every edit. OK is enabled only for text that both
 * differs from the current value and matches the pattern. Hiding the window clears every OK
 * subscriber, so a subscription lasts for one showing only.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    /// <summary>
    /// Окно ввода.
    /// </summary>
    public class InputWindow : Window
    {
        public event Action onOkButtonClicked;

        [SerializeField]
        private Text titleText;
        [SerializeField]
        private InputField inputField;
        [SerializeField]
        private Text inputFieldText;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Button okButton;

        [Space]
        [SerializeField]
        private Color normalColor;
        [SerializeField]
        private Color errorColor;

        private string currText;
        private Regex regex;

        public string InputText
        {
            get { return inputField.text; }
        }

        protected override void Start()
        {
            base.Start();

            inputField.onValueChanged.AddListener(inputField_OnValueChanged);
            cancelButton.onClick.AddListener(closeButton_OnClick);
            okButton.onClick.AddListener(okButton_OnClick);
        }

        public override void Show(bool animation = true)
        {
            Debug.LogWarning("Use another Show");
        }

        /// <summary>
        /// Показать окно.
        /// </summary>
        /// <param name="title"> Заголовок. </param>
        /// <param name="currText"> Текущий текст. </param>
        /// <param name="regex"> Строка с регулярным выражением. </param>
        /// <param name="animation"> Анимированно появлятся? </param>
        public void Show(string title, string currText, string regex, bool animation = true)
        {
            base.Show(animation);

            titleText.text = title;
            this.currText = currText;
            this.regex = new Regex(regex);

            // Example: with pattern ^[a-z]{3,10}$ and current text "Bob", the uppercase letter
            // fails the match, so the field starts empty and OK stays disabled until valid text is
            // typed.
            if (this.regex.IsMatch(currText))
            {
                inputField.text = currText;
            }
            else
            {
                inputField.text = "";
            }

            CheckInputText();
        }

        public override void Hide(bool animation = true)
        {
            // Dropping all subscribers here keeps a later use of this window from firing the
            // handlers of an earlier caller.
            onOkButtonClicked = null;

            base.Hide(animation);
        }

        /// <summary>
        /// Проверка введенного текста.
        /// </summary>
        private void CheckInputText()
        {
            // An unchanged value is not an error, so the text keeps the normal color, but OK stays
            // disabled because there is nothing to submit.
            if (InputText == currText)
            {
                inputFieldText.color = normalColor;
                okButton.interactable = false;
                return;
            }
            else if (regex.IsMatch(InputText))
            {
                inputFieldText.color = normalColor;
                okButton.interactable = true;
            }
            else
            {
                inputFieldText.color = errorColor;
                okButton.interactable = false;
            }
        }

        private void inputField_OnValueChanged(string value)
        {
            CheckInputText();
        }

        private void okButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
            onOkButtonClicked?.Invoke();
        }
    }
}
