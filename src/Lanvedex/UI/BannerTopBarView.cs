using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
    /// <summary>
    /// Баннер текущего игрового события на верхней панели.
    /// </summary>
    public class BannerTopBarView : InfoTopBarView
    {
        #region Inspector Fields

        [SerializeField]
        private Image image;

        #endregion

        #region Methods

        public override void Show()
        {
            base.Show();

            if (DataManager.Instance.GameEvent != null)
            {
                image.sprite = GameEventResources.GetBannerTopBarSprite(DataManager.Instance.GameEvent.Id);
            }
        }

        #endregion
    }
}
