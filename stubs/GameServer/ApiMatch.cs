// Stand-in of the game server: PvP matches against a bot the server plays round by round, and the game event (boss fights).
// The round rules follow the game's own local bot (Lanvedex.Game.MatchBehavior.TrainingMatchBehavior).
using System;
using System.Linq;

namespace GameServerStandIn
{
    public sealed partial class Api
    {
        #region pvp
        private MatchState UserMatch(User user, Call c)
        {
            return user.Match(c.Int("matchId")) ?? throw new ApiError(404, "Unknown match");
        }

        private bool IsUnfinished(MatchState m)
        {
            return m.found && !m.cancelled && m.status == MatchStatus.Started;
        }

        /// <summary>A match the player left: the server closes it as a lost one (Disconnection).</summary>
        private void CloseLeft(User user, MatchState m)
        {
            m.status = MatchStatus.Disconnection;
            m.userStatus = PlayerStatus.Lost;
            EndMatch(user, m);
        }

        public object NewMatch(Call c)
        {
            var user = c.User();
            Check(state.Settings.MatchEnabled ?? C.settings.match_enabled, 409, "Matches are disabled");
            foreach (var old in user.matches.Where(m => !m.found && !m.cancelled))
                old.cancelled = true;
            foreach (var old in user.matches.Where(IsUnfinished).ToList())
                CloseLeft(user, old);
            var match = new MatchState { id = state.NextId(), createdAt = state.Now, lastActivity = state.Now };
            user.matches.Add(match);
            return new { match_id = match.id };
        }

        private void FindOpponent(User user, MatchState m)
        {
            m.found = true;
            m.bot = C.bots[state.Random.Next(C.bots.Count)];
            m.botStars = Math.Clamp(user.stars + state.Random.Next(-2, 3), 0, C.season.max_stars);
            var ship = user.Ship(user.curr_ship_id);
            m.userShip = new ShipState { id = ship.id, type_id = ship.type_id, level = ship.level, skin_id = ship.skin_id, type_skin_id = ship.type_skin_id };
            m.userHp = m.userHpMax = Catalog.Hp(C.ShipType(ship.type_id), ship.level);
            m.botHp = m.botHpMax = Catalog.Hp(C.ShipType(m.bot.ship_type_id), m.bot.ship_level);
            m.lastActivity = state.Now;
        }

        public object GetMatchOpponent(Call c)
        {
            var user = c.User();
            var m = UserMatch(user, c);
            Check(!m.cancelled, 409, "The match is cancelled");
            if (!m.found)
            {
                m.polls++;
                Check(m.polls > state.Settings.OpponentPolls, 614, "No opponent yet");
                FindOpponent(user, m);
            }
            var b = m.bot;
            return new
            {
                opponent = new
                {
                    b.nickname,
                    is_legend_achievement = false,
                    ship = new { id = 0, type_id = b.ship_type_id, level = b.ship_level, skin_id = 0, type_skin_id = b.skin_type_id },
                    user_season = new { rang = m.botStars, place = 0, is_legend = false }
                }
            };
        }

        public object CancelMatch(Call c)
        {
            var user = c.User();
            var m = UserMatch(user, c);
            if (!m.found && !m.cancelled && (state.Now - m.createdAt).TotalSeconds >= state.Settings.OpponentSearchSeconds)
                FindOpponent(user, m);
            Check(!m.found, 310, "The opponent is found already");
            m.cancelled = true;
            return null;
        }

        public object EndMatchRound(Call c)
        {
            var user = c.User();
            var m = UserMatch(user, c);
            int number = c.Int("roundNumber");
            var round = new RoundState
            {
                attack = c.Int("attack"), defense = c.Int("defense"),
                heart = c.Bool("isHeartBuffCollected"), octopus = c.Bool("isOctopusBuffCollected"), parrot = c.Bool("isParrotBuffCollected"),
                catchUsed = c.Int("catchBoostUsed"), cleanUsed = c.Int("cleanBoostUsed"), shuffleUsed = c.Int("shuffleBoostUsed"), hintUsed = c.Int("hintBoostUsed"),
                number = number, sentAt = state.Now
            };
            if (m.rounds.ContainsKey(number))
                return null;    // sent again after a lost answer
            Check(m.found && !m.cancelled && m.status == MatchStatus.Started, 409, "The match is not running");
            Check(number == m.rounds.Count + 1 && (number == 1 || m.rounds[number - 1].result != null), 400, "Wrong round number");
            SpendBoosts(user, round.catchUsed, round.cleanUsed, round.shuffleUsed, round.hintUsed);
            m.rounds[number] = round;
            if ((state.Now - m.lastActivity).TotalSeconds > state.Settings.UnfinishedMatchSeconds)
            {
                CloseLeft(user, m);
                round.result = RoundResult(m, null, null);
            }
            else if (round.attack < 0 || round.defense < 0 || round.attack > C.match.max_round_points || round.defense > C.match.max_round_points)
            {
                user.is_cheat = true;
                m.status = MatchStatus.Cheater;
                m.userStatus = PlayerStatus.Lost;
                EndMatch(user, m);
                round.result = RoundResult(m, null, null);
            }
            m.lastActivity = state.Now;
            return null;
        }

        private void SpendBoosts(User user, int catchUsed, int cleanUsed, int shuffleUsed, int hintUsed)
        {
            var r = user.resources;
            Check(catchUsed >= 0 && cleanUsed >= 0 && shuffleUsed >= 0 && hintUsed >= 0, 400, "Bad boost count");
            Check(r.boost_catch >= catchUsed && r.boost_clean >= cleanUsed && r.boost_shuffle >= shuffleUsed && r.boost_hint >= hintUsed, 402, "Not enough boosts");
            r.boost_catch -= catchUsed;
            r.boost_clean -= cleanUsed;
            r.boost_shuffle -= shuffleUsed;
            r.boost_hint -= hintUsed;
        }

        public object GetMatchRound(Call c)
        {
            var user = c.User();
            var m = UserMatch(user, c);
            Check(m.rounds.TryGetValue(c.Int("roundNumber"), out var round), 404, "The round is not sent");
            if (round.result == null)
            {
                Check((state.Now - round.sentAt).TotalSeconds >= state.Settings.BotRoundSeconds, 615, "The round result is not ready");
                PlayRound(user, m, round);
            }
            m.lastActivity = state.Now;
            return round.result;
        }

        private sealed class Side
        {
            public PlayerStatus status;
            public int attack, defense, dodge_attack, hp, hp_left, hp_add;
            public bool buff_heart, buff_octopus, buff_parrot;
        }

        /// <summary>The bot plays its round; both rounds give the damage, the HP and, at the end, the result and the reward.</summary>
        private void PlayRound(User user, MatchState m, RoundState round)
        {
            var rng = state.Random;
            var userType = C.ShipType(m.userShip.type_id);
            var botType = C.ShipType(m.bot.ship_type_id);
            int level = m.userShip.level, botLevel = m.bot.ship_level;
            int number = round.number;
            m.rounds.TryGetValue(number - 1, out var last);

            var player = new Side { hp = m.userHp, buff_heart = round.heart, buff_octopus = round.octopus, buff_parrot = round.parrot };
            player.attack = (int)Math.Floor(round.attack * Catalog.Stat(userType.attack, level));
            player.defense = (int)Math.Floor(round.defense * Catalog.Stat(userType.defense, level));
            if (player.buff_heart)
            {
                var skin = user.Skin(m.userShip.skin_id);
                int heal = C.match.heart_hp + (skin == null ? 0 : new[] { skin.first_property, skin.second_property, skin.third_property }
                    .Sum(p => C.match.heart_hp_skin_properties.TryGetValue(p, out var add) ? add : 0));
                int hp = Math.Min(player.hp + heal, m.userHpMax);
                player.hp_add = hp - player.hp;
                player.hp = hp;
            }

            var bot = new Side { hp = m.botHp };
            bot.attack = (int)Math.Floor(rng.Next(m.bot.attack_min, m.bot.attack_max) * Catalog.Stat(botType.attack, botLevel));
            bot.defense = (int)Math.Floor(rng.Next(m.bot.defense_min, m.bot.defense_max) * Catalog.Stat(botType.defense, botLevel));
            bot.buff_heart = bot.hp < m.botHpMax && rng.NextDouble() <= m.bot.buff_chance;
            bot.buff_parrot = rng.NextDouble() <= m.bot.buff_chance;
            bot.buff_octopus = rng.NextDouble() <= m.bot.buff_chance;
            if (last != null)
            {
                // the player's debuffs of the last round weaken the bot
                if (last.parrot)
                {
                    bot.attack = (int)Math.Floor(bot.attack * 0.95f);
                    bot.defense = (int)Math.Floor(bot.defense * 0.95f);
                }
                if (last.octopus)
                {
                    bot.attack = (int)Math.Floor(bot.attack * 0.95f);
                    bot.defense = (int)Math.Floor(bot.defense * 0.95f);
                }
            }
            if (bot.buff_heart)
            {
                int hp = Math.Min(bot.hp + C.match.heart_hp, m.botHpMax);
                bot.hp_add = hp - bot.hp;
                bot.hp = hp;
            }

            player.dodge_attack = (int)Math.Floor(bot.attack * (float)rng.NextDouble() * Catalog.Stat(userType.dodge, level));
            bot.dodge_attack = (int)Math.Floor(player.attack * (float)rng.NextDouble() * Catalog.Stat(botType.dodge, botLevel));
            int toPlayer = bot.attack - player.dodge_attack - player.defense;
            player.hp_left = toPlayer > 0 ? Math.Max(player.hp - toPlayer, 0) : player.hp;
            int toBot = player.attack - bot.dodge_attack - bot.defense;
            bot.hp_left = toBot > 0 ? Math.Max(bot.hp - toBot, 0) : bot.hp;
            m.userHp = player.hp_left;
            m.botHp = bot.hp_left;

            bool bothSunk = player.hp_left == 0 && bot.hp_left == 0;
            if (bothSunk || player.hp_left == 0 || bot.hp_left == 0 || number >= C.match.rounds)
            {
                int mine = bothSunk ? player.hp + player.defense : player.hp_left;
                int theirs = bothSunk ? bot.hp + bot.defense : bot.hp_left;
                m.userStatus = mine > theirs ? PlayerStatus.Won : mine < theirs ? PlayerStatus.Lost : PlayerStatus.Draw;
                m.status = MatchStatus.Ended;
                EndMatch(user, m);
            }
            player.status = m.userStatus;
            bot.status = m.userStatus == PlayerStatus.Won ? PlayerStatus.Lost : m.userStatus == PlayerStatus.Lost ? PlayerStatus.Won : m.userStatus;
            round.result = RoundResult(m, player, bot);
        }

        private object RoundResult(MatchState m, Side player, Side bot)
        {
            player ??= new Side { status = m.userStatus, hp = m.userHp, hp_left = m.userHp };
            bot ??= new Side { status = PlayerStatus.Live, hp = m.botHp, hp_left = m.botHp };
            return new { user = player, opponent = bot, match_status = m.status, reward_silver = m.status == MatchStatus.Started ? 0 : m.rewardSilver };
        }

        /// <summary>The match is over: silver reward (none for a left one) and stars (a win series gives one more, low ranks keep their stars on a loss).</summary>
        private void EndMatch(User user, MatchState m)
        {
            var s = C.season;
            state.CheckSeason();
            m.rewardSilver = m.status == MatchStatus.Disconnection ? 0 : m.userStatus == PlayerStatus.Won ? C.match.reward_silver_win : m.userStatus == PlayerStatus.Draw ? C.match.reward_silver_draw : C.match.reward_silver_loss;
            user.resources.silver += m.rewardSilver;
            if (m.userStatus != PlayerStatus.Won)
            {
                user.winStreak = 0;
                if (m.userStatus == PlayerStatus.Lost && user.legendPlace == 0 && user.stars > s.protected_stars)
                    user.stars--;
                return;
            }
            user.winStreak++;
            if (user.legendPlace > 0)
                return;
            user.stars += user.winStreak >= s.win_series ? 2 : 1;
            if (user.stars > s.max_stars)
            {
                user.stars = s.max_stars;
                user.legendPlace = state.Users.Values.Count(u => u.legendPlace > 0) + 1;
                user.is_legend_achievement = true;
            }
        }

        public object FinishMatch(Call c)
        {
            var user = c.User();
            foreach (var m in user.matches.Where(m => !m.found && !m.cancelled))
                m.cancelled = true;
            var left = user.matches.Where(IsUnfinished).ToList();
            Check(left.Count > 0, 404, "No unfinished match");
            foreach (var m in left)
                CloseLeft(user, m);
            return null;
        }

        public object SetMatchDoubleReward(Call c)
        {
            var user = c.User();
            var m = UserMatch(user, c);
            Check(m.status == MatchStatus.Ended && m.userStatus == PlayerStatus.Won && !m.doubled, 409, "No reward to double");
            m.doubled = true;
            user.resources.silver += m.rewardSilver;
            return null;
        }
        #endregion

        #region game event
        private void CheckEvent(User user, Call c, bool byId)
        {
            Check(state.EventEnabled, 640, "No game event");
            Check(!byId || c.Int("gameEventId") == C.game_event.id, 404, "Unknown game event");
            if (user.eventId == C.game_event.id)
                return;
            user.eventId = C.game_event.id;
            user.eventPoints = user.eventWins = 0;
            user.eventRewardsGiven.Clear();
            user.eventItems.Clear();
        }

        public object GetGameEventCurrent(Call c)
        {
            var user = c.User();
            CheckEvent(user, c, false);
            var e = C.game_event;
            return new { game_event = new { e.id, e.type, points = user.eventPoints, date_start = Date(state.EventStart), date_end = Date(state.EventStart.AddDays(e.days)) } };
        }

        public object GetGameEventRewardInfos(Call c)
        {
            CheckEvent(c.User(), c, true);
            return new { rewards_info = C.game_event.rewards };
        }

        public object CreateGameEventItem(Call c)
        {
            var user = c.User();
            CheckEvent(user, c, true);
            var bosses = C.game_event.bosses.OrderBy(b => b.difficulty).ToList();
            var boss = bosses[Math.Min(user.eventWins, bosses.Count - 1)];
            var item = new EventItemState { id = state.NextId(), game_event_id = C.game_event.id, boss = boss, status = GameEventItemStatus.Play };
            user.eventItems.Add(item);
            return new { event_item = new { item.id, item.game_event_id, boss.reward_points, boss.difficulty, boss.price_continue_gold, boss.bot_info } };
        }

        private EventItemState EventItem(User user, Call c)
        {
            CheckEvent(user, c, false);
            return user.eventItems.Find(i => i.id == c.Int("gameEventItemId")) ?? throw new ApiError(404, "Unknown game event item");
        }

        public object SetGameEventItemResult(Call c)
        {
            var user = c.User();
            var item = EventItem(user, c);
            var status = (GameEventItemStatus)c.Int("status");
            Check(Enum.IsDefined(status), 400, "Bad status");
            Check(item.status == GameEventItemStatus.Play, 409, "The boss fight is over");
            SpendBoosts(user, c.Int("catchBoostUsed"), c.Int("cleanBoostUsed"), c.Int("shuffleBoostUsed"), c.Int("hintBoostUsed"));
            item.status = status;
            if (status == GameEventItemStatus.Won)
            {
                user.eventPoints += item.boss.reward_points;
                user.eventWins++;
            }
            return null;
        }

        public object ContinueGameEventItem(Call c)
        {
            var user = c.User();
            var item = EventItem(user, c);
            Check(item.status == GameEventItemStatus.Lost, 409, "The boss fight is not lost");
            Charge(user, ReceivedItemType.Gold, 0, item.boss.price_continue_gold);
            item.status = GameEventItemStatus.Play;
            return null;
        }

        public object GetGameEventRewards(Call c)
        {
            var user = c.User();
            CheckEvent(user, c, true);
            var reached = C.game_event.rewards.Where(r => r.need_points <= user.eventPoints && user.eventRewardsGiven.Add(r.id)).ToList();
            return new
            {
                rewards = reached.Select(r =>
                {
                    var given = state.GiveItem(user, r.received_item);
                    return new { r.id, game_event_id = C.game_event.id, r.need_points, received_item = r.received_item, skin_received_item = given as SkinItem };
                }).ToList()
            };
        }
        #endregion
    }
}
