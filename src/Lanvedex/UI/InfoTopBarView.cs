using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
    /// <summary>
    /// Кнопка "Инфо" на верхней панели (когда нет игрового события).
    /// </summary>
    public class InfoTopBarView : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Button button;

        #endregion

        #region Fields

        public Action onClicked;

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            button.onClick.AddListener(button_OnClick);
        }

        #endregion

        #region Methods

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion

        #region Events Methods

        private void button_OnClick()
        {
            onClicked?.Invoke();
        }

        #endregion
    }
}
