/*
 * A tab button that also shows an icon and a count label, and the Count setter rewrites the label
 * on every assignment. Callers must use the two-argument Init, because the one-argument override
 * only logs a warning and skips base initialisation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Menu.DraftsTrade
{
    public class DraftTabButton : UI.TabButton
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text countText;

        private int count = 0;


        public int Count 
        { 
            get { return count; } 
            set 
            { 
                count = value;
                countText.text = count.ToString();
            }
        }


        public override void Init(int key)
        {
            Debug.LogWarning("Use another Init");
        }
        public void Init(int key, Sprite sprite)
        {
            base.Init(key);
            iconImage.sprite = sprite;
        }
    }
}
