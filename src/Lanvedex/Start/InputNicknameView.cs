/*
 * Drives a nickname entry panel. Show activates it, keeps the given nickname only if it matches
 * the pattern, then validates it. Each edit revalidates: the text is tinted and OK is enabled only
 * when the text matches. OK plays a click and invokes the callback, and Hide clears that callback.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;


namespace Lanvedex.Start
{
    public class InputNicknameView : MonoBehaviour
    {
        public string InputText => inputField.text;


        public Action onOkButtonClicked;


        [SerializeField] InputField inputField;
        [SerializeField] Text inputFieldText;
        [SerializeField] Button okButton;

        [Space]
        [SerializeField] Color normalColor;
        [SerializeField] Color errorColor;


        Regex regex;


        void Start()
        {
            inputField.onValueChanged.AddListener(inputField_OnValueChanged);
            okButton.onClick.AddListener(okButton_OnClick);
        }

        public void Show(string nickname)
        {
            gameObject.SetActive(true);

            // The pattern requires 2 to 16 word characters for the whole text, so "ab" passes but
            // "a", "a b" or a 17-character name fails; Show must run before edits, since
            // CheckInputText reads this field.
            regex = new Regex("^[\\w_]{2,16}$");

            if (regex.IsMatch(nickname))
                inputField.text = nickname;
            else
                inputField.text = "";

            CheckInputText();
        }

        public void Hide()
        {
            // The callback is dropped here, so after reopening only a newly assigned handler runs.
            onOkButtonClicked = null;
            gameObject.SetActive(false);
        }


        void CheckInputText()
        {
            if (regex.IsMatch(inputField.text))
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


        void inputField_OnValueChanged(string value)
        {
            CheckInputText();
        }

        void okButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click");
            onOkButtonClicked?.Invoke();
        }
    }
}
