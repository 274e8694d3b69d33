/*
 * Converts network response objects into the game's model types, with one extension method per
 * response type and array helpers that loop over the single-item converters. Type lists become
 * dictionaries keyed by response id. Owned items (chests, drafts, ships) are built by first
 * creating an entry for every known type and then applying the player's response rows, so the type
 * dictionaries must be converted first. Date strings are parsed and made UTC, and reward items
 * pass through ToReceivedItem, which picks the skin model by runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanvedex
{
	public static class DataExtensions
	{
		#region chests
		/// <summary>
		/// Keys each chest type by its response id. Dictionary.Add throws ArgumentException if two
		/// rows share an id.
		/// </summary>
		public static Dictionary<int, ChestType> ToChestTypes(this Lanvedex.Network.Response.ChestType[] values)
		{
			var chestTypes = new Dictionary<int, ChestType>();
			for(int i = 0; i < values.Length; i++)
			{
				chestTypes.Add(values[i].id, values[i].ToChestType());
			}
			return chestTypes;
		}

		public static ChestType ToChestType(this Lanvedex.Network.Response.ChestType value)
		{
			return new ChestType(value.id);
		}

		/// <summary>
		/// Builds a chest for every type in chestTypes with count 0, so types the player does not
		/// own still appear, then applies each response row's count to its type. A row whose
		/// type_id is missing from chestTypes makes the indexer throw KeyNotFoundException, and two
		/// rows for one type both call ChangeCount on the same chest.
		/// </summary>
		public static Dictionary<int, Chest> CreateChests(this Lanvedex.Network.Response.Chest[] responseChests, Dictionary<int, ChestType> chestTypes)
		{
			var chests = new Dictionary<int, Chest>(chestTypes.Count);
			foreach(var chesType in chestTypes)
			{
				chests.Add(chesType.Key, new Chest(chesType.Value, 0));
			}
			for(int i = 0; i < responseChests.Length; i++)
			{
				chests[responseChests[i].type_id].ChangeCount(responseChests[i].count);
			}			
			return chests;
		}

		/// <summary>
		/// DateTime.Parse reads the string with the current culture. A value without an offset gets
		/// kind Unspecified, which ToUniversalTime treats as local time, while a value with an
		/// offset ends up converted from that offset.
		/// </summary>
		public static FreeChestInfo ToFreeChestInfo(this Lanvedex.Network.Response.UserFreeChestInfoData value)
		{
			return new FreeChestInfo(DateTime.Parse(value.available_time).ToUniversalTime(), value.received_item.ToReceivedItem());
		}
		#endregion

		#region daily_quests
		public static Dictionary<int, DailyQuest> ToDailyQuests(this Lanvedex.Network.Response.DailyQuest[] values)
		{
			var dailyQuests = new Dictionary<int, DailyQuest>();
			for(int i = 0; i < values.Length; i++)
			{
				dailyQuests.Add(values[i].id, values[i].ToDailyQuest());
			}
			return dailyQuests;
		}

		/// <summary>
		/// An enum cast accepts any int, so an unknown type number passes through as an unnamed
		/// value. The reward goes through ToReceivedItem, so a skin reward keeps its skin data.
		/// </summary>
		public static DailyQuest ToDailyQuest(this Lanvedex.Network.Response.DailyQuest value)
		{
			return new DailyQuest(value.id, (E_DailyQuestType)value.type, value.group_id, value.task_value, value.current_value, value.received_item.ToReceivedItem());
		}
		#endregion

		#region received_items
		/// <summary>
		/// Keeps the input order and length, converting each element through ToReceivedItem.
		/// </summary>
		public static ReceivedItem[] ToReceivedItems(this Lanvedex.Network.Response.ReceivedItem[] values)
		{
			var items = new ReceivedItem[values.Length];
			for(int i = 0; i < values.Length; i++)
			{
				items[i] = values[i].ToReceivedItem();
			}
			return items;
		}

		/// <summary>
		/// Dispatches on the runtime type of the response: a skin response becomes a
		/// SkinReceivedItem, and anything else becomes a plain ReceivedItem built from type,
		/// type_id and count. A null value fails the type check and then throws
		/// NullReferenceException when its fields are read.
		/// </summary>
		public static ReceivedItem ToReceivedItem(this Lanvedex.Network.Response.ReceivedItem value)
		{
			if(value is Network.Response.SkinReceivedItem)
			{
				return (value as Network.Response.SkinReceivedItem).ToSkinReceivedItem();
			}
			return new ReceivedItem((E_ReceivedItemType)value.type, value.type_id, value.count);
		}

		/// <summary>
		/// Keeps only property slots above zero, in first, second, third order. For example, first
		/// 2, second 0, third 5 gives a two-element array of 2 and 5 cast to E_SkinPropertyType,
		/// and all zeros gives an empty array. The constructor takes type_id before id.
		/// </summary>
		public static SkinReceivedItem ToSkinReceivedItem(this Lanvedex.Network.Response.SkinReceivedItem value)
		{
			var properyTypes = new List<E_SkinPropertyType>();
			if(value.first_property > 0)
			{
				properyTypes.Add((E_SkinPropertyType)value.first_property);
			}
			if(value.second_property > 0)
			{
				properyTypes.Add((E_SkinPropertyType)value.second_property);
			}
			if(value.third_property > 0)
			{
				properyTypes.Add((E_SkinPropertyType)value.third_property);
			}            
			return new SkinReceivedItem(value.type_id, value.id, properyTypes.ToArray());
		}

		/// <summary>
		/// Turns a received skin into an owned Skin with the same Id and property types, and the
		/// caller supplies the matching SkinType.
		/// </summary>
		public static Skin ToSkin(this SkinReceivedItem value, SkinType skinType)
		{
			return new Skin(value.Id, skinType, value.PropertyTypes);
		}
		#endregion

		#region drafts
		public static Dictionary<int, DraftType> ToDraftTypes(this Lanvedex.Network.Response.DraftType[] values)
		{
			var draftTypes = new Dictionary<int, DraftType>();
			for(int i = 0; i < values.Length; i++)
			{
				draftTypes.Add(values[i].id, values[i].ToDraftType());
			}
			return draftTypes;
		}

		public static DraftType ToDraftType(this Lanvedex.Network.Response.DraftType value)
		{
			return new DraftType(value.id, value.price_buy_gold, value.price_sell_gold);
		}

		/// <summary>
		/// Uses the same two-pass build as CreateChests: one draft per known type at count 0, then
		/// counts from the response rows. Entries are keyed by kv.Value.Id, not kv.Key, so response
		/// rows are looked up by type_id against those Id values.
		/// </summary>
		public static Dictionary<int, Draft> ToDrafts(this Lanvedex.Network.Response.Draft[] values, Dictionary<int, DraftType> draftTypes)
		{
			var drafts = new Dictionary<int, Draft>(draftTypes.Count);
			foreach(var kv in draftTypes)
			{
				drafts.Add(kv.Value.Id, new Draft(kv.Value, 0));
			}
			// A row whose type_id matches no draft key throws KeyNotFoundException.
			for(int i = 0; i < values.Length; i++)
			{
				drafts[values[i].type_id].ChangeCount(values[i].count);
			}			
			return drafts;
		}
		#endregion

		#region game_events
		/// <summary>
		/// Start and end strings are parsed and converted to UTC the same way as in
		/// ToFreeChestInfo.
		/// </summary>
		public static GameEvent ToGameEvent(this Lanvedex.Network.Response.GameEvent value)
		{
			return new GameEvent(value.id, (E_GameEventType)value.type, value.points, DateTime.Parse(value.date_start).ToUniversalTime(), DateTime.Parse(value.date_end).ToUniversalTime());
		}

		/// <summary>
		/// bot_info is converted at once, so a null bot_info throws NullReferenceException inside
		/// ToBotInfo.
		/// </summary>
		public static GameEventItem ToGameEventItem(this Lanvedex.Network.Response.GameEventItem value)
		{
			return new GameEventItem(value.id, value.game_event_id, value.reward_points, value.difficulty, value.price_continue_gold, value.bot_info.ToBotInfo());
		}

		public static BotInfo ToBotInfo(this Lanvedex.Network.Response.BotInfo value)
		{
			return new BotInfo(value.ship_type_id, value.skin_type_id, value.ship_level, value.attack_min, value.attack_max, value.defense_min, value.defense_max, value.buff_chance);
		}

		public static GameEventReward[] ToGameEventRewards(this Lanvedex.Network.Response.GameEventReward[] values)
		{
			var rewards = new GameEventReward[values.Length];
			for(int i = 0; i < values.Length; i++)
			{
				rewards[i] = values[i].ToGameEventReward();
			}
			return rewards;
		}

		/// <summary>
		/// The response carries two item fields. When received_item's type equals the Skin enum
		/// value, skin_received_item is used instead, and either one then goes through
		/// ToReceivedItem's runtime-type dispatch. received_item must be non-null in both cases,
		/// because its type is read first.
		/// </summary>
		public static GameEventReward ToGameEventReward(this Lanvedex.Network.Response.GameEventReward value)
		{
			ReceivedItem item = null;

			if(value.received_item.type != (int)E_ReceivedItemType.Skin)
			{
				item = value.received_item.ToReceivedItem();
			} else
			{
				item = value.skin_received_item.ToReceivedItem();
			}

			return new GameEventReward(value.id, value.game_event_id, value.need_points, item);
		}

		/// <summary>
		/// Capacity is preset to the array length, and duplicate ids throw as in the other keyed
		/// conversions.
		/// </summary>
		public static Dictionary<int, GameEventRewardInfo> ToGameEventRewardInfos(this Lanvedex.Network.Response.GameEventRewardInfo[] values)
		{
			var rewards = new Dictionary<int, GameEventRewardInfo>(values.Length);
			for(int i = 0; i < values.Length; i++)
			{
				rewards.Add(values[i].id, values[i].ToGameEventRewardInfo());
			}
			return rewards;
		}

		public static GameEventRewardInfo ToGameEventRewardInfo(this Lanvedex.Network.Response.GameEventRewardInfo value)
		{
			return new GameEventRewardInfo(value.id, value.need_points, value.received_item.ToReceivedItem());
		}
		#endregion

		#region gifts
		public static Gift[] ToGifts(this Lanvedex.Network.Response.Gift[] values)
		{
			var gifts = new Gift[values.Length];
			for(int i = 0; i < values.Length; i++)
			{
				gifts[i] = values[i].ToGift();
			}
			return gifts;
		}

		/// <summary>
		/// from_type is cast to E_GiftFromType, and the items from GetAllReceivedItems are
		/// converted in order.
		/// </summary>
		public static Gift ToGift(this Lanvedex.Network.Response.Gift value)
		{
			return new Gift((E_GiftFromType)value.from_type, value.GetAllReceivedItems().ToReceivedItems());
		}

		/// <summary>
		/// Builds the opponent's profile from the match response. user_season and ship must be
		/// non-null, because their members are read directly.
		/// </summary>
		public static PlayerInfo ToPlayerInfo(this Network.Response.MatchOpponent value)
		{
			return new PlayerInfo(
				value.nickname, 
				value.is_legend_achievement,
				value.user_season.ToRank(),
				value.ship.type_id, 
			    value.ship.level, 
			    value.ship.type_skin_id);
		}

		public static PlayerRoundResult ToPlayerRoundResult(this Network.Response.MatchUserResult value)
		{
			return new PlayerRoundResult(
				(E_PlayerStatus)value.status,
				value.attack,
				value.defense,
				value.dodge_attack,
				value.buff_heart,
				value.buff_octopus,
				value.buff_parrot,
				value.hp,
				value.hp_left,
				value.hp_add);
		}

		/// <summary>
		/// Converts both sides of a round with the same per-player method and casts match_status.
		/// Match.SetMatchRoundResult later copies these values onto the match.
		/// </summary>
		public static MatchRoundResult ToMatchRoundResult(this Network.Response.MatchRoundResult value)
		{
			return new MatchRoundResult(
				value.user.ToPlayerRoundResult(),
				value.opponent.ToPlayerRoundResult(),
				(E_MatchStatus)value.match_status,
				value.reward_silver);
		}
		#endregion

		#region products
		public static Dictionary<int, Product> ToProducts(this Lanvedex.Network.Response.Product[] values)
		{
			var products = new Dictionary<int, Product>();
			for(int i = 0; i < values.Length; i++)
			{
				products.Add(values[i].id, values[i].ToProduct());
			}
			return products;
		}

		/// <summary>
		/// Keeps both store product ids and casts currency to E_CurrencyType. The reward list keeps
		/// its order through ToReceivedItems.
		/// </summary>
		public static Product ToProduct(this Lanvedex.Network.Response.Product value)
		{
			return new Product(value.id, 
			                   value.app_store_product_id,
			                   value.google_play_product_id,
			                   value.price,
			                   (E_CurrencyType)value.currency,
			                   value.discount,
			                   value.is_consumable, 
			                   value.current_amount,
			                   value.max_amount,
			                   value.group_id,
			                   value.sort,
			                   value.received_items.ToReceivedItems());
		}

		/// <summary>
		/// Maps a currency to the received-item kind for the same resource.
		/// </summary>
		public static E_ReceivedItemType ToReceivedItemType(this E_CurrencyType value)
		{
			switch(value)
			{
				case E_CurrencyType.Silver:
					return E_ReceivedItemType.Silver;
				case E_CurrencyType.Gold:
					return E_ReceivedItemType.Gold;
				// Any other currency, including unnamed enum values, logs a Unity warning and
				// falls back to Silver instead of throwing.
				default:
					UnityEngine.Debug.LogWarning("ToReceivedItemType value out of range");
					return E_ReceivedItemType.Silver;
			}
		}
		#endregion

		#region season
		/// <summary>
		/// The rank comes from the nested user_season, and the end date is parsed and converted to
		/// UTC.
		/// </summary>
		public static Season ToSeason(this Lanvedex.Network.Response.Season value)
		{
			return new Season(value.id, value.user_season.ToRank(), DateTime.Parse(value.date_end).ToUniversalTime());
		}

		public static SeasonReward ToSeasonReward(this Lanvedex.Network.Response.SeasonRewardData value)
		{
			return new SeasonReward(
				value.season.ToSeason(),
				value.GetAllReceivedItems().ToReceivedItems());
		}
		#endregion

		#region user_season
		public static Rank ToRank(this Lanvedex.Network.Response.UserSeason value)
		{
			return new Rank(value.is_legend, value.rang, value.place);
		}
		#endregion

		#region settings_info
		/// <summary>
		/// A null or empty date_api_enable becomes DateTime.MinValue instead of being parsed. The
		/// two friend gifts are built directly from type, type_id and count rather than through
		/// ToReceivedItem, so they never become SkinReceivedItem.
		/// </summary>
		public static SettingsInfo ToSettingsInfo(this Lanvedex.Network.Response.SettingsInfoData value)
		{
			return new SettingsInfo(
				value.app_android_version,
				value.bundle_version,
		        value.system_message,
		        value.match_enabled,
		        value.api_enabled,
		        string.IsNullOrEmpty(value.date_api_enable) ? DateTime.MinValue : DateTime.Parse(value.date_api_enable).ToUniversalTime(),
		        value.gift_is_enhanced,
				new ReceivedItem((E_ReceivedItemType)value.gift_invite_friend.type, value.gift_invite_friend.type_id, value.gift_invite_friend.count),
				new ReceivedItem((E_ReceivedItemType)value.gift_invited_friend.type, value.gift_invited_friend.type_id, value.gift_invited_friend.count)
			);
		}
		#endregion

		#region ship_types
		/// <summary>
		/// Keys ship types by response id; duplicate ids throw on Add.
		/// </summary>
		public static Dictionary<int, ShipType> ToShipTypes(this Lanvedex.Network.Response.ShipType[] values)
		{
			var shipTypes = new Dictionary<int, ShipType>();
			for(int i = 0; i < values.Length; i++)
			{
				shipTypes.Add(values[i].id, values[i].ToShipType());
			}
			return shipTypes;
		}

		public static ShipType ToShipType(this Lanvedex.Network.Response.ShipType value)
		{
			return new ShipType(value.id, value.stars, value.hp, value.draft_type_id, value.attack, value.defense, value.dodge, value.def_type_skin_id, value.price_create_gold, value.price_create_wood, value.price_create_cotton, value.price_create_iron, value.price_create_draft);
		}
		#endregion

		#region skin_types
		public static Dictionary<int, SkinType> ToSkinTypes(this Lanvedex.Network.Response.SkinType[] values)
		{
			var skinTypes = new Dictionary<int, SkinType>();
			for(int i = 0; i < values.Length; i++)
			{
				skinTypes.Add(values[i].id, values[i].ToSkinType());
			}
			return skinTypes;
		}

		public static SkinType ToSkinType(this Lanvedex.Network.Response.SkinType value)
		{
			return new SkinType(value.id, (E_SkinRarity)value.rarity, value.group_id, value.type_ship_id, value.price_sell_gold);
		}
		#endregion

		#region ships
		public static ShipInfo ToShipInfo(this Lanvedex.Network.Response.Ship value)
		{
			return new ShipInfo(value.id, value.type_id, value.level, value.skin_id, value.type_skin_id);
		}

		/// <summary>
		/// Applies the same slot filtering as ToSkinReceivedItem: only values above zero are kept,
		/// in first, second, third order.
		/// </summary>
		public static Skin ToSkin(this Lanvedex.Network.Response.Skin value, SkinType skinType)
		{
			var properyTypes = new List<E_SkinPropertyType>();
			if(value.first_property > 0)
			{
				properyTypes.Add((E_SkinPropertyType)value.first_property);
			}
			if(value.second_property > 0)
			{
				properyTypes.Add((E_SkinPropertyType)value.second_property);
			}
			if(value.third_property > 0)
			{
				properyTypes.Add((E_SkinPropertyType)value.third_property);
			}            
			return new Skin(value.id, skinType, properyTypes.ToArray());
		}

		/// <summary>
		/// Returns one Ship for every known ship type, owned or not. For each type it adds the
		/// response skins whose type_id belongs to that ship type's skin types, then applies the
		/// first response ship with the same type_id as the ship's info and current skin. Skins
		/// whose type_id is not a skin type of any ship type are dropped. The work grows with ship
		/// types times skins plus ship types times skin types.
		/// </summary>
		public static Dictionary<int, Ship> CreateShips(this Lanvedex.Network.Response.Ship[] responseShips, Network.Response.Skin[] responseSkins, Dictionary<int, ShipType> shipTypes, Dictionary<int, SkinType> skinTypes)
		{
			var ships = new Dictionary<int, Ship>(shipTypes.Count);
			foreach(var shipType in shipTypes)
			{
				var ship = new Ship(shipType.Value);
				// Filtering per ship type means a skin is only matched against that ship's own
				// skin types.
				Dictionary<int, SkinType> shipSkinTypes = GetSkinTypesByShipTypeId(skinTypes, shipType.Value.Id);
				foreach(var responseSkin in responseSkins)
				{
					if(shipSkinTypes.ContainsKey(responseSkin.type_id))
					{
						ship.AddSkin(responseSkin.ToSkin(shipSkinTypes[responseSkin.type_id]));
					}
				}
				foreach(Network.Response.Ship responseShip in responseShips)
				{
					if(shipType.Value.Id == responseShip.type_id)
					{
						ship.SetShipInfo(responseShip.ToShipInfo());
						ship.SetCurrSkin(responseShip.skin_id);
						// Stops at the first match, so later responses with the same type_id are
						// ignored. A type with no response ship keeps the state the Ship
						// constructor gave it.
						break;
					}
				}
				ships.Add(shipType.Value.Id, ship);
			}
			return ships;
		}

		/// <summary>
		/// Scans all skin types and copies those whose ShipTypeId equals shipTypeId, keeping their
		/// original keys. An unmatched id gives an empty dictionary.
		/// </summary>
		public static Dictionary<int, SkinType> GetSkinTypesByShipTypeId(Dictionary<int, SkinType> skinTypes, int shipTypeId)
		{
			var resultSkinTypes = new Dictionary<int, SkinType>();
			foreach(var kv in skinTypes)
			{
				if(kv.Value.ShipTypeId == shipTypeId)
				{
					resultSkinTypes.Add(kv.Key, kv.Value);
				}
			}
			return resultSkinTypes;
		}
		#endregion

		#region user_info
		/// <summary>
		/// social_type is cast to E_SocialType, and tutorial_settings must be non-null because
		/// ToTutorialSettings reads its fields.
		/// </summary>
		public static UserInfo ToUserInfo(this Lanvedex.Network.Response.UserInfo value)
		{
			return new UserInfo(
				value.id, 
				value.nickname, 
				value.alias, 
				value.email, 
				value.is_cheat,
				value.is_legend_achievement,
				value.tutorial_settings.ToTutorialSettings(),
			    value.social_user_id,
			    (E_SocialType)value.social_type);
		}
		#endregion

		#region user_tutorial_settings
		/// <summary>
		/// Converts from the response to the model. The overload below goes the other way, so a
		/// round trip keeps the same main status and three flags.
		/// </summary>
		public static TutorialSettings ToTutorialSettings(this Lanvedex.Network.Response.TutorialSettings value)
		{
			return new TutorialSettings(
				(E_TutorialStatus)value.main_status,
				value.is_end_help_newbie,
			    value.is_upgade_ship,
			    value.is_chest_with_skin);
		}

		/// <summary>
		/// Builds a response-shaped object from the model, casting MainStatus back to its int
		/// value.
		/// </summary>
		public static Lanvedex.Network.Response.TutorialSettings ToTutorialSettings(this TutorialSettings value)
		{
			return new Network.Response.TutorialSettings()
			{
				main_status = (int)value.MainStatus,
				is_end_help_newbie = value.IsEndHelpNewbie,
				is_upgade_ship = value.IsUpgadeShip,
				is_chest_with_skin = value.IsChestWithSkin
			};
		}
		#endregion

		#region social_friend
		/// <summary>
		/// Keeps the input order and length, converting each friend in turn.
		/// </summary>
		public static SocialFriend[] ToSocialFriends(this Lanvedex.Network.Response.SocialFriend[] values)
		{
			var friends = new SocialFriend[values.Length];
			for(int i = 0; i < values.Length; i++)
			{
				friends[i] = values[i].ToSocialFriend();
			}
			return friends;
		}

		public static SocialFriend ToSocialFriend(this Lanvedex.Network.Response.SocialFriend value)
		{
			return new SocialFriend(value.social_user_id, value.name, value.avatar_url);
		}
		#endregion

		#region user_resources
		public static UserResources ToUserResources(this Lanvedex.Network.Response.UserResources value)
		{
			return new UserResources(
				value.silver,
				value.gold,
				value.wood,
				value.iron,
				value.cotton,
				value.boost_catch,
				value.boost_clean,
				value.boost_shuffle,				
				value.boost_hint);
		}
		#endregion
	}
}
