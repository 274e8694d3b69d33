/*
 * Describes a player shown in a match: nickname, legend achievement flag, rank, and ship with its
 * level and skin. All of these are set once by the constructor.
 */
using UnityEngine;

namespace Lanvedex
{
	public class PlayerInfo
	{
		/// <summary>
		/// These fields are static and writable, so both colors are shared by every instance and a
		/// change anywhere affects all readers; nothing in this class reads them.
		/// </summary>
		public static Color nicknameNormalColor = Color.white; 
		public static Color nicknameLegendColor = new Color(0.9921f, 0.8577f, 0.447f, 1f);

		public string Nickname { get; private set; }
		public bool IsLegendAchievement { get; private set; }
		public Rank Rank { get; private set; }
		public int ShipTypeId { get; private set; }
		public int ShipLevel { get; private set; }
		public int SkinTypeId { get; private set; }

		public PlayerInfo(string nickname, bool isLegendAchievement, Rank rank, int shipTypeId, int shipLevel, int skinTypeId)
		{
			Nickname = nickname;
			IsLegendAchievement = isLegendAchievement;
			Rank = rank;
			ShipTypeId = shipTypeId;
			ShipLevel = shipLevel;
			SkinTypeId = skinTypeId;
		}

		public override string ToString()
		{
			return string.Format("[PlayerInfo] Nickname:{0}, IsLegendAchievement:{1}, Rank:{2}, ShipTypeId:{3}, ShipLevel:{4}, SkinTypeId:{5}", Nickname, IsLegendAchievement, Rank, ShipTypeId, ShipLevel, SkinTypeId);
		}
	}
}
