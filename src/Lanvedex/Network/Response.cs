/*
 * Declares the data shapes that server responses are read into: each ...Body class derives from
 * Body, which carries code, message and salt2, and adds one data field whose class holds that
 * response's payload. Payload classes share smaller records such as ReceivedItem,
 * SkinReceivedItem, Ship, Skin and UserSeason, so a change to one of these reaches every response
 * that nests it. Every class is marked Serializable and keeps its data in public fields with no
 * constructors or validation, so values stay exactly as whatever reads the response fills them in.
 * Three payloads merge their plain and skin item arrays into one array through
 * GetAllReceivedItems, and many records give a one-line text form through ToString.
 */
using System;

namespace Lanvedex.Network {
    namespace Response {
        /// <summary>
        /// Common header inherited by every ...Body class below, so these three fields sit beside
        /// data at the same level rather than inside it, and any response can be handled as a plain
        /// Body when only code or message is needed.
        /// </summary>
        [Serializable]
        public class Body {
            /// <summary>
            /// No value of code is interpreted in this file; it is a plain int that stays 0 when
            /// not set.
            /// </summary>
            public int code;
            public string message;
            /// <summary>
            /// Kept as an opaque string; nothing here reads or checks it.
            /// </summary>
            public string salt2;
        }

        /// <summary>
        /// The payload sits under data, one level below the Body fields; this Body-plus-data layout
        /// repeats for the response classes that follow.
        /// </summary>
        [Serializable]
        public class SettingsInfoBody : Body {
            public SettingsInfoData data;
        }
        [Serializable]
        public class SettingsInfoData {
            /// <summary>
            /// Both app versions are strings while bundle_version is an int, so comparing an app
            /// version against a build needs parsing or a text comparison, but bundle_version
            /// compares as a number directly.
            /// </summary>
            public string app_android_version;
            public string app_ios_version;
            public int bundle_version;
            public string system_message;
            public bool match_enabled;
            public bool api_enabled;
            /// <summary>
            /// The date stays raw text; nothing here parses it, so its format is whatever the
            /// response supplies.
            /// </summary>
            public string date_api_enable;
            public bool gift_is_enhanced;
            /// <summary>
            /// Both gift fields reuse ReceivedItem, the same type, type_id and count record used
            /// for gifts, chests, quests, products and events, so one routine can read all of them.
            /// </summary>
            public ReceivedItem gift_invite_friend;
            public ReceivedItem gift_invited_friend;
        }

        [Serializable]
        public class UserKeyBody : Body {
            public UserKeyData data;
        }
        [Serializable]
        public class UserKeyData {
            /// <summary>
            /// The only payload field of this response, passed through as an untouched string.
            /// </summary>
            public string ukey;
        }

        [Serializable]
        public class UserInfoBody : Body {
            public UserInfoData data;
        }

        /// <summary>
        /// Adds one more level, so the user record is reached as data.info rather than directly
        /// under data.
        /// </summary>
        [Serializable]
        public class UserInfoData {
            public UserInfo info;
        }

        [Serializable]
        public class UserInfo {
            public int    id;
            public string nickname;
            public string alias;
            public string email;
            public bool   is_cheat;
            public bool   is_legend_achievement;
			public TutorialSettings tutorial_settings;
            /// <summary>
            /// Stored as a string here, whereas SocialFriend.social_user_id is a long, so matching
            /// this user against a friend list needs a conversion between the two forms.
            /// </summary>
            public string social_user_id;
            public int social_type;

            /// <summary>
            /// Lists most fields but leaves out id and alias; tutorial_settings is rendered through
            /// its own ToString, and a null one shows as empty text because string.Format writes
            /// null arguments as empty strings.
            /// </summary>
            public override string ToString() {
                return string.Format("[UserInfo] nickname: {0}, email: {1}, is_cheat: {2}, is_legend_achievement: {3}, tutorial_settings: {4}, social_user_id: {5}, social_type: {6}", nickname, email, is_cheat, is_legend_achievement, tutorial_settings, social_user_id, social_type);
            }
        }

        /// <summary>
        /// Nested inside UserInfo, so it arrives only as part of the user info response and has no
        /// Body of its own.
        /// </summary>
        [Serializable]
        public class TutorialSettings {
            public int  main_status;
            public bool is_end_help_newbie;
            public bool is_upgade_ship;
            public bool is_chest_with_skin;
            public override string ToString() {
                return string.Format("[TutorialSettings] main_status: {0}, is_end_help_newbie: {1}, is_upgade_ship: {2}, is_chest_with_skin: {3}", main_status, is_end_help_newbie, is_upgade_ship, is_chest_with_skin);
            }
        }

        [Serializable]
        public class SocialFriendsBody : Body {
            public SocialFriendsData data;
        }

        [Serializable]
        public class SocialFriendsData {
            public SocialFriend[] friends;
        }

        [Serializable]
        public class SocialFriend {
            /// <summary>
            /// A long here, unlike the string form in UserInfo; values above int.MaxValue still
            /// fit.
            /// </summary>
            public long   social_user_id;
            public string name;
            public string avatar_url;
        }

        [Serializable]
        public class UserResourcesBody : Body {
            public UserResourcesData data;
        }

        [Serializable]
        public class UserResourcesData {
            public UserResources resources;
        }

        /// <summary>
        /// Every count is a 32-bit int, so values above 2147483647 cannot be held by these fields,
        /// and any field left unset keeps 0.
        /// </summary>
        [Serializable]
        public class UserResources {
            public int silver;
            public int gold;
            public int wood;
            public int iron;
            public int cotton;
            public int boost_catch;
            public int boost_clean;
            public int boost_shuffle;
            public int boost_hint;

            public override string ToString() {
                return string.Format("[UserResources] silver: {0}, gold: {1}, wood: {2}, iron: {3}, cotton: {4}, boost_catch: {5}, boost_clean: {6}, boost_shuffle: {7}, boost_hint: {8}", silver, gold, wood, iron, cotton, boost_catch, boost_clean, boost_shuffle, boost_hint);
            }
        }

        [Serializable]
        public class UserGalleryBody : Body {
            public UserGalleryData data;
        }

        [Serializable]
        public class UserGalleryData {
            public Draft[] drafts;
            public Ship[]  ships;
            public Skin[]  skins;
            public int     curr_ship_id;

            /// <summary>
            /// Prints array lengths instead of contents; a null array gives empty text in its slot,
            /// so "drafts: ," means the array is null while "drafts: 0," means it is present but
            /// empty.
            /// </summary>
            public override string ToString() {
                return string.Format("[UserGalleryData] drafts: {0}, ships: {1}, skins: {2}, curr_ship_id: {3}", drafts == null ? null : drafts.Length.ToString(), ships == null ? null : ships.Length.ToString(),
                    skins == null ? null : skins.Length.ToString(), curr_ship_id);
            }
        }

        /// <summary>
        /// Same type_id and count shape as Chest, one entry per type rather than one per item.
        /// </summary>
        [Serializable]
        public class Draft {
            public int type_id;
            public int count;

            public override string ToString() {
                return string.Format("[Draft] type_id: {0}, count: {1}", type_id, count);
            }
        }

        /// <summary>
        /// Shared by the gallery, ship creation and match opponent payloads, so a field added here
        /// appears in all three responses.
        /// </summary>
        [Serializable]
        public class Ship {
            public int id;
            public int type_id;
            public int level;
            public int skin_id;
            public int type_skin_id;

            public override string ToString() {
                return string.Format("[Ship] id: {0}, type_id: {1}, level: {2}, skin_id: {3}, type_skin_id: {4}", id, type_id, level, skin_id, type_skin_id);
            }
        }
        /// <summary>
        /// Used by the gallery and by CreateShipData; SkinReceivedItem repeats id and the three
        /// property fields but derives from ReceivedItem, not Skin, so the two types are not
        /// interchangeable.
        /// </summary>
        [Serializable]
        public class Skin {
            public int id;
            public int type_id;
            public int first_property;
            public int second_property;
            public int third_property;

            public override string ToString() {
                return string.Format("[Skin] id: {0}, type_id: {1}, first_property: {2}, second_property: {3}, third_property: {4}", id, type_id, first_property, second_property, third_property);
            }
        }

        [Serializable]
        public class CreateShipBody : Body {
            public CreateShipData data;
        }

        /// <summary>
        /// Ship and skin come back as two separate objects rather than the skin nested inside the
        /// ship.
        /// </summary>
        [Serializable]
        public class CreateShipData {
            public Ship ship;
            public Skin skin;
        }

        [Serializable]
        public class UserGiftsBody : Body {
            public UserGiftsData data;
        }

        [Serializable]
        public class UserGiftsData {
            public Gift[] gifts;
        }

        /// <summary>
        /// One gift holds two parallel arrays, plain rewards and skin rewards, which
        /// GetAllReceivedItems flattens into one list.
        /// </summary>
        [Serializable]
        public class Gift {
            public int              from_type;
            public ReceivedItem[]   received_items;
            public SkinReceivedItem[] skin_received_items;

            /// <summary>
            /// Returns a new array holding both lists, skin items first; both arrays must be
            /// non-null, since reading Length on a null array throws NullReferenceException. With 2
            /// skin items and 3 plain ones the result has length 5, skin items at indexes 0 and 1
            /// and plain ones at 2 to 4, and the elements are the same object references, not
            /// copies.
            /// </summary>
            public ReceivedItem[] GetAllReceivedItems() {
                var itemArr = new ReceivedItem[received_items.Length + skin_received_items.Length];
                // Array.Copy accepts the SkinReceivedItem[] source because each element converts
                // by reference to its base ReceivedItem; this copy starts at index 0 of both
                // arrays.
                Array.Copy(skin_received_items, itemArr, skin_received_items.Length);
                // Plain items start at the offset equal to the skin count, so they follow the skin
                // items without overlapping them.
                Array.Copy(received_items, 0, itemArr, skin_received_items.Length, received_items.Length);
                return itemArr;
            }

            /// <summary>
            /// Builds the text for each list separately and joins entries with a vertical bar; an
            /// empty list becomes empty text, while a null array or a null element throws here.
            /// </summary>
            public override string ToString() {
                var receivedItemArr = new string[received_items.Length];
                for (int i = 0; i < received_items.Length; i++) {
                    receivedItemArr[i] = received_items[i].ToString();
                }
                var skinReceivedItemArr = new string[skin_received_items.Length];
                for (int i = 0; i < skin_received_items.Length; i++) {
                    skinReceivedItemArr[i] = skin_received_items[i].ToString();
                }
                return string.Format("[Gift] from_type: {0}, received_items: {1}, skin_received_items: {2}", from_type, string.Join("|", receivedItemArr), string.Join("|", skinReceivedItemArr));
            }
        }
        /// <summary>
        /// The shared reward record; type and type_id are plain ints with no meaning assigned in
        /// this file, so reading them depends entirely on the code that consumes them.
        /// </summary>
        [Serializable]
        public class ReceivedItem {
            public int type;
            public int type_id;
            public int count;

            public override string ToString() {
                return string.Format("[ReceivedItem] type: {0}, type_id: {1}, count: {2}", type, type_id, count);
            }
        }
        /// <summary>
        /// Because it derives from ReceivedItem, a SkinReceivedItem can sit in a ReceivedItem[];
        /// the override below is the one that runs then, so a merged array still prints the skin
        /// fields.
        /// </summary>
        [Serializable]
        public class SkinReceivedItem : ReceivedItem {
            public int id;
            public int first_property;
            public int second_property;
            public int third_property;

            public override string ToString() {
                return string.Format("[SkinReceivedItem] type: {0}, type_id: {1}, count: {2}, id: {3}, first_property: {4}, second_property: {5}, third_property: {6}", type, type_id, count, id, first_property, second_property, third_property);
            }
        }

        [Serializable]
        public class ChestTypesBody : Body {
            public ChestTypesData data;
        }
        [Serializable]
        public class ChestTypesData {
            public ChestType[] chest_types;
        }
        [Serializable]
        public class ChestType {
            public int id;

            public override string ToString() {
                return string.Format("[ChestType] id: {0}", id);
            }
        }

        [Serializable]
        public class UserChestsBody : Body {
            public UserChestsData data;
        }
        [Serializable]
        public class UserChestsData {
            public Chest[] chests;
        }
        /// <summary>
        /// Per-type count, mirroring Draft's shape.
        /// </summary>
        [Serializable]
        public class Chest {
            public int type_id;
            public int count;

            public override string ToString() {
                return string.Format("[Chest] type_id: {0}, count: {1}", type_id, count);
            }
        }

        [Serializable]
        public class UserOpenChestBody : Body {
            public UserOpenChestData data;
        }
        [Serializable]
        public class UserOpenChestData {
            public ReceivedItem[] received_items;
            public SkinReceivedItem[] skin_received_items;

            /// <summary>
            /// Same merge as Gift.GetAllReceivedItems: skin items first, then plain items, with
            /// both arrays required to be non-null.
            /// </summary>
            public ReceivedItem[] GetAllReceivedItems() {
                var itemArr = new ReceivedItem[received_items.Length + skin_received_items.Length];
                Array.Copy(skin_received_items, itemArr, skin_received_items.Length);
                Array.Copy(received_items, 0, itemArr, skin_received_items.Length, received_items.Length);
                return itemArr;
            }
        }

        [Serializable]
        public class UserFreeChestInfoBody : Body {
            public UserFreeChestInfoData data;
        }
        [Serializable]
        public class UserFreeChestInfoData {
            /// <summary>
            /// Kept as text with no parsing here, so any countdown to the free chest must convert
            /// it first.
            /// </summary>
            public string available_time;
            /// <summary>
            /// A single reward object rather than an array, unlike the chest-opening response.
            /// </summary>
            public ReceivedItem received_item;
        }

        [Serializable]
        public class DailyQuestsBody : Body {
            public DailyQuestsData data;
        }
        [Serializable]
        public class DailyQuestsData {
            /// <summary>
            /// One flag for the whole list rather than per quest.
            /// </summary>
            public bool change_available;
            public DailyQuest[] daily_quests;
        }
        [Serializable]
        public class DailyQuest {
            public int          id;
            public int          type;
            public int          group_id;
            /// <summary>
            /// task_value and current_value are independent ints; nothing here clamps current_value
            /// to task_value or derives completion from the pair.
            /// </summary>
            public int          task_value;
            public int          current_value;
            public ReceivedItem received_item;

            public override string ToString() {
                return string.Format("[DailyQuest] id: {0}, type: {1}, group_id: {2}, task_value: {3}, current_value: {4}, received_item: {5}", id, type, group_id, task_value, current_value, received_item);
            }
        }
        /// <summary>
        /// Single-quest response: data.daily_quest carries one DailyQuest of the same shape used in
        /// the list response above.
        /// </summary>
        [Serializable]
        public class DailyQuestBody : Body {
            public DailyQuestData data;
        }
        [Serializable]
        public class DailyQuestData {
            public DailyQuest daily_quest;
        }


        [Serializable]
        public class DraftTypesBody : Body {
            public DraftTypesData data;
        }
        [Serializable]
        public class DraftTypesData {
            public DraftType[] draft_types;
        }
        /// <summary>
        /// Buy and sell prices are separate ints; nothing here ties one to the other.
        /// </summary>
        [Serializable]
        public class DraftType {
            public int id;
            public int price_buy_gold;
            public int price_sell_gold;

            public override string ToString() {
                return string.Format("[DraftType] id: {0}, price_buy_gold: {1}, price_sell_gold: {2}", id, price_buy_gold, price_sell_gold);
            }
        }

        [Serializable]
        public class ShipTypesBody : Body {
            public ShipTypesData data;
        }
        [Serializable]
        public class ShipTypesData {
            public ShipType[] ship_types;
        }
        /// <summary>
        /// Combat stats attack, defense and dodge are floats while hp is an int; the resource and
        /// draft prices are all ints.
        /// </summary>
        [Serializable]
        public class ShipType {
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

            /// <summary>
            /// draft_type_id is passed last as argument 13 though it is declared fourth, so the
            /// printed order differs from field order.
            /// </summary>
            public override string ToString() {
                return string.Format("[ShipType] id: {0}, name: {1}, stars: {2}, hp: {3}, attack: {4}, defense: {5}, dodge: {6}, def_type_skin_id: {7}, price_create_gold: {8}, price_create_wood: {9}, price_create_cotton: {10}, price_create_iron: {11}, price_create_draft: {12}, draft_type_id: {13}", id, name, stars, hp, attack, defense, dodge, def_type_skin_id, price_create_gold, price_create_wood, price_create_cotton, price_create_iron, price_create_draft, draft_type_id);
            }
        }

        [Serializable]
        public class SkinTypesBody : Body {
            public SkintypesData data;
        }
        [Serializable]
        public class SkintypesData {
            public SkinType[] skin_types;
        }
        [Serializable]
        public class SkinType {
            public int id;
            public int rarity;
            public int group_id;
            public int type_ship_id;
            public int price_sell_gold;

            public override string ToString() {
                return string.Format("[SkinType] id: {0}, rarity: {1}, group_id: {2}, type_ship_id: {3}, price_sell_gold: {4}", id, rarity, group_id, type_ship_id, price_sell_gold);
            }
        }

        [Serializable]
        public class SeasonBody : Body {
            public SeasonData data;
        }

        [Serializable]
        public class SeasonData {
            public Season season;
        }

        /// <summary>
        /// The same shape is nested in both SeasonData and SeasonRewardData, so one record covers
        /// both responses.
        /// </summary>
        [Serializable]
        public class Season {
            public int          id;
            public string       date_end;
            public UserSeason  user_season;

            /// <summary>
            /// user_season prints through its own ToString, so the output nests a [UserSeason] part
            /// inside [Season]; a null one prints as nothing.
            /// </summary>
            public override string ToString() {
                return string.Format("[Season] id: {0}, date_end: {1}, user_season: {2}", id, date_end, user_season);
            }
        }

        [Serializable]
        public class UserSeason {
            public int  rang;
            public int  place;
            public bool is_legend;

            public override string ToString() {
                return string.Format("[UserSeason] rang: {0}, place: {1}, is_legend: {2}", rang, place, is_legend);
            }
        }

        [Serializable]
        public class SeasonRewardBody : Body {
            public SeasonRewardData data;
        }
        [Serializable]
        public class SeasonRewardData {
            public Season season;
            public ReceivedItem[]   received_items;
            public SkinReceivedItem[] skin_received_items;

            /// <summary>
            /// Same merge again: skin items first, then plain items, both arrays required to be
            /// non-null; season is not part of the result.
            /// </summary>
            public ReceivedItem[] GetAllReceivedItems() {
                var itemArr = new ReceivedItem[received_items.Length + skin_received_items.Length];
                Array.Copy(skin_received_items, itemArr, skin_received_items.Length);
                Array.Copy(received_items, 0, itemArr, skin_received_items.Length, received_items.Length);
                return itemArr;
            }
        }

        [Serializable]
        public class MatchNewBody : Body {
            public MatchNewData data;
        }
        /// <summary>
        /// MatchNewData and MatchNew hold the same single field and print the same [MatchNew]
        /// label, so their text forms cannot be told apart; only MatchNewData is reached through a
        /// Body in this file.
        /// </summary>
        [Serializable]
        public class MatchNewData {
            public int  match_id;

            public override string ToString() {
                return string.Format("[MatchNew] match_id: {0}", match_id);
            }
        }

        [Serializable]
        public class MatchNew {
            public int  match_id;

            public override string ToString() {
                return string.Format("[MatchNew] match_id: {0}", match_id);
            }
        }

        [Serializable]
        public class MatchOpponentBody : Body {
            public MatchOpponentData data;
        }
        [Serializable]
        public class MatchOpponentData {
            public MatchOpponent opponent;
        }
        [Serializable]
        public class MatchOpponent {
            public string       nickname;
            public bool         is_legend_achievement;
            public Ship         ship;
            public UserSeason  user_season;

            public override string ToString() {
                return string.Format("[MatchOpponent] nickname: {0}, is_legend_achievement: {1}, ship: {2}, user_season: {3}", nickname, is_legend_achievement, ship, user_season);
            }
        }

        /// <summary>
        /// Unlike most responses here, data is the result record itself, with no separate wrapper
        /// class between Body and the fields.
        /// </summary>
        [Serializable]
        public class MatchRoundResultBody : Body {
            public MatchRoundResult data;
        }
        /// <summary>
        /// The same MatchUserResult shape describes both sides, so user and opponent can be read by
        /// one routine.
        /// </summary>
        [Serializable]
        public class MatchRoundResult {
            public MatchUserResult user;
            public MatchUserResult opponent;
            public int          match_status;
            public int          reward_silver;

            public override string ToString() {
                // The printed label is [MatchRoundResultData], not the class name, so searching
                // text output for MatchRoundResult alone will not match it.
                return string.Format("[MatchRoundResultData] user: {0}, opponent: {1}, match_status: {2}, reward_silver: {3}", user, opponent, match_status, reward_silver);
            }
        }

        [Serializable]
        public class MatchUserResult {
            /// <summary>
            /// Stats here are ints, whereas ShipType stores attack, defense and dodge as floats, so
            /// comparing the two needs a conversion; hp, hp_left and hp_add are separate ints and
            /// none is derived from the others here.
            /// </summary>
            public int  status;
            public int  attack;
            public int  defense;
            public int  dodge_attack;
            public bool buff_heart;
            public bool buff_octopus;
            public bool buff_parrot;
            public int  hp;
            public int  hp_left;
            public int  hp_add;
            public override string ToString() {
                return string.Format("[MatchUserResult] status: {0}, attack: {1}, defense: {2}, dodge_attack: {3}, buff_heart: {4}, buff_octopus: {5}, buff_parrot: {6},  hp: {7}, hp_left: {8}, hp_add: {9}", status, attack, defense, dodge_attack, buff_heart, buff_octopus, buff_parrot, hp, hp_left, hp_add);
            }
        }

        [Serializable]
        public class ProductsBody : Body {
            public ProductsData data;
        }
        [Serializable]
        public class ProductsData {
            public Product[] products;
        }
        /// <summary>
        /// price and discount are floats, and each store keeps its own product id string beside the
        /// numeric id.
        /// </summary>
        [Serializable]
        public class Product {
            public int              id;
            public string           name;
            public float            price;
            public int              currency;
            public float            discount;
            public string           app_store_product_id;
            public string           google_play_product_id;
            public bool             is_consumable;
            /// <summary>
            /// Nothing here keeps current_amount at or below max_amount; both are taken as given.
            /// </summary>
            public int              current_amount;
            public int              max_amount;
            public ReceivedItem[]   received_items;
            public int              group_id;
            public int              sort;

            public override string ToString() {
                // received_items is printed as its Length, so the array must be non-null when this
                // runs; an empty one prints 0.
                return string.Format("[Product] id: {0}, name: {1}, price: {2}, currency: {3}, discount: {4}, app_store_product_id: {5}, google_play_product_id: {6}, is_consumable: {7}, current_amount: {8}, max_amount: {9}, received_items: {10}, group_id: {11}, sort: {12}",
                    id, name, price, currency, discount, app_store_product_id, google_play_product_id, is_consumable, current_amount, max_amount, received_items.Length, group_id, sort);
            }
        }

        [Serializable]
        public class GameEventBody : Body {
            public GameEventData data;
        }

        [Serializable]
        public class GameEventData {
            public GameEvent    game_event;
        }

        [Serializable]
        public class GameEvent {
            public int id;
            public int type;
            public int points;
            /// <summary>
            /// Both event dates stay as raw strings; no parsing or ordering check happens in this
            /// file.
            /// </summary>
            public string date_start;
            public string date_end;

            public override string ToString() {
                return string.Format("[GameEvent] id: {0}, type: {1}, points: {2}, date_start: {3}, date_end: {4}", id, type, points, date_start, date_end);
            }
        }

        [Serializable]
        public class GameEventRewardsInfoBody : Body {
            public GameEventRewardsInfoData data;
        }

        [Serializable]
        public class GameEventRewardsInfoData {
            public GameEventRewardInfo[] rewards_info;
        }

        /// <summary>
        /// Lighter than GameEventReward: it has no game_event_id and no separate skin reward field.
        /// </summary>
        [Serializable]
        public class GameEventRewardInfo {
            public int          id;
            public int          need_points;
            public ReceivedItem received_item;

            public override string ToString() {
                return string.Format("[GameEventRewardInfo] id: {0}, need_points: {1}, received_item: {2}", id, need_points, received_item);
            }
        }

        [Serializable]
        public class GameEventRewardsBody : Body {
            public GameEventRewardsData data;
        }

        [Serializable]
        public class GameEventRewardsData {
            public GameEventReward[] rewards;
        }

        [Serializable]
        public class GameEventReward {
            public int id;
            public int game_event_id;
            public int need_points;
            public ReceivedItem     received_item;
            /// <summary>
            /// Plain and skin rewards are separate single fields here, not arrays, and there is no
            /// merge helper for them.
            /// </summary>
            public SkinReceivedItem skin_received_item;

            public override string ToString() {
                return string.Format("[GameEventReward] id: {0}, game_event_id: {1}, need_points: {2}, received_item: {3}, skin_received_item: {4}", id, game_event_id, need_points, received_item, skin_received_item);
            }
        }

        [Serializable]
        public class GameEventItemBody : Body {
            public GameEventItemData data;
        }

        [Serializable]
        public class GameEventItemData {
            public GameEventItem event_item;
        }

        [Serializable]
        public class GameEventItem {
            public int      id;
            public int      game_event_id;
            public int      reward_points;
            public int      difficulty;
            public int      price_continue_gold;
            public BotInfo  bot_info;

            public override string ToString() {
                // The format is two literals joined with +, forming one string, so placeholder
                // numbering simply continues from {3}.
                return string.Format("[GameEventItem] id: {0}, game_event_id: {1}, reward_points: {2}, " + "difficulty: {3}, price_continue_gold: {4}, bot_info: {5}", id, game_event_id, reward_points, difficulty, price_continue_gold, bot_info);
            }
        }

        [Serializable]
        public class BotInfo {
            public int      ship_type_id;
            public int      skin_type_id;
            public int      ship_level;
            public int      attack_min;
            public int      attack_max;
            public int      defense_min;
            public int      defense_max;
            /// <summary>
            /// Only buff_chance is a float; nothing here checks that each minimum is at most its
            /// maximum.
            /// </summary>
            public float    buff_chance;

            public override string ToString() {
                return string.Format("[BotInfo] ship_type_id: {0}, skin_type_id: {1}, ship_level: {2}, attack_min: {3}, " + "attack_max: {4}, defense_min: {5}, defense_max: {6}, buff_chance: {7}", ship_type_id, skin_type_id, ship_level, attack_min, attack_max, defense_min, defense_max, buff_chance);
            }
        }

        [Serializable]
        public class SessionBody : Body {
            public SessionData data;
        }
        [Serializable]
        public class SessionData {
            /// <summary>
            /// The session arrives as a plain int under data, following the same Body-plus-data
            /// layout.
            /// </summary>
            public int  session_id;
        }
    }
}
