using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
    /// <summary>
    /// Страница меню. MenuController переключает страницы: Show → AfterShow ... BeforeHide → Hide.
    /// Страница лежит в сцене выключенной; Init вызывается один раз, при первом Show.
    /// </summary>
    public abstract class Page : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Button backButton;

        #endregion

        #region Fields

        public Action onBackButtonClicked;

        private bool isInited;

        #endregion

        #region Properties

        public virtual bool IsShowTopBar
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsShowBannerTopBar
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region MonoBehaviour Methods

        protected virtual void Start()
        {
            // Если кнопки Back нет, то назад только по Escape
            backButton?.onClick.AddListener(backButton_OnClick);
        }

        #endregion

        #region Methods

        public virtual void Init()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);

            if (!isInited)
            {
                isInited = true;
                Init();
            }
        }

        public virtual void AfterShow()
        {
        }

        public virtual void BeforeHide()
        {
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Back()
        {
            onBackButtonClicked?.Invoke();
        }

        #endregion

        #region Events Methods

        private void backButton_OnClick()
        {
            AudioManager.Instance.PlaySound("Sounds/Click2");
            Back();
        }

        #endregion
    }
}
