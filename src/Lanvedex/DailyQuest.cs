/*
 * Tracks one daily quest's progress toward TaskValue, with two flags that move in order:
 * AddCurrentValue sets NeedSync, Sync clears it and sets NeedShow, and Shown clears NeedShow.
 * IsComplete starts from the constructor's values, which are not clamped.
 */
using System;

namespace Lanvedex
{
	public class DailyQuest
	{
		public int Id { get; private set; }
		public E_DailyQuestType Type { get; private set; }
		public int Group { get; private set; }
		public int TaskValue { get; private set; }
		public int CurrentValue { get; private set; }
		public ReceivedItem ReceivedItem { get; private set; }

		public bool IsComplete { get; private set; }
		public bool NeedSync { get; private set; }
		public bool NeedShow { get; private set; }

		public DailyQuest(int id, E_DailyQuestType type, int group, int taskValue, int currentValue, ReceivedItem receivedItem)
		{
			Id = id;
			Type = type;
			Group = group;
			TaskValue = taskValue;
			CurrentValue = currentValue;
			ReceivedItem = receivedItem;
			IsComplete = currentValue >= taskValue;
			NeedSync = false;
			NeedShow = false;
		}

		/// <summary>
		/// Every call marks NeedSync, even with zero. Reaching the target clamps the value: with
		/// task 10 and current 8, adding 5 gives 10 and sets IsComplete.
		/// </summary>
		public void AddCurrentValue(int value)
		{
			CurrentValue += value;
			NeedSync = true;
			if(CurrentValue >= TaskValue)
			{
				CurrentValue = TaskValue;
				IsComplete = true;
			}
		}

		public void Sync()
		{
			NeedSync = false;
			NeedShow = true;
		}

		public void Shown()
		{
			NeedShow = false;
		}

		public override string ToString()
		{
			return string.Format("[DailyQuest] Id: {0}, Type: {1}, Group: {2}, TaskValue: {3}, CurrentValue: {4}, ReceivedItem: {5}, IsComplete: {6}, NeedSync: {7}", Id, Type, Group, TaskValue, CurrentValue, ReceivedItem, IsComplete, NeedSync);
		}
	}
}
