/*
 * Describes a gift by its source type and the items it holds.
 */
namespace Lanvedex
{
	public class Gift
	{
		public E_GiftFromType FromType { get; private set; }
		public ReceivedItem[] RecievedItems { get; private set; }

		public Gift(E_GiftFromType fromType, ReceivedItem[] recievedItems)
		{
			FromType = fromType;
			RecievedItems = recievedItems;
		}

		/// <summary>
		/// Joins each item's text with a bar; an empty array yields an empty list, while a null
		/// array or element would throw.
		/// </summary>
		public override string ToString()
		{
			var recievedItemsArray = new string[RecievedItems.Length];
			for(int i = 0; i < RecievedItems.Length; i++)
			{
				recievedItemsArray[i] = RecievedItems[i].ToString();
			}
			return string.Format("[Gift] FromType: {0}, RecievedItems: {1}", FromType, string.Join("|", recievedItemsArray));
		}
	}
}
