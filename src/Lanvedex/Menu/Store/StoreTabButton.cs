/*
 * Store tab whose checked state toggles its check mark and moves its background between two local
 * positions. Init passes the key to TabButton and sets the icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;

using Lanvedex.Network;
using Lanvedex.UI;

namespace Lanvedex.Menu.Store
{
    public class StoreTabButton : TabButton
    {
        [SerializeField]
        private RectTransform bgRT = default;

        [SerializeField]
        private Image iconImage = default;

        private Vector3 onPosition = Vector3.zero;
        /// <summary>
        /// An unchecked tab's background sits 72 units below a checked one's.
        /// </summary>
        private Vector3 offPosition = new Vector3(0f, -72f, 0f);

        public override bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Each set updates the visuals at once: setting true shows the check mark and
                // moves the background to the origin.
                isChecked = value;

                checkGO.SetActive(isChecked);
                bgRT.localPosition = isChecked ? onPosition : offPosition;
            }
        }

        public virtual void Init(int key, Sprite sprite)
        {
            base.Init(key);

            iconImage.sprite = sprite;
        }
    }
}
