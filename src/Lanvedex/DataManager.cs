/*
 * Holds the client's in-memory game state: wallet resources, boosts, chests, drafts, ships and
 * skins, daily quests, game events, gifts, season, the current match, shop products and user
 * identity. Wallet and boost values change only through private setters that raise static events,
 * so listeners see every new total. Every reward and purchase path (chests, gifts, quests, event
 * rewards, season rewards, products) ends in ApplyReceidedItem, which sends each item to a
 * currency, boost, chest, draft or skin store by its type. The catalog dictionaries must be set
 * before any reward or purchase that indexes them. Bundle version, rate-app status, user key and
 * invite code live in preference storage, not in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
namespace Lanvedex
{
	public class DataManager : Singleton<DataManager>
	{
		#region Boost
		/// <summary>
		/// Raised with the boost type and its new total whenever a boost setter runs, including
		/// during SetUserResources and reward application.
		/// </summary>
		public static event Action<E_BoostType, int> onBoostChenged;

		/// <summary>
		/// Backing counts for the four boosts; they are written only through the properties below
		/// so every change raises onBoostChenged.
		/// </summary>
		private int catchBoost;
		private int cleanBoost;
		private int shuffleBoost;
		private int hintBoost;

		public int CatchBoost
		{
			get { return catchBoost; }
			private set
			{
				catchBoost = value;
				onBoostChenged?.Invoke(E_BoostType.Catch, catchBoost);
			}
		}
		public int CleanBoost
		{
			get { return cleanBoost; }
			private set
			{
				cleanBoost = value;
				onBoostChenged?.Invoke(E_BoostType.Clean, cleanBoost);
			}
		}
		public int ShuffleBoost
		{
			get { return shuffleBoost; }
			private set
			{
				shuffleBoost = value;
				onBoostChenged?.Invoke(E_BoostType.Shuffle, shuffleBoost);
			}
		}
		public int HintBoost
		{
			get { return hintBoost; }
			private set
			{
				hintBoost = value;
				onBoostChenged?.Invoke(E_BoostType.Hint, hintBoost);
			}
		}

		/// <summary>
		/// Unknown boost types log a warning and read as 0 instead of throwing.
		/// </summary>
		public int GetBoost(E_BoostType boostType)
		{
			switch (boostType)
			{
				case E_BoostType.Catch: return CatchBoost;
				case E_BoostType.Clean: return CleanBoost;
				case E_BoostType.Shuffle: return ShuffleBoost;
				case E_BoostType.Hint: return HintBoost;
				default:
					Debug.LogWarning("GetBoost value out of range");
					return 0;
			}
		}
		/// <summary>
		/// A boost is usable only while its count is positive; unknown types report false.
		/// </summary>
		public bool CanUseBoost(E_BoostType boostType)
		{
			switch (boostType)
			{
				case E_BoostType.Catch: return CatchBoost > 0;
				case E_BoostType.Clean: return CleanBoost > 0;
				case E_BoostType.Shuffle: return ShuffleBoost > 0;
				case E_BoostType.Hint: return HintBoost > 0;
				default:
					Debug.LogWarning("CanUseBoost value out of range");
					return false;
			}
		}
		/// <summary>
		/// Decrements by one unconditionally, so callers are expected to check CanUseBoost first;
		/// the property setter reports the new total.
		/// </summary>
		public void UseBoost(E_BoostType boostType)
		{
			switch (boostType)
			{
				case E_BoostType.Catch: CatchBoost--; break;
				case E_BoostType.Clean: CleanBoost--; break;
				case E_BoostType.Shuffle: ShuffleBoost--; break;
				case E_BoostType.Hint: HintBoost--; break;
				default:
					Debug.LogWarning("UseBoost value out of range");
					break;
			}
		}
		#endregion

		#region Chests
		public static event Action<FreeChestInfo> onFreeChestInfoChenged;
		public static event Action onFreeChestCollected;
		
		public Dictionary<int, ChestType> ChestTypes { get; private set; }
		public Dictionary<int, Chest> Chests { get; private set; }
		public FreeChestInfo FreeChestInfo { get; private set; }


		public void SetChestTypes(Dictionary<int, ChestType> values)
		{
			ChestTypes = values;
		}
		public void SetChests(Dictionary<int, Chest> values)
		{
			Chests = values;
		}
		public void SetFreeChestInfo(FreeChestInfo value)
		{
			FreeChestInfo = value;
			onFreeChestInfoChenged?.Invoke(FreeChestInfo);
		}
		/// <summary>
		/// Sums Count over every chest type, e.g. counts 2, 0 and 3 give 5; requires SetChests to
		/// have run.
		/// </summary>
		public int GetCountChests()
		{
			int count = 0;
			foreach (var chest in Chests)
			{
				count += chest.Value.Count;
			}
			return count;
		}
		/// <summary>
		/// The chest type id must be a key in Chests; its count drops by one before the
		/// server-supplied contents are applied.
		/// </summary>
		public void OpenChest(int chestTypeId, ReceivedItem[] receivedItems)
		{
			Chests[chestTypeId].ChangeCount(-1);
			ApplyReceivedItems(receivedItems);
		}
		/// <summary>
		/// Applies the single reward held in FreeChestInfo and then notifies; FreeChestInfo itself
		/// is left in place.
		/// </summary>
		public void CollectFreeChest()
		{
			ApplyReceidedItem(FreeChestInfo.ReceivedItem);
			onFreeChestCollected?.Invoke();
		}
		#endregion

		#region DailyQuests
		/// <summary>
		/// Starts as an empty dictionary, unlike the other collections here, which stay null until
		/// their setter runs.
		/// </summary>
		public Dictionary<int, DailyQuest> DailyQuests { get; private set; } = new Dictionary<int, DailyQuest>();
		public DailyQuest[] DailyQuestRewards { get; private set; }
		public bool ChangeAvailableDailyQuest { get; private set; }
		public DateTime DailyQuestEndDate { get; private set; }

		/// <summary>
		/// The end date is midnight at the start of the next day by network time, e.g. a network
		/// time of 14:30 gives the following 00:00.
		/// </summary>
		public void SetDailyQuests(Dictionary<int, DailyQuest> dailyQuests, bool changeAvailable)
		{
			DailyQuests = dailyQuests;
			ChangeAvailableDailyQuest = changeAvailable;
			DailyQuestEndDate = SingletonMonoBehaviour<TimeManager>.Instance.NetworkDateTime.Date.AddDays(1);
		}
		/// <summary>
		/// Uses up the single allowed change; the old key is removed and the new quest is stored
		/// under its own Id, and Add throws if that Id is already present.
		/// </summary>
		public void ChangeDailyQuest(int oldKey, DailyQuest newDailyQuest)
		{
			ChangeAvailableDailyQuest = false;
			DailyQuests.Remove(oldKey);
			DailyQuests.Add(newDailyQuest.Id, newDailyQuest);
		}
		public void SetDailyQuestRewards(DailyQuest[] dailyQuests)
		{
			DailyQuestRewards = dailyQuests;
		}
		/// <summary>
		/// Each reward is applied and the array is then cleared, so the same rewards cannot be
		/// granted a second time.
		/// </summary>
		public void CollectDailyQuestRewards()
		{
			foreach (var dailyQuest in DailyQuestRewards)
			{
				ApplyReceidedItem(dailyQuest.ReceivedItem);
			}
			DailyQuestRewards = null;
		}
		/// <summary>
		/// True once network time is past DailyQuestEndDate, e.g. an end of 00:00 and a current
		/// time of 00:05 give minus five minutes, so the quests have ended.
		/// </summary>
		public bool CheckEndedDailyQuest()
		{
			return DailyQuestEndDate.Subtract(SingletonMonoBehaviour<TimeManager>.Instance.NetworkDateTime) < TimeSpan.Zero;
		}
		#endregion

		#region BundleVersion
		/// <summary>
		/// Stored under "bundle_version", with 0 when nothing has been saved yet.
		/// </summary>
		public int BundleVersion
		{
			get { return PlayerPrefs.GetInt("bundle_version", 0); }
			private set { PlayerPrefs.SetInt("bundle_version", value); }
		}
		/// <summary>
		/// True when the server settings version differs from the stored one; assigning false
		/// records the current settings version, and assigning true does nothing. Requires
		/// SettingsInfo to be set.
		/// </summary>
		public bool NeedUpdateBundle
		{
			get
			{
				return SettingsInfo.BundleVersion != BundleVersion;
			}
			set
			{
				if(value == false)
				{
					BundleVersion = SettingsInfo.BundleVersion;
				}
			}
		}
		#endregion

		#region Drafts
		public Dictionary<int, DraftType> DraftTypes { get; private set; }
		public Dictionary<int, Draft> Drafts { get; private set; }

		public void SetDraftTypes(Dictionary<int, DraftType> values)
		{
			DraftTypes = values;
		}
		public void SetDrafts(Dictionary<int, Draft> values)
		{
			Drafts = values;
		}
		/// <summary>
		/// Cost scales with count, e.g. a buy price of 5 and a count of 3 take 15 gold; the gold
		/// balance is not checked here.
		/// </summary>
		public void BuyDraft(int draftTypeId, int count)
		{
			Gold = Gold - (Drafts[draftTypeId].PriceBuyGold * count);
			Drafts[draftTypeId].ChangeCount(count);
		}
		/// <summary>
		/// Adds the sell price times count to gold and removes count drafts, e.g. 4 gold each for 2
		/// drafts adds 8.
		/// </summary>
		public void SellDraft(int draftTypeId, int count)
		{
			Gold = Gold + (Drafts[draftTypeId].PriceSellGold * count);
			Drafts[draftTypeId].ChangeCount(-count);
		}
		#endregion

		#region GameEvents
		public static event Action<GameEvent> onGameEventChanged;

		public GameEvent GameEvent { get; private set; }
		public GameEventItem GameEventItem { get; private set; }
		public Dictionary<int, GameEventRewardInfo> GameEventRewardInfos { get; private set; }
		public GameEventReward[] GameEventRewards { get; private set; }

		/// <summary>
		/// Switching to an event with a different Id, or to null, drops the cached reward infos so
		/// NeedLoadGameEventRewardInfos reports true again; the same Id keeps them, and nothing is
		/// cleared when no event was set before.
		/// </summary>
		public void SetGameEvent(GameEvent gameEvent)
		{
			if (GameEvent != null)
			{
				var idsEqual = gameEvent != null && GameEvent.Id == gameEvent.Id;
				if (!idsEqual)
				{
					GameEventRewardInfos = null;
				}
			}
			GameEvent = gameEvent;
			onGameEventChanged?.Invoke(gameEvent);
		}
		public void SetGameEventItem(GameEventItem gameEventItem)
		{
			GameEventItem = gameEventItem;
		}
		public void SetGameEventRewardInfos(Dictionary<int, GameEventRewardInfo> gameEventRewardInfos)
		{
			GameEventRewardInfos = gameEventRewardInfos;
		}
		public void SetGameEventRewards(GameEventReward[] gameEventRewards)
		{
			GameEventRewards = gameEventRewards;
		}
		public bool CheckEndedGameEvent()
		{
			if (GameEvent != null && GameEvent.CheckEnded()) return true;
			return false;
		}
		/// <summary>
		/// Reward infos need loading only while an event exists and its infos have not been set or
		/// were cleared by SetGameEvent.
		/// </summary>
		public bool NeedLoadGameEventRewardInfos()
		{
			return GameEvent != null && GameEventRewardInfos == null;
		}
		/// <summary>
		/// Requires GameEventItem to be set, as CreateMatch3EventMatch does; charges the continue
		/// price and puts the item back into Play status.
		/// </summary>
		public void ContinueGameEventItem()
		{
			Gold -= GameEventItem.PriceContinueGold;
			GameEventItem.SetStatus(E_GameEventItemStatus.Play);
		}
		/// <summary>
		/// Grants each event reward and then clears the array so the rewards are applied only once.
		/// </summary>
		public void CollectGameEventRewards()
		{
			foreach (var gameEventReward in GameEventRewards)
			{
				ApplyReceidedItem(gameEventReward.ReceivedItem);
			}
			GameEventRewards = null;
		}
		#endregion

		#region Gifts
		public Gift[] Gifts { get; private set; }

		public void SetGifts(Gift[] gifts)
		{
			Gifts = gifts;
		}
		/// <summary>
		/// Each gift can carry several items; all are applied and the gift list is cleared
		/// afterward.
		/// </summary>
		public void CollectGifts()
		{
			foreach (var gift in Gifts)
			{
				ApplyReceivedItems(gift.RecievedItems);
			}
			Gifts = null;
		}
		#endregion

		#region Match
		public Match Match { get; private set; }

		/// <summary>
		/// PVP matches carry no bot info; the server-given match id is used as is.
		/// </summary>
		public void CreateMatch(int matchId, PlayerInfo playerInfo, PlayerInfo opponentInfo)
		{
			Match = new Match(E_MatchType.PVP, matchId, playerInfo, opponentInfo, null);
		}
		/// <summary>
		/// The event item is stored before the match is built so ContinueGameEventItem and EndMatch
		/// can reach it; the match id is the event item's Id.
		/// </summary>
		public void CreateMatch3EventMatch(GameEventItem gameEventItem, PlayerInfo playerInfo, PlayerInfo opponentInfo)
		{
			SetGameEventItem(gameEventItem);
			Match = new Match(E_MatchType.Match3Event, gameEventItem.Id, playerInfo, opponentInfo, gameEventItem.BotInfo);
		}
		/// <summary>
		/// The player side copies the current ship, level and skin with an empty rank; the bot
		/// flies the first ship in Ships enumeration order with that ship's default skin. The match
		/// id is always 0.
		/// </summary>
		public void CreateTutorialMatch()
		{
			PlayerInfo playerInfo = new PlayerInfo(
					UserInfo.Nickname,
					UserInfo.IsLegendAchievement,
					new Rank(false, 0, 0),
					CurrShip.Key,
					CurrShip.Level,
					CurrShip.CurrSkin.TypeId
				);
			Ship firstShip = Ships.Values.First();
			BotInfo botInfo = new BotInfo(
					firstShip.Key,
					firstShip.DefaultSkinTypeId,
					1,
					17, 18,
					10, 11,
					0f
				);
			PlayerInfo opponentInfo = new PlayerInfo(
					Localization.Instance.Get("training_opponent_name"),
					false,
					new Rank(false, 0, 0),
					botInfo.ShipTypeId,
					botInfo.ShipLevel,
					botInfo.SkinTypeId
				);
			Match = new Match(E_MatchType.Tutorial, 0, playerInfo, opponentInfo, botInfo);
		}
		/// <summary>
		/// Built the same way as the tutorial match but with different bot parameters; the match id
		/// comes from Random.Range(1, 99999), whose int form excludes the upper bound, so ids run
		/// from 1 to 99998.
		/// </summary>
		public void CreateTrainingMatch()
		{
			PlayerInfo playerInfo = new PlayerInfo(
					UserInfo.Nickname,
					UserInfo.IsLegendAchievement,
					new Rank(false, 0, 0),
					CurrShip.Key,
					CurrShip.Level,
					CurrShip.CurrSkin.TypeId
				);
			var firstShip = Ships.Values.First();
			BotInfo botInfo = new BotInfo(
					firstShip.Key,
					firstShip.DefaultSkinTypeId,
					1,
					20, 30,
					10, 20,
					0.2f
				);
			PlayerInfo opponentInfo = new PlayerInfo(
					Localization.Instance.Get("training_opponent_name"),
					false,
					new Rank(false, 0, 0),
					botInfo.ShipTypeId,
					botInfo.ShipLevel,
					botInfo.SkinTypeId
				);
			Match = new Match(E_MatchType.Training, UnityEngine.Random.Range(1, 99999), playerInfo, opponentInfo, botInfo);
		}
		/// <summary>
		/// Silver is doubled when IsDoubleReward is set, e.g. a reward of 40 adds 80; event matches
		/// also clear GameEventItem, and the match is then discarded.
		/// </summary>
		public void EndMatch()
		{
			Silver = Silver + (Match.IsDoubleReward ? Match.RewardSilver * 2 : Match.RewardSilver);
			if (Match.MatchType == E_MatchType.Match3Event)
			{
				SetGameEventItem(null);
			}
			Match = null;
		}
		#endregion

		#region Products
		public Dictionary<int, Product> Products { get; private set; }

		public void SetProducts(Dictionary<int, Product> values)
		{
			Products = values;
		}
		/// <summary>
		/// Each unit charges the price in its currency and applies every item, so two units of a
		/// 100-gold product cost 200 gold and grant the items twice; currency types other than
		/// Silver and Gold charge nothing here, and the price is truncated to int.
		/// </summary>
		public void BuyProduct(Product product, int count)
		{
			for (int i = 0; i < count; i++)
			{
				switch (product.CurrencyType)
				{
					case E_CurrencyType.Silver: Silver -= (int)product.Price; break;
					case E_CurrencyType.Gold: Gold -= (int)product.Price; break;
				}
				foreach (var item in product.ReceivedItems)
				{
					ApplyReceidedItem(item);
				}
			}
			product.Buy(count);
		}
		/// <summary>
		/// Returns the first product in Group 1 that is Available, in dictionary enumeration order,
		/// or null when none matches.
		/// </summary>
		public Product GetAvailableCpecialProduct()
		{
			foreach (var product in Products)
			{
				if (product.Value.Group == 1 && product.Value.Available)
				{
					return product.Value;
				}
			}
			return null;
		}
		#endregion

		#region RateApp
		/// <summary>
		/// Persisted as an int under "rate_app_status"; a missing value reads as 0 cast to the
		/// enum.
		/// </summary>
		public E_RateAppStatus RateAppStatus
		{
			get { return (E_RateAppStatus)PlayerPrefs.GetInt("rate_app_status", 0); }
			set { PlayerPrefs.SetInt("rate_app_status", (int)value); }
		}

		/// <summary>
		/// The rate window qualifies after at least 10 won matches while the status is still
		/// NotRated.
		/// </summary>
		public bool NeedShowRateAppWindow()
		{
			return SingletonMonoBehaviour<StatisticsManager>.Instance.MatchesWon >= 10 && RateAppStatus == E_RateAppStatus.NotRated;
		}
		#endregion

		#region ReceivedItems, ResourcesInfo
		/// <summary>
		/// Raised only after an item was actually applied; unknown types and missing catalog ids
		/// return early without raising it.
		/// </summary>
		public static event Action<ReceivedItem> onReceivedItemApplied;

		private void ApplyReceivedItems(ReceivedItem[] receivedItems)
		{
			for (int i = 0; i < receivedItems.Length; i++)
			{
				ApplyReceidedItem(receivedItems[i]);
			}
		}
		/// <summary>
		/// Currencies and boosts add Count through their setters, so their own change events fire
		/// as well as onReceivedItemApplied.
		/// </summary>
		private void ApplyReceidedItem(ReceivedItem receivedItem)
		{
			switch (receivedItem.Type)
			{
				case E_ReceivedItemType.Silver: Silver += receivedItem.Count; break;
				case E_ReceivedItemType.Gold: Gold += receivedItem.Count; break;
				case E_ReceivedItemType.Wood: Wood += receivedItem.Count; break;
				case E_ReceivedItemType.Cotton: Cotton += receivedItem.Count; break;
				case E_ReceivedItemType.Iron: Iron += receivedItem.Count; break;
				case E_ReceivedItemType.Chest:
					// Membership is checked in ChestTypes but the count changes in Chests, so the
					// id must be a key in both.
					if (!ChestTypes.ContainsKey(receivedItem.TypeId))
					{
						Debug.LogWarning("Does not exist ChestType id: " + receivedItem.TypeId);
						return;
					}
					Chests[receivedItem.TypeId].ChangeCount(receivedItem.Count);
					break;
				case E_ReceivedItemType.Draft:
					if (!Drafts.ContainsKey(receivedItem.TypeId))
					{
						Debug.LogWarning("Does not exist Draft typeId: " + receivedItem.TypeId);
						return;
					}
					Drafts[receivedItem.TypeId].ChangeCount(receivedItem.Count);
					break;
				case E_ReceivedItemType.Skin:
					if (!SkinTypes.ContainsKey(receivedItem.TypeId))
					{
						Debug.LogWarning("Does not exist SkinTypes id: " + receivedItem.TypeId);
						return;
					}
					// Skin items are cast to SkinReceivedItem to build a Skin from its SkinType;
					// AddNewSkin then marks it new and attaches it to the ship of its ShipTypeId.
					SkinReceivedItem skinRI = receivedItem as SkinReceivedItem;
					AddNewSkin(skinRI.ToSkin(SkinTypes[skinRI.TypeId]));
					break;
				case E_ReceivedItemType.CatchBoost: CatchBoost += receivedItem.Count; break;
				case E_ReceivedItemType.CleanBoost: CleanBoost += receivedItem.Count; break;
				case E_ReceivedItemType.ShuffleBoost: ShuffleBoost += receivedItem.Count; break;
				case E_ReceivedItemType.HintBoost: HintBoost += receivedItem.Count; break;
				default:
					Debug.LogWarning("Need to add processing for E_ReceivedItemType." + receivedItem.Type);
					return;
			}
			onReceivedItemApplied?.Invoke(receivedItem);
		}
		#endregion

		#region Season
		public static event Action<Season> onSeasonChenged;

		public Season Season { get; private set; }
		public SeasonReward SeasonReward { get; private set; }

		/// <summary>
		/// A season at legend rank also sets the user's legend achievement once; requires UserInfo
		/// to be set, and listeners are notified after that.
		/// </summary>
		public void SetSeason(Season value)
		{
			Season = value;
			if (value.Rank.IsLegend && !UserInfo.IsLegendAchievement)
			{
				UserInfo.SetLegendAchievement(true);
			}
			onSeasonChenged?.Invoke(Season);
		}
		public void SetSeasonReward(SeasonReward value)
		{
			SeasonReward = value;
		}
		/// <summary>
		/// False while no season is set; otherwise the season's own end check decides.
		/// </summary>
		public bool CheckEndedSeason()
		{
			if (Season != null && Season.CheckEnded()) return true;
			return false;
		}
		/// <summary>
		/// Requires SeasonReward to be set; its items are applied and the reward is then cleared.
		/// </summary>
		public void CollectSeasonReward()
		{
			ApplyReceivedItems(SeasonReward.ReceivedItems);
			SeasonReward = null;
		}
		#endregion

		#region Settings
		public SettingsInfo SettingsInfo { get; private set; }

		public void SetSettingsInfo(SettingsInfo value)
		{
			SettingsInfo = value;
		}
		#endregion

		#region Ships
		public static event Action<Ship> onShipCreated;
		public static event Action<Ship> onShipUpgraded;
		public static event Action<Skin> onSkinSelled;

		public Dictionary<int, ShipType> ShipTypes { get; private set; }
		public Dictionary<int, SkinType> SkinTypes { get; private set; }
		public Dictionary<int, Ship> Ships { get; private set; }
		public Ship CurrShip { get; private set; }

		public void SetShipTypes(Dictionary<int, ShipType> values)
		{
			ShipTypes = values;
		}
		public void SetSkinTypes(Dictionary<int, SkinType> values)
		{
			SkinTypes = values;
		}
		public void SetShips(Dictionary<int, Ship> values)
		{
			Ships = values;
		}
		/// <summary>
		/// Ships already holds an entry for every type; creation charges the four resource prices
		/// and the draft cost, then fills that entry with shipInfo and makes the given skin both
		/// owned and current.
		/// </summary>
		public void CreateShip(ShipInfo shipInfo, Skin skin)
		{
			Gold = Gold - Ships[shipInfo.TypeId].PriceCreateGold;
			Wood = Wood - Ships[shipInfo.TypeId].PriceCreateWood;
			Iron = Iron - Ships[shipInfo.TypeId].PriceCreateIron;
			Cotton = Cotton - Ships[shipInfo.TypeId].PriceCreateCotton;

			Ship newShip = Ships[shipInfo.TypeId];
			Drafts[newShip.DraftTypeId].ChangeCount(-newShip.PriceCreateDraft);

			newShip.SetShipInfo(shipInfo);
			newShip.AddSkin(skin);
			newShip.SetCurrSkin(skin);
			onShipCreated?.Invoke(newShip);
		}
		/// <summary>
		/// Matches by the ship's Id, not the dictionary key, and only among created ships; an
		/// unknown id logs a warning and leaves CurrShip unchanged.
		/// </summary>
		public void SetCurrShip(int shipId)
		{
			foreach (var ship in Ships)
			{
				if (ship.Value.IsCreated && ship.Value.Id == shipId)
				{
					CurrShip = ship.Value;
					return;
				}
			}
			Debug.LogWarning("No shipId: " + shipId);
		}
		/// <summary>
		/// All costs are charged whether or not the upgrade succeeded; only a success levels the
		/// ship up and raises onShipUpgraded.
		/// </summary>
		public void UpgradeShip(Ship ship, bool success)
		{
			Gold -= ship.PriceUpgradeGold;
			Wood -= ship.PriceUpgradeWood;
			Iron -= ship.PriceUpgradeIron;
			Cotton -= ship.PriceUpgradeCotton;
			Drafts[ship.DraftTypeId].ChangeCount(-ship.PriceUpgradeDraft);
			if (!success) return;
			ship.LevelUp();
			onShipUpgraded?.Invoke(ship);
		}
		public void ApplySkin(Skin skin)
		{
			Ships[skin.ShipTypeId].SetCurrSkin(skin);
		}
		public void AddNewSkin(Skin skin)
		{
			skin.IsNew = true;
			Ships[skin.ShipTypeId].AddSkin(skin);
		}
		/// <summary>
		/// Credits the sell price, removes the skin from its ship and then notifies listeners.
		/// </summary>
		public void SellSkin(Skin skin)
		{
			Gold += skin.PriceSellGold;
			Ships[skin.ShipTypeId].RemoveSkin(skin);
			onSkinSelled?.Invoke(skin);
		}

		/// <summary>
		/// Builds a new dictionary of the skin types whose ShipTypeId matches, keeping their
		/// original keys; an empty result means the ship type has no skins.
		/// </summary>
		private Dictionary<int, SkinType> GetSkinTypesByShipTypeId(int shipTypeId)
		{
			Dictionary<int, SkinType> newSkinTypes = new Dictionary<int, SkinType>();
			foreach (var skinType in SkinTypes)
			{
				if (skinType.Value.ShipTypeId == shipTypeId)
				{
					newSkinTypes.Add(skinType.Key, skinType.Value);
				}
			}
			return newSkinTypes;
		}
		#endregion

		#region User
		public static event Action onUserLogouted;
		public static event Action<UserInfo> onUserInfoChenged;
		public static event Action<string> onUserNicknameChenged;
		/// <summary>
		/// Kept in ObscuredPrefs; the empty-string default is what Logout writes to mark no
		/// logged-in user.
		/// </summary>
		public string UserKey
		{
			get { return ObscuredPrefs.GetString("user_key", ""); }
			private set { ObscuredPrefs.SetString("user_key", value); }
		}
		public UserInfo UserInfo { get; private set; }
		public string InviteCode
		{
			get { return ObscuredPrefs.GetString("invite_code", ""); }
			private set { ObscuredPrefs.SetString("invite_code", value); }
		}

		/// <summary>
		/// Saving right after the write persists the key instead of waiting for an automatic save.
		/// </summary>
		public void LoginUser(string userKey)
		{
			UserKey = userKey;
			PlayerPrefs.Save();
		}
		/// <summary>
		/// Listeners are notified after the key is cleared and before the preferences are saved.
		/// </summary>
		public void Logout()
		{
			UserKey = "";
			onUserLogouted?.Invoke();
			PlayerPrefs.Save();
		}
		public void SetUserInfo(UserInfo value)
		{
			UserInfo = value;
			onUserInfoChenged?.Invoke(value);
		}
		/// <summary>
		/// Requires UserInfo to be set; the nickname is changed in place and the new value is
		/// broadcast.
		/// </summary>
		public void ChangeUserNickname(string value)
		{
			UserInfo.SetNickname(value);
			onUserNicknameChenged?.Invoke(value);
		}
		public void SetInviteCode(string value)
		{
			InviteCode = value;
		}
		/// <summary>
		/// Applying the invite code consumes it by storing an empty string.
		/// </summary>
		public void ApplayInviteCode()
		{
			InviteCode = "";
		}
		#endregion

		#region Wallet
		public static event Action<int> onSilverChenged;
		public static event Action<int> onGoldChenged;
		public static event Action<int> onWoodChenged;
		public static event Action<int> onIronChenged;
		public static event Action<int> onCottonChenged;

		private int silver;
		private int gold;
		private int wood;
		private int iron;
		private int cotton;

		public int Silver
		{
			get { return silver; }
			private set
			{
				silver = value;
				onSilverChenged?.Invoke(silver);
			}
		}
		public int Gold
		{
			get { return gold; }
			private set
			{
				gold = value;
				onGoldChenged?.Invoke(gold);
			}
		}
		public int Wood
		{
			get { return wood; }
			private set
			{
				wood = value;
				onWoodChenged?.Invoke(wood);
			}
		}
		public int Iron
		{
			get { return iron; }
			private set
			{
				iron = value;
				onIronChenged?.Invoke(iron);
			}
		}
		public int Cotton
		{
			get { return cotton; }
			private set
			{
				cotton = value;
				onCottonChenged?.Invoke(cotton);
			}
		}

		/// <summary>
		/// Assigning through the properties raises each wallet and boost event once, nine events in
		/// all.
		/// </summary>
		public void SetUserResources(UserResources value)
		{
			Silver = value.Silver;
			Gold = value.Gold;
			Wood = value.Wood;
			Iron = value.Iron;
			Cotton = value.Cotton;
			CatchBoost = value.CatchBoost;
			CleanBoost = value.CleanBoost;
			ShuffleBoost = value.ShuffleBoost;
			HintBoost = value.HintBoost;
		}
		#endregion
	}
}
