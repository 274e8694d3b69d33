/*
 * Shows a ship name over a background whose sprite is the active or normal title sprite, chosen by
 * the flag passed to SetText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
	public class ShipNameView : MonoBehaviour
	{
		[SerializeField]
		Text nameText;
		[SerializeField]
		Image bgImage;

		[Space]
		[SerializeField]
		Sprite normalTitleSprite;
		[SerializeField]
		Sprite activeTitleSprite;

		public void SetText(string name, bool isActive)
		{
			bgImage.sprite = isActive ? activeTitleSprite : normalTitleSprite;
			nameText.text = name;
		}
	}
}
