// Stand-in of the game server: the state it keeps in memory, per user key (no database; a restart forgets everything).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    public sealed class Resources
    {
        public int silver, gold, wood, iron, cotton, boost_catch, boost_clean, boost_shuffle, boost_hint;
    }

    public sealed class TutorialSettings
    {
        public int main_status;
        public bool is_end_help_newbie;
        public bool is_upgade_ship;
        public bool is_chest_with_skin;
    }

    public sealed class ShipState
    {
        public int id, type_id, level, skin_id, type_skin_id;
    }

    public sealed class SkinState
    {
        public int id, type_id, first_property, second_property, third_property;
    }

    public sealed class DailyQuestState
    {
        public int id;
        public DailyQuestType type;
        public int group_id, task_value, current_value;
        public Item received_item;
        public bool rewarded;
    }

    public sealed class Gift
    {
        public GiftFromType from_type;
        public List<Item> items = new List<Item>();
    }

    public sealed class EventItemState
    {
        public int id, game_event_id;
        public BossInfo boss;
        public GameEventItemStatus status;
    }

    public sealed class RoundState
    {
        public int number, attack, defense, catchUsed, cleanUsed, shuffleUsed, hintUsed;
        public bool heart, octopus, parrot;
        public DateTime sentAt;
        public object result;           // the answer (MatchRoundResult data) once the bot's round is done
    }

    public sealed class MatchState
    {
        public int id;
        public DateTime createdAt, lastActivity;
        public int polls;
        public bool found, cancelled;
        public BotInfo bot;
        public ShipState userShip;
        public int botStars;
        public MatchStatus status = MatchStatus.Started;
        public PlayerStatus userStatus = PlayerStatus.Live;
        public int userHp, userHpMax, botHp, botHpMax;
        public int rewardSilver;
        public bool doubled;
        public Dictionary<int, RoundState> rounds = new Dictionary<int, RoundState>();
    }

    public sealed class User
    {
        public int id;
        public string ukey, salt2, nickname = "", alias, email = "", social_user_id = "", invite_code_used;
        public int social_type;
        public bool is_cheat, is_legend_achievement;
        public TutorialSettings tutorial_settings = new TutorialSettings();

        public Resources resources = new Resources();
        public List<ShipState> ships = new List<ShipState>();
        public List<SkinState> skins = new List<SkinState>();
        public Dictionary<int, int> drafts = new Dictionary<int, int>();
        public Dictionary<int, int> chests = new Dictionary<int, int>();
        public int curr_ship_id;
        public Dictionary<int, int> productAmounts = new Dictionary<int, int>();

        public int stars, winStreak, legendPlace, seasonId;
        public List<Item> seasonReward;
        public object seasonRewardSeason;
        public List<Gift> gifts = new List<Gift>();
        public DateTime freeChestTime;
        public List<DailyQuestState> dailyQuests = new List<DailyQuestState>();
        public DateTime dailyQuestsDay;
        public bool dailyQuestChangeAvailable;
        public int eventId, eventPoints, eventWins;
        public HashSet<int> eventRewardsGiven = new HashSet<int>();
        public List<EventItemState> eventItems = new List<EventItemState>();
        public List<MatchState> matches = new List<MatchState>();
        public HashSet<int> sessions = new HashSet<int>();

        public int Count(ReceivedItemType type, int typeId)
        {
            switch (type)
            {
                case ReceivedItemType.Silver: return resources.silver;
                case ReceivedItemType.Gold: return resources.gold;
                case ReceivedItemType.Wood: return resources.wood;
                case ReceivedItemType.Cotton: return resources.cotton;
                case ReceivedItemType.Iron: return resources.iron;
                case ReceivedItemType.CatchBoost: return resources.boost_catch;
                case ReceivedItemType.CleanBoost: return resources.boost_clean;
                case ReceivedItemType.ShuffleBoost: return resources.boost_shuffle;
                case ReceivedItemType.HintBoost: return resources.boost_hint;
                case ReceivedItemType.Chest: return chests.TryGetValue(typeId, out var c) ? c : 0;
                case ReceivedItemType.Draft: return drafts.TryGetValue(typeId, out var d) ? d : 0;
                default: return 0;
            }
        }

        /// <summary>Adds (or with a negative count takes) a countable item; skins go through GameState.GiveItem.</summary>
        public void Add(ReceivedItemType type, int typeId, int count)
        {
            switch (type)
            {
                case ReceivedItemType.Silver: resources.silver += count; break;
                case ReceivedItemType.Gold: resources.gold += count; break;
                case ReceivedItemType.Wood: resources.wood += count; break;
                case ReceivedItemType.Cotton: resources.cotton += count; break;
                case ReceivedItemType.Iron: resources.iron += count; break;
                case ReceivedItemType.CatchBoost: resources.boost_catch += count; break;
                case ReceivedItemType.CleanBoost: resources.boost_clean += count; break;
                case ReceivedItemType.ShuffleBoost: resources.boost_shuffle += count; break;
                case ReceivedItemType.HintBoost: resources.boost_hint += count; break;
                case ReceivedItemType.Chest: chests[typeId] = Count(type, typeId) + count; break;
                case ReceivedItemType.Draft: drafts[typeId] = Count(type, typeId) + count; break;
                default: throw new ApiError(400, "Item type can't be counted: " + type);
            }
        }

        public ShipState Ship(int shipId) { return ships.Find(s => s.id == shipId); }
        public SkinState Skin(int skinId) { return skins.Find(s => s.id == skinId); }
        public MatchState Match(int matchId) { return matches.Find(m => m.id == matchId); }
    }

    /// <summary>An answer with a code other than 200 (its message goes with it).</summary>
    public sealed class ApiError : Exception
    {
        public int Code { get; }

        public ApiError(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    /// <summary>Everything the server keeps: users by key, the season, id counters; the catalog it reads.</summary>
    public sealed class GameState
    {
        public Catalog Catalog { get; }
        public ServerSettings Settings { get; } = new ServerSettings();
        public Dictionary<string, User> Users { get; } = new Dictionary<string, User>();
        public HashSet<string> IssuedKeys { get; } = new HashSet<string>();
        public Random Random { get; set; } = new Random();
        public TimeSpan TimeOffset { get; set; }
        public int SeasonId { get; private set; }
        public DateTime SeasonEnd { get; private set; }
        public DateTime EventStart { get; private set; }
        private int nextId = 1;

        public DateTime Now => DateTime.UtcNow + TimeOffset;

        public GameState(Catalog catalog)
        {
            Catalog = catalog;
            SeasonId = catalog.season.id;
            SeasonEnd = Now.Date.AddDays(catalog.season.days);
            EventStart = Now.Date;
        }

        public int NextId() { return nextId++; }

        public string NewKey()
        {
            var key = Guid.NewGuid().ToString("N");
            IssuedKeys.Add(key);
            return key;
        }

        public User CreateUser(string ukey)
        {
            var c = Catalog;
            var user = new User { id = NextId(), ukey = ukey, seasonId = SeasonId, dailyQuestChangeAvailable = true };
            user.alias = "user_" + Guid.NewGuid().ToString("N").Substring(0, 13);
            user.freeChestTime = Now;
            foreach (var kv in c.start.resources)
                user.Add(Enum.Parse<ReceivedItemType>(kv.Key, true), 0, kv.Value);
            foreach (var d in c.draft_types)
                user.drafts[d.id] = 0;
            foreach (var t in c.chest_types)
                user.chests[t.id] = 0;
            foreach (var item in c.start.chests.Concat(c.start.drafts))
                user.Add(item.type, item.type_id, item.count);
            var first = c.ship_types[0];
            var skin = NewSkin(user, first.def_type_skin_id, false);
            var ship = new ShipState { id = NextId(), type_id = first.id, level = 1, skin_id = skin.id, type_skin_id = skin.type_id };
            user.ships.Add(ship);
            user.curr_ship_id = ship.id;
            Users[ukey] = user;
            return user;
        }

        public SkinState NewSkin(User user, int skinTypeId, bool withProperties)
        {
            var skin = new SkinState { id = NextId(), type_id = skinTypeId };
            var type = Catalog.SkinType(skinTypeId) ?? throw new ApiError(404, "Unknown skin type " + skinTypeId);
            if (withProperties && Catalog.skin_property_count.TryGetValue(type.rarity, out var n))
            {
                var pool = Catalog.skin_property_types.OrderBy(_ => Random.Next()).Take(n).ToArray();
                skin.first_property = pool.Length > 0 ? pool[0] : 0;
                skin.second_property = pool.Length > 1 ? pool[1] : 0;
                skin.third_property = pool.Length > 2 ? pool[2] : 0;
            }
            user.skins.Add(skin);
            return skin;
        }

        /// <summary>Gives an item to the user; a skin becomes a new skin with its properties. Returns what was given.</summary>
        public Item GiveItem(User user, Item item)
        {
            if (item.type != ReceivedItemType.Skin)
            {
                user.Add(item.type, item.type_id, item.count);
                return new Item { type = item.type, type_id = item.type_id, count = item.count };
            }
            var skin = NewSkin(user, item.type_id, true);
            return new SkinItem { type = item.type, type_id = item.type_id, count = 1, id = skin.id, first_property = skin.first_property, second_property = skin.second_property, third_property = skin.third_property };
        }

        /// <summary>The season ends: each user gets the reward of their stars, the stars start again. Also called by tests.</summary>
        public void EndSeason()
        {
            foreach (var user in Users.Values)
            {
                var reward = Catalog.season.rewards.Where(r => user.stars >= r.min_stars || user.legendPlace > 0).OrderByDescending(r => r.min_stars).FirstOrDefault();
                user.seasonReward = reward?.items;
                user.seasonRewardSeason = SeasonData(SeasonId, SeasonEnd, user.stars, user.legendPlace);
                user.stars = 0;
                user.winStreak = 0;
                user.legendPlace = 0;
                user.seasonId = SeasonId + 1;
            }
            SeasonId++;
            SeasonEnd = Now.Date.AddDays(Catalog.season.days);
        }

        public static string Date(DateTime utc) { return utc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"); }

        public static object SeasonData(int id, DateTime end, int stars, int place)
        {
            return new { id, date_end = Date(end), user_season = new { rang = stars, place, is_legend = place > 0 } };
        }

        public void CheckSeason()
        {
            if (Now > SeasonEnd)
                EndSeason();
        }

        public bool EventEnabled => (Settings.EventEnabled ?? Catalog.game_event.enabled) && Now < EventStart.AddDays(Catalog.game_event.days);
    }
}
