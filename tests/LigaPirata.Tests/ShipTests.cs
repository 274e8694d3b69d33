using System.Collections.Generic;
using Lanvedex;
using Xunit;

namespace LigaPirata.Tests
{
    public class ShipTests : FreshState
    {
        // gold 200, wood 55, cotton 33, iron 17, drafts 4 (of draft type 5)
        private static Ship NewShip(int? level)
        {
            var ship = new Ship(new ShipType(1, 2, 100, 5, 1f, 1f, 0f, 10, 200, 55, 33, 17, 4));
            if (level.HasValue)
                ship.SetShipInfo(new ShipInfo(9, 1, level.Value, 0, 10));
            return ship;
        }

        [Fact]
        public void Create_price_is_the_types_and_upgrade_price_grows_with_the_level()
        {
            Ship notCreated = NewShip(null);
            Assert.Equal(1, notCreated.Level);
            Assert.Equal(new[] { 200, 55, 33, 17, 4 }, new[] { notCreated.PriceCreateGold, notCreated.PriceCreateWood, notCreated.PriceCreateCotton, notCreated.PriceCreateIron, notCreated.PriceCreateDraft });
            Assert.Equal(new[] { 20, 5, 3, 1, 4 }, new[] { notCreated.PriceUpgradeGold, notCreated.PriceUpgradeWood, notCreated.PriceUpgradeCotton, notCreated.PriceUpgradeIron, notCreated.PriceUpgradeDraft });

            Ship level7 = NewShip(7);
            Assert.Equal(200, level7.PriceCreateGold);
            // floor(base * level * 0.1); drafts: base + that
            Assert.Equal(new[] { 140, 38, 23, 11, 6 }, new[] { level7.PriceUpgradeGold, level7.PriceUpgradeWood, level7.PriceUpgradeCotton, level7.PriceUpgradeIron, level7.PriceUpgradeDraft });
        }

        [Theory]
        [InlineData(4, 1f)]
        [InlineData(5, 0.75f)]
        [InlineData(10, 0.65f)]
        [InlineData(15, 0.5f)]
        [InlineData(20, 0.45f)]
        [InlineData(25, 0.35f)]
        public void Upgrade_chance_falls_by_level(int level, float chance)
        {
            Assert.Equal(chance, NewShip(level).ChanceUpgrade);
        }

        [Fact]
        public void An_upgrade_charges_the_current_levels_price_and_raises_the_level_only_on_success()
        {
            var data = new DataManager();
            data.SetUserResources(new UserResources(0, 1000, 1000, 1000, 1000, 0, 0, 0, 0));
            data.SetDrafts(new Dictionary<int, Draft> { { 5, new Draft(new DraftType(5, 1, 1), 20) } });
            Ship ship = NewShip(7);

            data.UpgradeShip(ship, false);
            Assert.Equal(7, ship.Level);
            Assert.Equal(new[] { 860, 962, 977, 989, 14 }, new[] { data.Gold, data.Wood, data.Cotton, data.Iron, data.Drafts[5].Count });

            data.UpgradeShip(ship, true);
            Assert.Equal(8, ship.Level);
            Assert.Equal(new[] { 720, 924, 954, 978, 8 }, new[] { data.Gold, data.Wood, data.Cotton, data.Iron, data.Drafts[5].Count });
        }
    }
}
