// The goods pages of the Menu scene as its file builds them (chest gallery and OpenChestWindow, store, drafts trade,
// ship gallery, ship info and skins, create/upgrade) for a player set up on the server stand-in started here (DataManager
// ends with what the server computed); and the rules they rest on (DataManager create/skins; the store's affordability
// branches are in the store test).
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Lanvedex;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace LigaPirata.Tests
{
    public class GoodsTests : TestWorld
    {
        public GoodsTests()
        {
            ComboBannerShowed(true);
        }

        private static new void Click(string path) { TestWorld.Click(path); Engine.Step(); }

        // A player who has done the tutorials, set up on the server, on to home.
        private GameServerStandIn.User Start(Action<GameServerStandIn.User> setup = null)
        {
            var user = KnownStart(u => { u.nickname = "Bob_5"; setup?.Invoke(u); });
            Assert.True(Home());
            return user;
        }

        // A page as its MenuController method opens it.
        private static void Show(string method, params object[] args)
        {
            CallMenu(method, args);
            Assert.True(Until(() => Ui.Find("PagePreloaderWindow") == null));
        }

        // The chest window shows a received item (plain, skin or draft).
        private static bool ItemShown() => Ui.FindAll("chestView/containerGO").Single().transform.Cast<Transform>().Any(t => t.gameObject.activeSelf);

        // DataManager holds what the server computed.
        private void AgreesWithServer()
        {
            var r = ServerUser.resources;
            Assert.Equal((r.silver, r.gold, r.wood, r.iron, r.cotton), (DM.Silver, DM.Gold, DM.Wood, DM.Iron, DM.Cotton));
            Assert.Equal((r.boost_catch, r.boost_clean, r.boost_shuffle, r.boost_hint), (DM.CatchBoost, DM.CleanBoost, DM.ShuffleBoost, DM.HintBoost));
            Assert.Equal(ServerUser.drafts.OrderBy(d => d.Key), DM.Drafts.Select(d => KeyValuePair.Create(d.Key, d.Value.Count)).OrderBy(d => d.Key));
            Assert.Equal(ServerUser.chests.OrderBy(d => d.Key), DM.Chests.Select(d => KeyValuePair.Create(d.Key, d.Value.Count)).OrderBy(d => d.Key));
            Assert.Equal(ServerUser.skins.Select(s => s.id).OrderBy(i => i), DM.Ships.Values.SelectMany(s => s.Skins.Keys).OrderBy(i => i));
        }

        [Fact]
        public void A_chest_dragged_onto_the_drop_area_opens_item_by_item_or_all_at_once_and_dragging_back_opens_nothing()
        {
            Start();
            Show("ShowGallaryChestsPage");
            var chestView = Ui.Find<Lanvedex.Menu.GallaryChests.ChestItemView>("ChestItemView");
            Assert.Equal(2, chestView.Count);
            Assert.Equal("Drag a chest here to open it", Text("DragArea/dragAreaText"));

            Mouse(0, -450, true);
            Mouse(0, 250, true);
            Assert.Equal(1, chestView.Count);
            Mouse(0, -450, true);
            Mouse(0, -450, false);
            Assert.Null(Ui.Find("OpenChestWindow"));
            Assert.Equal((2, 2, 2), (chestView.Count, DM.Chests[1].Count, ServerUser.chests[1]));

            for (int chest = 0; chest < 2; chest++)
            {
                var type = server.State.Catalog.ChestType(1);
                type.min_items = type.max_items = 4 - chest;   // the second gives 3 items: a count with no positions of its own
                Mouse(0, -450, true);
                Mouse(0, 250, true);
                Mouse(0, 250, false);
                Assert.True(Opened("OpenChestWindow/nextButton"));
                Assert.Equal(1 - chest, ServerUser.chests[1]);
                if (chest == 0)
                    for (int item = 2; item <= 5; item++)
                    {
                        Assert.True(Engine.RunUntil(() => !Ui.Find<Lanvedex.Window.OpenChest.ChestView>("chestView").IsAnimation, 3000));
                        Click("OpenChestWindow/nextButton");
                        if (item <= 4)
                            Assert.True(Engine.RunUntil(() => Text("countBgGO/countText") == item + "/4" && ItemShown(), 3000));
                    }
                else
                    Click("OpenChestWindow/skipButton");
                Assert.True(Opened("OpenChestWindow/closeButton"));
                Assert.Equal(4 - chest, Ui.FindAll("OpenChestWindow/panelTransform").Single().transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name != "chestView"));
                Engine.Step(30);
                Assert.False(ItemShown());
                Click("OpenChestWindow/closeButton");
                Assert.True(Closed("OpenChestWindow"));
                AgreesWithServer();
            }
            Assert.Equal(0, DM.Chests[1].Count);
            Assert.Null(Ui.Find("ChestItemView"));
            Assert.Equal("No chests yet. Win battles or visit the store!", Text("GallaryChestsPage/noChestsText"));
        }

        // Adds until the window's add button goes (the most the player can afford), then buys.
        private static int BuyMost()
        {
            while (Ui.Click("SelectCountWindow/addButton"))
                Engine.Step();
            int count = int.Parse(Text("SelectCountWindow/countText"));
            Click("SelectCountWindow/buyButton");
            return count;
        }

        // The product's card as the screen lists them ("ProductItemView/button#N").
        private static string Product(int id)
        {
            return "ProductItemView/button#" + (Ui.FindAll("ProductItemView").FindIndex(go => go.GetComponent<Lanvedex.Menu.Store.ProductItemView>().Key == id) + 1);
        }

        private void Bought(int productId, int count)
        {
            Assert.True(Until(() => ServerUser.productAmounts.GetValueOrDefault(productId) == count && Ui.Find("LoadingWindow") == null, 3000, 1));
            AgreesWithServer();
        }

        [Fact]
        public void Store_buys_gold_and_silver_goods_through_the_server_refuses_what_is_unaffordable_and_grants_nothing_unpaid()
        {
            Start(u => (u.resources.silver, u.resources.gold, u.resources.wood) = (500, 100, 150));
            Show("ShowStorePage");
            Click("SpecialProductItemView/button");
            Assert.True(Opened("ErrorWindow"));
            Assert.Equal(Localization.Instance.Get("error_purchase_failed"), Text("ErrorWindow/messageText"));
            Click("ErrorWindow/okButton");
            Assert.Equal((100, 0), (DM.Gold, ServerUser.productAmounts.Count));
            UnityEngine.Purchasing.StandIn.Billing.PayNextPurchase();
            Click("SpecialProductItemView/button");
            Bought(1, 1);
            Assert.Equal((200, 1), (DM.Gold, DM.Chests[2].Count));
            Assert.Equal(Localization.Instance.Get("store_product_purchased"), Text("SpecialProductItemView/donatePriceText"));
            Assert.False(Ui.Click("SpecialProductItemView/button"));

            Click("StoreTabButton#1");
            Assert.Equal(new[] { "300", "30", "80" }, Ui.FindAll("ProductItemView/priceText").Select(go => go.GetComponent<Text>().text));
            Click(Product(3));
            Assert.True(Opened("SelectCountWindow"));
            Assert.Equal(6, BuyMost());
            Bought(3, 6);
            Assert.Equal((20, 7), (DM.Gold, DM.Chests[2].Count));
            Assert.False(Ui.Click(Product(4)));

            Click("StoreTabButton#2");
            Click(Product(5));
            Assert.True(Opened("SelectCountWindow"));
            Assert.Equal("200", Text("SelectCountWindow/buyButton/buyButtonText"));
            Assert.Equal(2, BuyMost());
            Bought(5, 2);
            Assert.Equal((100, 350), (DM.Silver, DM.Wood));
            Assert.False(Ui.Click(Product(6)));
            Click(Product(12));
            Assert.True(Opened("MessageWindow/okButton"));
            Click("MessageWindow/okButton");
            Bought(12, 1);
            Assert.Equal((0, 1100), (DM.Gold, DM.Silver));
        }

        private static void Confirm()
        {
            Assert.True(Opened("MessageWindow/okButton"));
            Click("MessageWindow/okButton");
            Assert.True(Until(() => Ui.Find("LoadingWindow") == null && Ui.Find("MessageWindow") == null, 3000, 1));
        }

        private static void Page(string button, string page)
        {
            Click(button);
            Assert.True(OnPage(page));
        }

        [Fact]
        public void Drafts_trade_from_the_upgrade_page_buys_and_sells_by_the_prices_and_not_more_than_owned()
        {
            Start(u => u.resources.gold = 100);
            Show("ShowGallaryShipsPage");
            Page("ShipItemView/infoButton#1", "ShipInfoPage");
            Page("ShipInfoPage/UpgradeShipButton", "UpgradeShipPage");
            Page("UpgradeShipPage/draftsButton", "DraftsTradePage");
            Assert.Equal(new[] { "6", "0", "0" }, Ui.FindAll("DraftTabButton/countText").Select(go => go.GetComponent<Text>().text));

            Click("DraftsTradePage/addButton");
            Click("DraftsTradePage/addButton");
            Assert.Equal(("3", "15", "6"), (Text("DraftsTradePage/countText"), Text("buyButton/buyButtonText"), Text("sellButton/sellButtonText")));
            Click("DraftsTradePage/buyButton");
            Confirm();
            Assert.Equal((85, 9, "9"), (DM.Gold, DM.Drafts[1].Count, Text("DraftTabButton/countText#1")));
            AgreesWithServer();

            Click("DraftsTradePage/addButton");
            Click("DraftsTradePage/sellButton");
            Confirm();
            Assert.Equal((89, 7), (DM.Gold, DM.Drafts[1].Count));
            AgreesWithServer();

            for (int i = 1; i < 8; i++)
                Click("DraftsTradePage/addButton");
            Assert.False(Ui.Click("DraftsTradePage/sellButton"));
            Click("DraftTabButton#2");
            Assert.False(Ui.Click("DraftsTradePage/sellButton"));
            Assert.Equal((7, 0), (ServerUser.drafts[1], ServerUser.drafts[2]));
        }

        // The next answers of the server's dice (an upgrade succeeds below the ship's chance).
        private sealed class Dice : System.Random
        {
            private readonly Queue<double> rolls;
            public Dice(params double[] rolls) { this.rolls = new Queue<double>(rolls); }
            protected override double Sample() { return rolls.Count > 0 ? rolls.Dequeue() : 0.5; }
        }

        private void ShipPage(int shipNumber, string page)
        {
            Show("ShowGallaryShipsPage");
            Page("ShipItemView/infoButton#" + shipNumber, "ShipInfoPage");
            if (page == "UpgradeShipPage")
                Page("ShipInfoPage/UpgradeShipButton", page);
        }

        [Fact]
        public void Gallery_makes_another_built_ship_current_and_ship_info_applies_a_skin_and_sells_one_but_not_the_default()
        {
            ShipState brig = null;
            int rare = 0, epic = 0;
            var user = Start(u =>
            {
                brig = new ShipState { id = server.State.NextId(), type_id = 2, level = 1, skin_id = server.State.NewSkin(u, 4, false).id, type_skin_id = 4 };
                u.ships.Add(brig);
                rare = server.State.NewSkin(u, 2, true).id;
                epic = server.State.NewSkin(u, 3, true).id;
            });

            Show("ShowGallaryShipsPage");
            Click("ShipItemView/selectButton");
            Assert.True(Until(() => user.curr_ship_id == brig.id && Ui.Find("LoadingWindow") == null, 3000, 1));
            Assert.Equal(2, DM.CurrShip.Key);
            Assert.Single(Ui.FindAll("ShipItemView/selectButton"));
            Ui.Key("Escape");
            Assert.True(OnPage("HomePage"));
            Assert.Equal(ShipTypeResources.GetName(2, 1, 4), Text("HomePage/ShipNameText"));

            ShipPage(1, "ShipInfoPage");
            Assert.Equal(new[] { 3, 2, 1 }.Select(SkinTypeResources.GetNameQuotes), Ui.FindAll("SkinItemView/nameText").Select(go => go.GetComponent<Text>().text));
            Click("SkinItemView/button#2");
            Click("ShipInfoPage/applySkinButton");
            Assert.True(Until(() => user.ships[0].skin_id == rare && Ui.Find("LoadingWindow") == null, 3000, 1));
            Assert.Equal(rare, DM.Ships[1].CurrSkin.Id);

            Click("SkinItemView/button#1");
            Click("ShipInfoPage/sellSkinButton");
            int gold = DM.Gold;
            Confirm();
            Assert.Equal(gold + 25, DM.Gold);
            Assert.DoesNotContain(epic, DM.Ships[1].Skins.Keys);
            AgreesWithServer();
            Assert.Equal(2, Ui.FindAll("SkinItemView").Count);
            Click("SkinItemView/button#2");
            Assert.NotNull(Ui.Find("ShipInfoPage/applySkinButton"));
            Assert.Null(Ui.Find("ShipInfoPage/sellSkinButton"));

            ShipPage(1, "ShipInfoPage");
            Assert.Equal(new[] { 2, 1 }.Select(SkinTypeResources.GetNameQuotes), Ui.FindAll("SkinItemView/nameText").Select(go => go.GetComponent<Text>().text));
        }

        [Fact]
        public void Upgrade_page_creates_a_ship_upgrades_with_the_chance_spending_on_a_308_failure_and_stops_at_the_max_level()
        {
            var user = Start(u =>
            {
                u.resources.gold = u.resources.wood = u.resources.iron = u.resources.cotton = 1000;
                u.drafts[1] = 50;
                u.ships[0].level = 14;
            });

            ShipPage(2, "UpgradeShipPage");
            Assert.Equal(Localization.Instance.Get("button_create"), Text("upgradeButton/upgradeButtonText"));
            Assert.Equal(new[] { "200", "100", "60", "40", "10" }, new[] { "gold", "wood", "iron", "cotton", "draft" }.Select(t => Text("upgradePriceView/" + t + "Text")));
            Assert.False(Ui.Click("UpgradeShipPage/upgradeButton"));
            Page("UpgradeShipPage/draftsButton", "DraftsTradePage");
            Assert.Equal("10", Text("DraftsTradePage/countText"));
            Click("DraftsTradePage/buyButton");
            Confirm();
            Ui.Key("Escape");
            Assert.True(OnPage("UpgradeShipPage"));
            Click("UpgradeShipPage/upgradeButton");
            Confirm();
            Assert.True(Opened("UpgradeShipWindow/okButton"));
            Assert.Equal(Localization.Instance.Get("upgrade_ship_created"), Text("UpgradeShipWindow/titleText"));
            Assert.True(DM.Ships[2].IsCreated);
            Assert.Equal((720, 0), (DM.Gold, DM.Drafts[2].Count));
            AgreesWithServer();
            Click("UpgradeShipWindow/okButton");
            Assert.True(Closed("UpgradeShipWindow"));

            ShipPage(1, "UpgradeShipPage");
            server.State.Random = new Dice(0.9, 0.1);
            foreach (var (title, level) in new[] { ("upgrade_ship_fail", 14), ("upgrade_ship_success", 15) })
            {
                int gold = DM.Gold;
                Click("UpgradeShipPage/upgradeButton");
                Confirm();
                Assert.True(Opened("UpgradeShipWindow/okButton"));
                Assert.Equal(Localization.Instance.Get(title), Text("UpgradeShipWindow/titleText"));
                Assert.Equal((level, level, gold - 140), (DM.Ships[1].Level, user.ships[0].level, DM.Gold));
                AgreesWithServer();
                Click("UpgradeShipWindow/okButton");
                Assert.True(Closed("UpgradeShipWindow"));
            }
            Click("UpgradeShipPage/upgradeButton");
            Assert.True(Opened("MessageWindow/okButton"));
            Assert.Equal(Localization.Instance.Get("window_ship_level_max_message", Localization.Instance.Get("ship_type_name_1")), Text("MessageWindow/messageText"));
        }

        [Fact]
        public void DataManager_creates_a_ship_for_its_price_and_applies_adds_and_sells_skins()
        {
            var data = new DataManager();
            data.SetUserResources(new UserResources(0, 500, 300, 200, 100, 0, 0, 0, 0));
            data.SetDrafts(new Dictionary<int, Draft> { { 5, new Draft(new DraftType(5, 1, 1), 20) } });
            var ship = new Ship(new ShipType(2, 1, 100, 5, 1f, 1f, 0f, 7, 200, 55, 33, 17, 4));
            data.SetShips(new Dictionary<int, Ship> { { 2, ship } });
            var none = new E_SkinPropertyType[0];

            data.CreateShip(new ShipInfo(9, 2, 1, 70, 7), new Skin(70, new SkinType(7, E_SkinRarity.Normal, 1, 2, 0), none));
            Assert.True(ship.IsCreated);
            Assert.Equal((9, 70), (ship.Id, ship.CurrSkin.Id));
            Assert.Equal(new[] { 300, 245, 183, 67, 16 }, new[] { data.Gold, data.Wood, data.Iron, data.Cotton, data.Drafts[5].Count });

            var epic = new Skin(80, new SkinType(8, E_SkinRarity.Epic, 1, 2, 35), none);
            data.AddNewSkin(epic);
            Assert.True(epic.IsNew && ship.ContainsNewSkin());
            data.ApplySkin(epic);
            Assert.Equal(80, ship.CurrSkin.Id);
            data.ApplySkin(ship.Skins[70]);
            data.SellSkin(epic);
            Assert.Equal((335, 70), (data.Gold, ship.CurrSkin.Id));
            Assert.Equal(new[] { 70 }, ship.Skins.Keys);
        }
    }
}
