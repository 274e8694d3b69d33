/*
 * Describes a free chest's unlock time and contents, checked against TimeManager's network time.
 */
using System;

namespace Lanvedex
{
	public class FreeChestInfo
	{
		public DateTime AvailableTime { get; private set; }
		public ReceivedItem ReceivedItem { get; private set; }
		/// <summary>
		/// Negative after unlock: for 12:00, at 11:30 it gives 30 minutes and at 12:10 minus 10
		/// minutes.
		/// </summary>
		public TimeSpan LeftTime { 
			get {
				return AvailableTime.Subtract(TimeManager.Instance.NetworkDateTime);
			}
		}

		public FreeChestInfo(DateTime availableTime, ReceivedItem receivedItem)
		{
			AvailableTime = availableTime;
			ReceivedItem = receivedItem;
		}

		/// <summary>
		/// Strict comparison, so it returns false at the exact unlock moment.
		/// </summary>
		public bool ChackAvailable()
		{
			return TimeManager.Instance.NetworkDateTime > AvailableTime;
		}

		public override string ToString ()
		{
			return string.Format("[FreeChestInfo] AvailableTime: {0}, ReceivedItem: {1}", AvailableTime, ReceivedItem);
		}
	}
}
