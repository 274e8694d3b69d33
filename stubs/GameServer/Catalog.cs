// Stand-in of the game server: its catalog (catalog.json beside the program), its settings and the game's enum numbers.
// A whole game server is not rebuilt; field names follow the game's Response DTOs (src/Lanvedex/Network/Response.cs).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GameServerStandIn
{
    // The game's enum numbers (src/Lanvedex/E_*.cs), kept in this one place. Sent as ints; the catalog may name them.
    public enum ReceivedItemType { Silver, Gold, Wood, Cotton, Iron, Chest, Draft, CatchBoost, CleanBoost, ShuffleBoost, HintBoost, Skin }
    public enum CurrencyType { Silver, Gold, Donate }
    public enum SkinRarity { Normal, Rare, Epic, Legendary, LegendaryUltraRare }
    public enum PlayerStatus { Live, Won, Lost, Draw, Neutralized }
    public enum MatchStatus { Started, Ended, Disconnection, Cheater }
    public enum GameEventItemStatus { Play, Won, Lost }
    public enum GiftFromType { System, InviteFriend }
    public enum DailyQuestType
    {
        DEAL_DAMAGE, WIN_MATCHES, PLAY_MATCHES, COLLECT_DEFENSE, COLLECT_FOUR_IN_ROW, COLLECT_FIVE_IN_ROW,
        COLLECT_CHIP_WHEEL, COLLECT_CHIP_BARREL, COLLECT_CHIP_REVOLVER, COLLECT_CHIP_BOMB, COLLECT_CHIP_CANNON, COLLECT_CHIP_BLADES, COLLECT_CHIP_SHIELD,
        MAKE_5X_COMBO, MAKE_6X_COMBO, USE_ANY_CHIP_BUFF
    }

    /// <summary>Switches a run or a test can turn (command line, env GAMESERVER_*, or in-process).</summary>
    public sealed class ServerSettings
    {
        public bool? ApiEnabled, MatchEnabled, EventEnabled;
        public string AppVersion, SystemMessage;
        public int? BundleVersion;
        public int OpponentPolls = 2;            // GetMatchOpponent answers 614 this many times
        public double OpponentSearchSeconds = 5; // CancelMatch after this long answers 310 (the opponent was found meanwhile)
        public double BotRoundSeconds = 2;       // GetMatchRound answers 615 until the bot's round is this old
        public double UnfinishedMatchSeconds = 120; // a match with no round for this long is closed (Disconnection)
    }

    public class Item
    {
        public ReceivedItemType type;
        public int type_id;
        public int count;
    }

    public sealed class SkinItem : Item
    {
        public int id;
        public int first_property;
        public int second_property;
        public int third_property;
    }

    public sealed class Drop
    {
        public ReceivedItemType type;
        public int type_id;
        public int min = 1;
        public int max = 1;
        public int weight = 1;
    }

    public sealed class ChestTypeInfo
    {
        public int id;
        public int min_items = 4;
        public int max_items = 6;
        public List<Drop> drops = new List<Drop>();
    }

    public sealed class ShipTypeInfo
    {
        public int id;
        public string name;
        public int stars;
        public int draft_type_id;
        public int hp;
        public float attack;
        public float defense;
        public float dodge;
        public int def_type_skin_id;
        public int price_create_gold;
        public int price_create_wood;
        public int price_create_cotton;
        public int price_create_iron;
        public int price_create_draft;
    }

    public sealed class SkinTypeInfo
    {
        public int id;
        public SkinRarity rarity;
        public int group_id;
        public int type_ship_id;
        public int price_sell_gold;
    }

    public sealed class DraftTypeInfo
    {
        public int id;
        public int price_buy_gold;
        public int price_sell_gold;
    }

    public sealed class ProductInfo
    {
        public int id;
        public string name;
        public float price;
        public CurrencyType currency;
        public float discount;
        public string app_store_product_id;
        public string google_play_product_id;
        public bool is_consumable = true;
        public int max_amount;
        public List<Item> received_items = new List<Item>();
        public int group_id;
        public int sort;
    }

    public sealed class BotInfo
    {
        public string nickname;
        public int stars;
        public int ship_type_id;
        public int skin_type_id;
        public int ship_level = 1;
        public int attack_min;
        public int attack_max;
        public int defense_min;
        public int defense_max;
        public float buff_chance;
    }

    public sealed class DailyQuestInfo
    {
        public DailyQuestType type;
        public int group_id;
        public int task_value;
        public Item received_item;
    }

    public sealed class SeasonRewardInfo
    {
        public int min_stars;
        public List<Item> items = new List<Item>();
    }

    public sealed class BossInfo
    {
        public int difficulty;
        public int reward_points;
        public int price_continue_gold;
        public BotInfo bot_info;
    }

    public sealed class EventRewardInfo
    {
        public int id;
        public int need_points;
        public Item received_item;
    }

    public sealed class Catalog
    {
        public sealed class SettingsPart
        {
            public string app_android_version = "1.0.0";
            public string app_ios_version = "1.0.0";
            public int bundle_version = 1;
            public string system_message = "";
            public bool match_enabled = true;
            public bool api_enabled = true;
            public string date_api_enable = "";
            public bool gift_is_enhanced;
            public Item gift_invite_friend;
            public Item gift_invited_friend;
        }

        public sealed class StartPart
        {
            public Dictionary<string, int> resources = new Dictionary<string, int>();
            public List<Item> chests = new List<Item>();
            public List<Item> drafts = new List<Item>();
        }

        public sealed class SeasonPart
        {
            public int id = 1;
            public int days = 30;
            public int max_stars = 95;
            public int protected_stars = 10;
            public int win_series = 3;
            public List<SeasonRewardInfo> rewards = new List<SeasonRewardInfo>();
        }

        public sealed class MatchPart
        {
            public int reward_silver_win = 50;
            public int reward_silver_draw = 20;
            public int reward_silver_loss = 10;
            public int heart_hp = 30;
            public Dictionary<int, int> heart_hp_skin_properties = new Dictionary<int, int>();
            public int max_round_points = 2000;
            public int rounds = 3;
        }

        public sealed class EventPart
        {
            public bool enabled = true;
            public int id = 1;
            public int type;
            public int days = 7;
            public List<EventRewardInfo> rewards = new List<EventRewardInfo>();
            public List<BossInfo> bosses = new List<BossInfo>();
        }

        public sealed class FreeChestPart
        {
            public int period_minutes = 240;
            public Item received_item;
        }

        public SettingsPart settings = new SettingsPart();
        public StartPart start = new StartPart();
        public List<ShipTypeInfo> ship_types = new List<ShipTypeInfo>();
        public List<SkinTypeInfo> skin_types = new List<SkinTypeInfo>();
        public Dictionary<SkinRarity, int> skin_property_count = new Dictionary<SkinRarity, int>();
        public List<int> skin_property_types = new List<int>();
        public List<DraftTypeInfo> draft_types = new List<DraftTypeInfo>();
        public List<ChestTypeInfo> chest_types = new List<ChestTypeInfo>();
        public List<ProductInfo> products = new List<ProductInfo>();
        public FreeChestPart free_chest = new FreeChestPart();
        public int daily_quest_count = 3;
        public List<DailyQuestInfo> daily_quests = new List<DailyQuestInfo>();
        public SeasonPart season = new SeasonPart();
        public MatchPart match = new MatchPart();
        public List<BotInfo> bots = new List<BotInfo>();
        public EventPart game_event = new EventPart();

        public static Catalog Load(string path)
        {
            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new StringEnumConverter());
            return JsonConvert.DeserializeObject<Catalog>(File.ReadAllText(path), settings);
        }

        public ShipTypeInfo ShipType(int id) { return ship_types.Find(s => s.id == id); }
        public SkinTypeInfo SkinType(int id) { return skin_types.Find(s => s.id == id); }
        public DraftTypeInfo DraftType(int id) { return draft_types.Find(d => d.id == id); }
        public ChestTypeInfo ChestType(int id) { return chest_types.Find(c => c.id == id); }
        public ProductInfo Product(int id) { return products.Find(p => p.id == id); }

        // The client's formulas (Lanvedex.Ship): stats grow with the level, prices are a tenth of the base per level.
        public static float Stat(float baseStat, int level)
        {
            return level <= 1 ? baseStat : baseStat + baseStat * (0.002f + 0.001f * level) * level;
        }

        public static int Hp(ShipTypeInfo type, int level)
        {
            return (int)Math.Round(Stat(type.hp, level), MidpointRounding.AwayFromZero);
        }

        public static int UpgradePrice(int basePrice, int level)
        {
            return (int)Math.Floor(basePrice * level * 0.1f);
        }

        public static float UpgradeChance(int level)
        {
            return level >= 10 ? 0.65f : level >= 5 ? 0.75f : 1f;
        }
    }
}
