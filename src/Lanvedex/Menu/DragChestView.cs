using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu
{
    /// <summary>
    /// Сундук, который тянут пальцем в галерее сундуков; GallaryChestsPage двигает его за указателем.
    /// </summary>
    public class DragChestView : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Image image;

        #endregion

        #region Properties

        public bool IsActive
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public Vector2 AnchoredPosition
        {
            get
            {
                return ((RectTransform)transform).anchoredPosition;
            }
        }

        #endregion

        #region Methods

        public void Show(Sprite sprite)
        {
            image.sprite = sprite;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
