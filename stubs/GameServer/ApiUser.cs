// Stand-in of the game server: the methods of the user, the catalog, the gallery, chests, products, quests, season and gifts.
// One public method per NetworkController method (same name); it returns the "data" of the answer or throws ApiError.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServerStandIn
{
    public sealed partial class Api
    {
        /// <summary>The answer of GenerateSecondSalt: the salt goes at the top level of the body (Response.Body.salt2).</summary>
        public sealed class SaltAnswer
        {
            public string Salt2;
        }

        private readonly GameState state;
        private Catalog C => state.Catalog;

        public Api(GameState state)
        {
            this.state = state;
        }

        private static string Date(DateTime utc) { return GameState.Date(utc); }

        private static void Check(bool condition, int code, string message)
        {
            if (!condition)
                throw new ApiError(code, message);
        }

        /// <summary>Gives the items and splits them as the game's bodies want them (skins apart).</summary>
        private object Give(User user, IEnumerable<Item> items, Func<List<Item>, List<SkinItem>, object> shape)
        {
            var given = items.Select(i => state.GiveItem(user, i)).ToList();
            return shape(given.Where(i => !(i is SkinItem)).ToList(), given.OfType<SkinItem>().ToList());
        }

        private void Charge(User user, ReceivedItemType type, int typeId, int count)
        {
            Check(count >= 0 && user.Count(type, typeId) >= count, 402, $"Not enough {type}");
            user.Add(type, typeId, -count);
        }

        #region settings, keys and users
        public object GetSettings(Call c)
        {
            var s = C.settings;
            var o = state.Settings;
            return new
            {
                app_android_version = o.AppVersion ?? s.app_android_version,
                app_ios_version = o.AppVersion ?? s.app_ios_version,
                bundle_version = o.BundleVersion ?? s.bundle_version,
                system_message = o.SystemMessage ?? s.system_message,
                match_enabled = o.MatchEnabled ?? s.match_enabled,
                api_enabled = o.ApiEnabled ?? s.api_enabled,
                s.date_api_enable,
                s.gift_is_enhanced,
                s.gift_invite_friend,
                s.gift_invited_friend
            };
        }

        public object GenerateUkey(Call c)
        {
            return new { ukey = state.NewKey() };
        }

        private User NewUser(Call c)
        {
            Check(c.Key != null && state.IssuedKeys.Contains(c.Key), 401, "Unknown user key");
            Check(!state.Users.ContainsKey(c.Key), 409, "User exists");
            return state.CreateUser(c.Key);
        }

        public object CreateUser(Call c)
        {
            NewUser(c);
            return null;
        }

        private User SocialUser(int socialType, string socialToken)
        {
            return state.Users.Values.FirstOrDefault(u => u.social_type == socialType && u.social_user_id == socialToken && socialToken != "");
        }

        public object CreateUserBySocial(Call c)
        {
            int type = c.Int("socialType");
            var token = c.Str("socialToken");
            Check(type != 0 && token != "", 400, "No social account");
            Check(SocialUser(type, token) == null, 630, "Social user exists");
            var user = NewUser(c);
            user.social_type = type;
            user.social_user_id = token;
            return null;
        }

        public object GetUserBySocial(Call c)
        {
            var user = SocialUser(c.Int("socialType"), c.Str("socialToken"));
            Check(user != null, 605, "Social user not found");
            return new { ukey = user.ukey };
        }

        public object AddSocialToUser(Call c)
        {
            var user = c.User();
            int type = c.Int("socialType");
            var token = c.Str("socialToken");
            Check(type != 0 && token != "", 400, "No social account");
            Check(user.social_type == 0, 409, "The user has a social account");
            var other = SocialUser(type, token);
            Check(other == null || other == user, 604, "The social account belongs to another user");
            user.social_type = type;
            user.social_user_id = token;
            return null;
        }

        public object SetUserNickname(Call c)
        {
            var user = c.User(false);
            var nickname = c.Str("nickname");
            Check(Regex.IsMatch(nickname, @"^[\w_]{2,16}$"), 400, "Bad nickname");
            user.nickname = nickname;
            return null;
        }

        public object SetUserEmail(Call c)
        {
            var user = c.User(false);
            var email = c.Str("email");
            Check(email.IndexOf('@') > 0, 400, "Bad email");
            user.email = email;
            return null;
        }

        public object GenerateSecondSalt(Call c)
        {
            var user = c.User(false);
            user.salt2 = Guid.NewGuid().ToString("N");
            return new SaltAnswer { Salt2 = user.salt2 };
        }

        public object SetUserInfo(Call c)
        {
            c.User();   // the arguments are checked, not kept: nothing reads them
            c.Str("appVersion");
            c.Int("bundleVersion");
            c.Str("language");
            c.Str("deviceId");
            c.Int("platform");
            return null;
        }

        public object GetUserInfo(Call c)
        {
            var u = c.User();
            return new { info = new { u.id, u.nickname, u.alias, u.email, u.is_cheat, u.is_legend_achievement, u.tutorial_settings, u.social_user_id, u.social_type } };
        }

        public object SetTutorialSettings(Call c)
        {
            var user = c.User();
            user.tutorial_settings = c.Obj<TutorialSettings>("settings");
            return null;
        }

        public object ApplyUserInviteCode(Call c)
        {
            var user = c.User();
            var code = c.Str("inviteCode");
            var inviter = state.Users.Values.FirstOrDefault(u => u.alias == code);
            Check(inviter != null, 404, "Unknown invite code");
            Check(inviter != user, 400, "Own invite code");
            Check(user.invite_code_used == null, 409, "An invite code is applied already");
            user.invite_code_used = code;
            if (C.settings.gift_invite_friend != null)
                inviter.gifts.Add(new Gift { from_type = GiftFromType.InviteFriend, items = { C.settings.gift_invite_friend } });
            if (C.settings.gift_invited_friend != null)
                user.gifts.Add(new Gift { from_type = GiftFromType.InviteFriend, items = { C.settings.gift_invited_friend } });
            return null;
        }

        public object StartSession(Call c)
        {
            var user = c.User();
            var id = state.NextId();
            user.sessions.Add(id);
            return new { session_id = id };
        }

        public object EndSession(Call c)
        {
            Check(c.User().sessions.Remove(c.Int("sessionId")), 404, "Unknown session");
            return null;
        }
        #endregion

        #region catalog
        public object GetChestTypes(Call c)
        {
            c.User();
            return new { chest_types = C.chest_types.Select(t => new { t.id }) };
        }

        public object GetDraftTypes(Call c)
        {
            c.User();
            return new { draft_types = C.draft_types };
        }

        public object GetShipTypes(Call c)
        {
            c.User();
            return new { ship_types = C.ship_types };
        }

        public object GetSkinTypes(Call c)
        {
            c.User();
            return new { skin_types = C.skin_types };
        }

        public object GetProducts(Call c)
        {
            var user = c.User();
            return new
            {
                products = C.products.Select(p => new
                {
                    p.id, p.name, p.price, p.currency, p.discount, p.app_store_product_id, p.google_play_product_id, p.is_consumable,
                    current_amount = user.productAmounts.TryGetValue(p.id, out var n) ? n : 0,
                    p.max_amount, p.received_items, p.group_id, p.sort
                })
            };
        }

        /// <summary>A store purchase (silver and gold are charged; a donate purchase needs the store's receipt).</summary>
        public object BuyProduct(Call c)
        {
            var user = c.User();
            var product = C.Product(c.Int("productId")) ?? throw new ApiError(404, "Unknown product");
            int count = c.Int("count");
            var receipt = product.currency == CurrencyType.Donate ? c.Str("receipt") : null;
            user.productAmounts.TryGetValue(product.id, out var amount);
            Check(count > 0, 400, "Bad count");
            Check(product.max_amount == 0 || amount + count <= product.max_amount, 409, "The product is sold out");
            Check(product.currency != CurrencyType.Donate || receipt != "", 400, "No purchase receipt");
            if (product.currency != CurrencyType.Donate)
                Charge(user, product.currency == CurrencyType.Gold ? ReceivedItemType.Gold : ReceivedItemType.Silver, 0, (int)product.price * count);
            user.productAmounts[product.id] = amount + count;
            return Give(user, Enumerable.Repeat(product.received_items, count).SelectMany(i => i), (items, skins) => new { received_items = items, skin_received_items = skins });
        }
        #endregion

        #region resources, gallery, ships
        public object GetUserResources(Call c)
        {
            return new { resources = c.User().resources };
        }

        public object GetUserGallery(Call c)
        {
            var u = c.User();
            return new { drafts = u.drafts.Select(kv => new { type_id = kv.Key, count = kv.Value }), ships = u.ships, skins = u.skins, u.curr_ship_id };
        }

        public object GetUserChests(Call c)
        {
            return new { chests = c.User().chests.Select(kv => new { type_id = kv.Key, count = kv.Value }) };
        }

        public object BuyDraft(Call c)
        {
            var user = c.User();
            var type = C.DraftType(c.Int("draftTypeId")) ?? throw new ApiError(404, "Unknown draft type");
            int count = c.Int("count");
            Check(count > 0, 400, "Bad count");
            Charge(user, ReceivedItemType.Gold, 0, type.price_buy_gold * count);
            user.Add(ReceivedItemType.Draft, type.id, count);
            return null;
        }

        public object SellDraft(Call c)
        {
            var user = c.User();
            var type = C.DraftType(c.Int("draftTypeId")) ?? throw new ApiError(404, "Unknown draft type");
            int count = c.Int("count");
            Check(count > 0, 400, "Bad count");
            Charge(user, ReceivedItemType.Draft, type.id, count);
            user.Add(ReceivedItemType.Gold, 0, type.price_sell_gold * count);
            return null;
        }

        public object CreateShip(Call c)
        {
            var user = c.User();
            var type = C.ShipType(c.Int("shipTypeId")) ?? throw new ApiError(404, "Unknown ship type");
            Check(user.ships.All(s => s.type_id != type.id), 409, "The ship is built already");
            Check(user.resources.gold >= type.price_create_gold && user.resources.wood >= type.price_create_wood && user.resources.iron >= type.price_create_iron
                  && user.resources.cotton >= type.price_create_cotton && user.Count(ReceivedItemType.Draft, type.draft_type_id) >= type.price_create_draft, 402, "Not enough resources");
            Charge(user, ReceivedItemType.Gold, 0, type.price_create_gold);
            Charge(user, ReceivedItemType.Wood, 0, type.price_create_wood);
            Charge(user, ReceivedItemType.Iron, 0, type.price_create_iron);
            Charge(user, ReceivedItemType.Cotton, 0, type.price_create_cotton);
            Charge(user, ReceivedItemType.Draft, type.draft_type_id, type.price_create_draft);
            var skin = state.NewSkin(user, type.def_type_skin_id, false);
            var ship = new ShipState { id = state.NextId(), type_id = type.id, level = 1, skin_id = skin.id, type_skin_id = skin.type_id };
            user.ships.Add(ship);
            return new { ship, skin };
        }

        public object UpgradeShip(Call c)
        {
            var user = c.User();
            var ship = user.Ship(c.Int("shipId")) ?? throw new ApiError(404, "Unknown ship");
            var type = C.ShipType(ship.type_id);
            Check(ship.level < 15, 409, "The ship has the highest level");
            int gold = Catalog.UpgradePrice(type.price_create_gold, ship.level), wood = Catalog.UpgradePrice(type.price_create_wood, ship.level);
            int iron = Catalog.UpgradePrice(type.price_create_iron, ship.level), cotton = Catalog.UpgradePrice(type.price_create_cotton, ship.level);
            int drafts = type.price_create_draft + Catalog.UpgradePrice(type.price_create_draft, ship.level);
            Check(user.resources.gold >= gold && user.resources.wood >= wood && user.resources.iron >= iron && user.resources.cotton >= cotton
                  && user.Count(ReceivedItemType.Draft, type.draft_type_id) >= drafts, 402, "Not enough resources");
            Charge(user, ReceivedItemType.Gold, 0, gold);
            Charge(user, ReceivedItemType.Wood, 0, wood);
            Charge(user, ReceivedItemType.Iron, 0, iron);
            Charge(user, ReceivedItemType.Cotton, 0, cotton);
            Charge(user, ReceivedItemType.Draft, type.draft_type_id, drafts);
            Check(state.Random.NextDouble() < Catalog.UpgradeChance(ship.level), 308, "Upgrade failed");
            ship.level++;
            return null;
        }

        public object SetShipCurrent(Call c)
        {
            var user = c.User();
            var ship = user.Ship(c.Int("shipId")) ?? throw new ApiError(404, "Unknown ship");
            user.curr_ship_id = ship.id;
            return null;
        }

        public object SetShipSkin(Call c)
        {
            var user = c.User();
            var ship = user.Ship(c.Int("shipId")) ?? throw new ApiError(404, "Unknown ship");
            var skin = user.Skin(c.Int("skinId")) ?? throw new ApiError(404, "Unknown skin");
            Check(C.SkinType(skin.type_id).type_ship_id == ship.type_id, 400, "The skin is of another ship");
            ship.skin_id = skin.id;
            ship.type_skin_id = skin.type_id;
            return null;
        }

        public object SellSkin(Call c)
        {
            var user = c.User();
            var skin = user.Skin(c.Int("skinId")) ?? throw new ApiError(404, "Unknown skin");
            var type = C.SkinType(skin.type_id);
            Check(C.ShipType(type.type_ship_id)?.def_type_skin_id != type.id, 409, "A default skin is not sold");
            Check(user.ships.All(s => s.skin_id != skin.id), 409, "The skin is in use");
            user.skins.Remove(skin);
            user.Add(ReceivedItemType.Gold, 0, type.price_sell_gold);
            return null;
        }
        #endregion

        #region chests
        public object OpenUserChest(Call c)
        {
            var user = c.User();
            var type = C.ChestType(c.Int("chestId")) ?? throw new ApiError(404, "Unknown chest type");
            Charge(user, ReceivedItemType.Chest, type.id, 1);
            var pool = type.drops.ToList();
            var picked = new List<Item>();
            int n = state.Random.Next(type.min_items, type.max_items + 1);
            while (picked.Count < n && pool.Count > 0)
            {
                int roll = state.Random.Next(pool.Sum(d => d.weight));
                var drop = pool.First(d => (roll -= d.weight) < 0);
                pool.Remove(drop);
                picked.Add(new Item { type = drop.type, type_id = drop.type_id, count = state.Random.Next(drop.min, drop.max + 1) });
            }
            return Give(user, picked, (items, skins) => new { received_items = items, skin_received_items = skins });
        }

        public object GetUserFreeChestInfo(Call c)
        {
            return new { available_time = Date(c.User().freeChestTime), received_item = C.free_chest.received_item };
        }

        public object SetUserFreeChest(Call c)
        {
            var user = c.User();
            Check(state.Now >= user.freeChestTime, 409, "The free chest is not available yet");
            state.GiveItem(user, C.free_chest.received_item);
            user.freeChestTime = state.Now.AddMinutes(C.free_chest.period_minutes);
            return null;
        }
        #endregion

        #region daily quests
        private void RefreshDailyQuests(User user)
        {
            if (user.dailyQuestsDay == state.Now.Date)
                return;
            user.dailyQuestsDay = state.Now.Date;
            user.dailyQuestChangeAvailable = true;
            user.dailyQuests.Clear();
            foreach (var group in C.daily_quests.GroupBy(q => q.group_id).OrderBy(_ => state.Random.Next()).Take(C.daily_quest_count))
                user.dailyQuests.Add(NewQuest(group.ElementAt(state.Random.Next(group.Count()))));
        }

        private DailyQuestState NewQuest(DailyQuestInfo q)
        {
            return new DailyQuestState { id = state.NextId(), type = q.type, group_id = q.group_id, task_value = q.task_value, received_item = q.received_item };
        }

        private static object QuestData(DailyQuestState q)
        {
            return new { q.id, q.type, q.group_id, q.task_value, q.current_value, q.received_item };
        }

        public object GetDailyQuests(Call c)
        {
            var user = c.User();
            RefreshDailyQuests(user);
            return new { change_available = user.dailyQuestChangeAvailable, daily_quests = user.dailyQuests.Where(q => !q.rewarded).Select(QuestData) };
        }

        public object ChangeDailyQuest(Call c)
        {
            var user = c.User();
            RefreshDailyQuests(user);
            var quest = user.dailyQuests.Find(q => q.id == c.Int("dailyQuestId")) ?? throw new ApiError(404, "Unknown daily quest");
            Check(user.dailyQuestChangeAvailable, 409, "The daily quest was changed today");
            Check(!quest.rewarded, 409, "The daily quest is complete");
            var groups = user.dailyQuests.Select(q => q.group_id).ToList();
            var choice = C.daily_quests.Where(q => !groups.Contains(q.group_id)).OrderBy(_ => state.Random.Next()).FirstOrDefault();
            Check(choice != null, 409, "No other daily quest");
            var fresh = NewQuest(choice);
            user.dailyQuests[user.dailyQuests.IndexOf(quest)] = fresh;
            user.dailyQuestChangeAvailable = false;
            return new { daily_quest = QuestData(fresh) };
        }

        public object SetProgressDailyQuest(Call c)
        {
            var user = c.User();
            var quest = user.dailyQuests.Find(q => q.id == c.Int("dailyQuestId")) ?? throw new ApiError(404, "Unknown daily quest");
            int value = c.Int("currentValue");
            Check(value >= 0, 400, "Bad value");
            quest.current_value = Math.Min(Math.Max(quest.current_value, value), quest.task_value);
            if (quest.current_value >= quest.task_value && !quest.rewarded)
            {
                quest.rewarded = true;
                state.GiveItem(user, quest.received_item);
            }
            return null;
        }
        #endregion

        #region season and gifts
        public object GetSeasonCurrent(Call c)
        {
            var user = c.User();
            state.CheckSeason();
            return new { season = GameState.SeasonData(state.SeasonId, state.SeasonEnd, user.stars, user.legendPlace) };
        }

        public object GetSeasonReward(Call c)
        {
            var user = c.User();
            state.CheckSeason();
            Check(user.seasonReward != null, 623, "No season reward");
            var items = user.seasonReward;
            var season = user.seasonRewardSeason;
            user.seasonReward = null;
            return Give(user, items, (given, skins) => new { season, received_items = given, skin_received_items = skins });
        }

        public object GetUserGifts(Call c)
        {
            var user = c.User();
            var gifts = user.gifts.ToList();
            user.gifts.Clear();
            return new { gifts = gifts.Select(g => Give(user, g.items, (items, skins) => new { g.from_type, received_items = items, skin_received_items = skins })).ToList() };
        }
        #endregion
    }
}
