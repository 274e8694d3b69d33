/*
 * Describes a timed game event with its type, points and date range, and tells whether it has
 * ended by TimeManager's network time.
 */
using System;

namespace Lanvedex
{
	public class GameEvent
	{
		public int Id { get; private set; }
		public E_GameEventType Type { get; private set; }
		public int Points { get; private set; }
		public DateTime StartDate { get; private set; }
		public DateTime EndDate { get; private set; }

		public GameEvent(int id, E_GameEventType type, int points, DateTime startDate, DateTime endDate)
		{
			Id = id;
			Type = type;
			Points = points;
			StartDate = startDate;
			EndDate = endDate;
		}

		/// <summary>
		/// Checks EndDate only, and strictly, so EndDate itself still counts as running; StartDate
		/// is ignored.
		/// </summary>
		public bool CheckEnded()
		{
			return TimeManager.Instance.NetworkDateTime > EndDate;
		}

		public override string ToString()
		{
			return string.Format("[GameEvent] Id: {0}, Type: {1}, Points: {2}, StartDate: {3}, EndDate: {4}", Id, Type, Points, StartDate, EndDate);
		}
	}
}
