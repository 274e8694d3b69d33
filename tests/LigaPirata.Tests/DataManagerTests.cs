using System.Collections.Generic;
using System.Linq;
using Lanvedex;
using Xunit;
using R = Lanvedex.Network.Response;

namespace LigaPirata.Tests
{
    public class DataManagerTests : FreshState
    {
        private static DataManager WithResources(int silver, int gold, int catchBoost = 0, int cleanBoost = 0, int shuffleBoost = 0, int hintBoost = 0)
        {
            var data = new DataManager();
            data.SetUserResources(new UserResources(silver, gold, 0, 0, 0, catchBoost, cleanBoost, shuffleBoost, hintBoost));
            return data;
        }

        [Fact]
        public void Each_boost_is_used_from_its_own_count_and_not_at_zero()
        {
            var data = WithResources(0, 0, catchBoost: 1, cleanBoost: 2, shuffleBoost: 3, hintBoost: 4);
            foreach (E_BoostType boost in new[] { E_BoostType.Catch, E_BoostType.Clean, E_BoostType.Shuffle, E_BoostType.Hint })
                data.UseBoost(boost);

            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { E_BoostType.Catch, E_BoostType.Clean, E_BoostType.Shuffle, E_BoostType.Hint }.Select(data.GetBoost));
            Assert.False(data.CanUseBoost(E_BoostType.Catch));
            Assert.True(data.CanUseBoost(E_BoostType.Clean));
        }

        [Fact]
        public void Buying_and_selling_drafts_moves_gold_by_the_draft_type_prices()
        {
            var data = WithResources(0, 100);
            data.SetDrafts(new Dictionary<int, Draft> { { 1, new Draft(new DraftType(1, 10, 4), 5) }, { 2, new Draft(new DraftType(2, 30, 12), 0) } });

            data.BuyDraft(2, 3);
            Assert.Equal(10, data.Gold);
            Assert.Equal(3, data.Drafts[2].Count);

            data.SellDraft(1, 2);
            Assert.Equal(18, data.Gold);
            Assert.Equal(3, data.Drafts[1].Count);
        }

        [Fact]
        public void Opening_a_chest_applies_what_the_server_gave_and_uses_up_the_chest()
        {
            var data = WithResources(10, 10);
            data.SetChestTypes(new Dictionary<int, ChestType> { { 1, new ChestType(1) }, { 2, new ChestType(2) } });
            data.SetChests(new Dictionary<int, Chest> { { 1, new Chest(new ChestType(1), 2) }, { 2, new Chest(new ChestType(2), 0) } });
            data.SetDrafts(new Dictionary<int, Draft> { { 4, new Draft(new DraftType(4, 1, 1), 1) } });
            data.SetSkinTypes(new Dictionary<int, SkinType> { { 7, new SkinType(7, E_SkinRarity.Epic, 1, 3, 50) } });
            data.SetShips(new Dictionary<int, Ship> { { 3, new Ship(new ShipType(3, 1, 100, 4, 1, 1, 0, 7, 0, 0, 0, 0, 0)) } });
            // What GallaryChestsPage hands on: the open-chest body's items, skins first.
            var body = Body<R.UserOpenChestBody>(@"{code:0,data:{
                received_items:[{type:0,type_id:0,count:50},{type:1,type_id:0,count:5},{type:6,type_id:4,count:2},{type:5,type_id:2,count:1},{type:8,type_id:0,count:2}],
                skin_received_items:[{type:11,type_id:7,count:1,id:70,first_property:3,second_property:0,third_property:9}]}}");

            data.OpenChest(1, body.data.GetAllReceivedItems().ToReceivedItems());

            Assert.Equal(new[] { 1, 1 }, new[] { data.Chests[1].Count, data.Chests[2].Count });
            Assert.Equal(new[] { 60, 15, 3, 2 }, new[] { data.Silver, data.Gold, data.Drafts[4].Count, data.CleanBoost });
            Skin skin = data.Ships[3].Skins[70];
            Assert.True(skin.IsNew);
            Assert.Equal(new[] { (E_SkinPropertyType)3, (E_SkinPropertyType)9 }, skin.PropertyTypes);
        }

        [Fact]
        public void Buying_a_product_charges_its_currency_per_count_and_applies_its_items_each_time()
        {
            var data = WithResources(100, 100);
            var items = new[] { new ReceivedItem(E_ReceivedItemType.HintBoost, 0, 1), new ReceivedItem(E_ReceivedItemType.Wood, 0, 10) };
            var forSilver = new Product(1, "", "", 25, E_CurrencyType.Silver, 0, true, 0, 2, 1, 0, items);
            var forGold = new Product(2, "", "", 40, E_CurrencyType.Gold, 0, true, 0, 0, 0, 0, items);

            data.BuyProduct(forSilver, 2);
            Assert.Equal(new[] { 50, 100, 2, 20 }, new[] { data.Silver, data.Gold, data.HintBoost, data.Wood });
            Assert.False(forSilver.Available);

            data.BuyProduct(forGold, 1);
            Assert.Equal(new[] { 50, 60, 3, 30 }, new[] { data.Silver, data.Gold, data.HintBoost, data.Wood });
            Assert.True(forGold.Available);
        }
    }
}
