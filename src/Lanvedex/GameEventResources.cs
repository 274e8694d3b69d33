/*
 * Looks up the art and text of a game event by its id. Sprites come from an asset bundle named
 * after the event, and names and descriptions come from Localization keys built from the id.
 */
using UnityEngine;
using Lanvedex;

namespace Lanvedex
{
	public static class GameEventResources
	{
		/// <summary>
		/// Prefix joined with the event id, so event 7 reads from bundle game_events/game_event_7.
		/// </summary>
		private const string BUNDLE_NAME = "game_events/game_event_";

		#region Sprite
		public static Sprite GetBannerSprite(int gameEventId)
		{
			return BundleManager.Instance.GetAsset<Sprite>(BUNDLE_NAME + gameEventId, "Banner");
		}

		public static Sprite GetBannerTopBarSprite(int gameEventId)
		{
			return BundleManager.Instance.GetAsset<Sprite>(BUNDLE_NAME + gameEventId, "BannerTopBar");
		}

		public static Sprite GetBannerComboSprite(int gameEventId)
		{
			return BundleManager.Instance.GetAsset<Sprite>(BUNDLE_NAME + gameEventId, "BannerCombo");
		}

		public static Sprite GetSearchOpponentBgSprite(int gameEventId)
		{
			return BundleManager.Instance.GetAsset<Sprite>(BUNDLE_NAME + gameEventId, "SearchOpponentBg");
		}

		public static Sprite GetSearchOpponentTitleSprite(int gameEventId)
		{
			return BundleManager.Instance.GetAsset<Sprite>(BUNDLE_NAME + gameEventId, "SearchOpponentTitle");
		}

		/// <summary>
		/// The asset name ends in the reward id, for example Reward_3 in the event's bundle.
		/// </summary>
		public static Sprite GetRewardSprite(int gameEventId, int rewardId)
		{
			return BundleManager.Instance.GetAsset<Sprite>(BUNDLE_NAME + gameEventId, "Reward_" + rewardId);
		}
		#endregion

		#region Name and description
		public static string GetName(int gameEventId)
		{
			return Localization.Instance.Get("game_event_name_" + gameEventId);
		}

		public static string GetDescription(int gameEventId)
		{
			return Localization.Instance.Get("game_event_desc_" + gameEventId);
		}

		public static string GetNickname(int gameEventId)
		{
			return Localization.Instance.Get("game_event_nickname_" + gameEventId);
		}

		/// <summary>
		/// Looks up a separate key and passes the event's plain nickname and the difficulty as
		/// extra arguments to Localization.
		/// </summary>
		public static string GetNickname(int gameEventId, int difficulty)
		{
			return Localization.Instance.Get("game_event_nickname_with_difficulty", GetNickname(gameEventId), difficulty);
		}

		/// <summary>
		/// The key puts the event id before the reward id, for example game_event_7_reward_3.
		/// </summary>
		public static string GetRewardName(int gameEventId, int rewardId)
		{
			return Localization.Instance.Get("game_event_" + gameEventId+ "_reward_" + rewardId);
		}
		#endregion
	}
}
