/*
 * Compact view for a draft reward, showing its icon and name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.OpenChest
{
    public class DraftSmallReceivedItemView : BaseSmallReceivedItemView
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text nameText;

        public override void Init(ReceivedItem receivedItem)
        {
            base.Init(receivedItem);

            // Here TypeId is a key into DataManager.Drafts, and the draft's own TypeId selects the
            // sprite and name, unlike the large draft view, which uses TypeId directly.
            var draft = Singleton<DataManager>.Instance.Drafts[receivedItem.TypeId];
            iconImage.sprite = DraftTypeResources.GetSprite(draft.TypeId);
            iconImage.SetNativeSize();
            nameText.text = DraftTypeResources.GetName(draft.TypeId);
        }
    }
}
