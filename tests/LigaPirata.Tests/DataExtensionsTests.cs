using System.Linq;
using Lanvedex;
using Xunit;
using R = Lanvedex.Network.Response;

namespace LigaPirata.Tests
{
    public class DataExtensionsTests : FreshState
    {
        [Fact]
        public void Ships_come_from_all_ship_types_with_their_own_skins_and_the_current_skin()
        {
            var shipTypes = Body<R.ShipTypesBody>(@"{data:{ship_types:[
                {id:1,stars:2,draft_type_id:5,hp:120,def_type_skin_id:10,price_create_gold:100,price_create_wood:200,price_create_cotton:300,price_create_iron:400,price_create_draft:6},
                {id:2,stars:3,draft_type_id:6,hp:150,def_type_skin_id:20}]}}").data.ship_types.ToShipTypes();
            var skinTypes = Body<R.SkinTypesBody>(@"{data:{skin_types:[
                {id:10,rarity:1,group_id:1,type_ship_id:1,price_sell_gold:7},{id:11,rarity:2,group_id:1,type_ship_id:1},{id:20,rarity:3,group_id:2,type_ship_id:2}]}}").data.skin_types.ToSkinTypes();
            var gallery = Body<R.UserGalleryBody>(@"{data:{curr_ship_id:31,drafts:[],
                ships:[{id:31,type_id:1,level:3,skin_id:102,type_skin_id:11}],
                skins:[{id:101,type_id:10,first_property:2},{id:102,type_id:11,first_property:4,second_property:0,third_property:8},{id:201,type_id:20}]}}").data;

            var ships = gallery.ships.CreateShips(gallery.skins, shipTypes, skinTypes);

            Ship created = ships[1];
            Assert.True(created.IsCreated);
            Assert.Equal(new[] { 31, 3, 2, 120, 5, 10 }, new[] { created.Id, created.Level, created.Stars, created.GetHp(1), created.DraftTypeId, created.DefaultSkinTypeId });
            Assert.Equal(new[] { 100, 200, 300, 400, 6 }, new[] { created.PriceCreateGold, created.PriceCreateWood, created.PriceCreateCotton, created.PriceCreateIron, created.PriceCreateDraft });
            Assert.Equal(new[] { 101, 102 }, created.Skins.Keys.OrderBy(k => k));
            Assert.Equal(102, created.CurrSkin.Id);
            Assert.Equal(new[] { (E_SkinPropertyType)4, (E_SkinPropertyType)8 }, created.CurrSkin.PropertyTypes);
            Skin first = created.Skins[101];
            Assert.Equal((E_SkinRarity.Rare, 10, 1, 7), (first.Rarity, first.TypeId, first.ShipTypeId, first.PriceSellGold));

            Ship notCreated = ships[2];
            Assert.False(notCreated.IsCreated);
            Assert.Equal(1, notCreated.Level);
            Assert.Null(notCreated.CurrSkin);
            Assert.Equal(new[] { 201 }, notCreated.Skins.Keys);
            Assert.Empty(notCreated.Skins[201].PropertyTypes);
        }

        [Fact]
        public void Chests_come_from_all_chest_types_with_the_users_counts()
        {
            var chestTypes = Body<R.ChestTypesBody>("{data:{chest_types:[{id:1},{id:2},{id:3}]}}").data.chest_types.ToChestTypes();
            var chests = Body<R.UserChestsBody>("{data:{chests:[{type_id:1,count:2},{type_id:3,count:1}]}}").data.chests.CreateChests(chestTypes);

            Assert.Equal(new[] { 2, 0, 1 }, new[] { chests[1].Count, chests[2].Count, chests[3].Count });
            var data = new DataManager();
            data.SetChests(chests);
            Assert.Equal(3, data.GetCountChests());
        }

        [Fact]
        public void Products_keep_price_currency_amounts_and_items()
        {
            var products = Body<R.ProductsBody>(@"{data:{products:[
                {id:5,price:2.5,currency:1,discount:0.2,app_store_product_id:'a',google_play_product_id:'g',is_consumable:true,current_amount:1,max_amount:3,group_id:1,sort:2,
                 received_items:[{type:0,type_id:0,count:100},{type:6,type_id:4,count:2}]}]}}").data.products.ToProducts();

            Product product = products[5];
            Assert.Equal((2.5f, E_CurrencyType.Gold, 0.2f, "a", "g", true), (product.Price, product.CurrencyType, product.Discount, product.AppStoreProductId, product.GooglePlayProductId, product.IsConsumable));
            Assert.Equal(new[] { 1, 3, 1, 2 }, new[] { product.Amount, product.AmountMax, product.Group, product.Sort });
            Assert.Equal(new[] { (E_ReceivedItemType.Silver, 0, 100), (E_ReceivedItemType.Draft, 4, 2) }, product.ReceivedItems.Select(i => (i.Type, i.TypeId, i.Count)));
        }

        [Fact]
        public void Daily_quests_keep_their_task_and_reward_and_complete_at_the_task_value()
        {
            var quests = Body<R.DailyQuestsBody>(@"{data:{change_available:true,daily_quests:[
                {id:7,type:1,group_id:2,task_value:5,current_value:3,received_item:{type:1,type_id:0,count:50}},
                {id:8,type:1,group_id:3,task_value:5,current_value:5,received_item:{type:1,type_id:0,count:50}}]}}").data.daily_quests.ToDailyQuests();

            DailyQuest quest = quests[7];
            Assert.Equal((E_DailyQuestType.WIN_MATCHES, 2, 5, 3), (quest.Type, quest.Group, quest.TaskValue, quest.CurrentValue));
            Assert.Equal((E_ReceivedItemType.Gold, 50), (quest.ReceivedItem.Type, quest.ReceivedItem.Count));

            quest.AddCurrentValue(1);
            Assert.False(quest.IsComplete);
            quest.AddCurrentValue(4);
            Assert.Equal(5, quest.CurrentValue);
            Assert.True(quest.IsComplete && quest.NeedSync);
            Assert.True(quests[8].IsComplete);   // saved as done
        }
    }
}
