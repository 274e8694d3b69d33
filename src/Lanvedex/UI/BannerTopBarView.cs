using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
    /// <summary>
    /// Баннер текущего игрового события на верхней панели.
    /// </summary>
    public class BannerTopBarView : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Button button;
        [SerializeField]
        private Image image;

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

        public void Show()
        {
            gameObject.SetActive(true);

            if (DataManager.Instance.GameEvent != null)
            {
                image.sprite = GameEventResources.GetBannerTopBarSprite(DataManager.Instance.GameEvent.Id);
            }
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
