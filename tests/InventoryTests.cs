/*
 * Tests the Inventory singleton: how items stack and are spent, container opening, fuel use, car
 * drawings, the viewer with its filter and the sale that runs on entering the world map. Boot
 * gives each test a started game with its start-up modals closed and an empty inventory. Many
 * tests restart the game to check that the state was saved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DB.Enums;
using DB.Meta;
using DI;
using SaveData;
using UnityEngine;
using Xunit;

public class InventoryTests
{
    /// <summary>
    /// These are properties because a restart creates new service instances. A field set once would
    /// keep pointing at the previous game's objects.
    /// </summary>
    private static Inventory inventory => Inventory.instance;
    private static ContextOwner owner => DependencyInjector.Resolve<ContextOwner>();
    private static MoneyManager money => MoneyManager.instance;

    // A started game whose start-up windows are closed, with an empty inventory.
    private static void Boot()
    {
        GameBoot.Start();
        CloseModals();
        inventory.Clear();
    }

    private static void CloseModals()
    {
        // Each round runs two frames and confirms any open modal. At most five rounds are run, and
        // the loop stops as soon as no modal is open.
        for (int i = 0; i < 5; i++)
        {
            PlayerLoop.RunFrames(2, 0.02f);
            var modal = owner.Get<UIModalWindowContext>();
            if (modal == null)
            {
                return;
            }
            modal.OnOkClick();
        }
    }

    private static string ModalText()
    {
        return owner.Get<UIModalWindowContext>().message.text;
    }

    [Fact]
    public void ItemsStackAndComeBackTypedAfterRestart()
    {
        Boot();
        int moneyBefore = money.totalMoney;
        // Two adds of the same id stack into one item of 5. The 150 "soft" goes to the money total
        // and not to the item list, which leaves two items: the turbo parts and the booster.
        inventory.Add(InventoryUtils.Create("car_part_turbo_3", 2));
        inventory.Add(InventoryUtils.Create("car_part_turbo_3", 3));
        inventory.AddBooster(BoosterType.RPM, 2);
        inventory.Add(InventoryUtils.Create("soft", 150));

        Assert.Equal(5, inventory.GetCount("car_part_turbo_3"));
        Assert.Equal(2, inventory.Get().Count);
        Assert.Equal(moneyBefore + 150, money.totalMoney);
        Assert.Equal(2, inventory.GetNotSeensCount());
        inventory.MarkAllAsSeens();
        Assert.Equal(0, inventory.GetNotSeensCount());

        // the save keeps the types: a restart repairs nothing
        var log = new StringWriter();
        // Console output is captured only while Restart runs, so the check sees just the loading
        // messages. The old writer is put back afterwards.
        var console = System.Console.Out;
        System.Console.SetOut(log);
        GameBoot.Restart();
        System.Console.SetOut(console);
        Assert.DoesNotContain("Correct", log.ToString());
        Assert.Equal(0, inventory.GetNotSeensCount());
        // The test expects the id "car_part_turbo_3" to be found again by upgrade name and level
        // 3.
        var part = inventory.GetCarPart(UpgradeName.Turbo, 3);
        Assert.NotNull(part);
        Assert.Equal(5, part.count);
        Assert.True(inventory.HasBooster(BoosterType.RPM, 2));
        // Spending a booster takes one unit: 2 becomes 1.
        Assert.True(inventory.SpendBooster(BoosterType.RPM));
        Assert.Equal(1, inventory.GetBooster(BoosterType.RPM).count);
        Assert.Equal(moneyBefore + 150, money.totalMoney);
    }

    [Fact]
    public void RemovalToZeroDropsTheItemAndSpendIsRefusedWhenShort()
    {
        Boot();
        inventory.AddItems(new List<InventoryItem> { InventoryUtils.Create("fuel", 2), InventoryUtils.Create("booster_time", 1) });

        // Spending more than is held is refused and changes nothing, so the count stays 2.
        // Spending exactly the held amount removes the item altogether.
        Assert.False(inventory.Spend("fuel", 3));
        Assert.False(inventory.IsEnough("fuel", 3));
        Assert.Equal(2, inventory.GetCount(InventoryItemType.Fuel));
        Assert.True(inventory.Spend("fuel", 2));
        Assert.Null(inventory.GetItem("fuel"));
        Assert.False(inventory.HasItems(InventoryItemType.Fuel));

        // Removing the whole held amount of the last item leaves the inventory empty.
        inventory.Remove(InventoryUtils.Create("booster_time", 1));
        Assert.False(inventory.HasItems());
    }

    private static int PartsOfLevel(int level)
    {
        // Sums the counts of the items that ItemPredicate accepts for car parts of the given
        // upgrade level.
        return inventory.FindAll(item => item.ItemPredicate<InventoryItemCarPart>(part => part.upgradeLevel == level)).Sum(item => item.count);
    }

    [Fact]
    public void NewPlayerOpensTheStartingContainerOnce()
    {
        GameBoot.Start();
        CloseModals();
        var saves = DependencyInjector.Resolve<SaveDataProxy>().Get<InventorySaveData>();
        // The flag is set, and no container is left, so the starting container was opened during
        // the start.
        Assert.True(saves.startingContainerReceived);
        Assert.Equal(0, inventory.GetCount(InventoryItemType.Container));
        // each of the starting container's 3 drops is one unit (1 fuel, 1 booster, 10 gold, 500 coins, 3 level-3 or 2 level-4 parts);
        // the pre-pack's 5 drops (1 fuel, 1 booster, 300 coins, 2 level-3 parts) add at least one unit more
        int units = inventory.GetCount(InventoryItemType.Fuel) + inventory.GetCount(InventoryItemType.Booster) + money.totalGold / 10
            + (money.totalMoney + 499) / 500 + (PartsOfLevel(3) + 2) / 3 + PartsOfLevel(4) / 2;
        Assert.True(units > 3);

        // Item counts and cash are taken before the restart and must be equal after it, which
        // shows the starting container is not opened a second time.
        int count = inventory.GetCount(InventoryItemType.CarPart) + inventory.GetCount(InventoryItemType.Booster) + inventory.GetCount(InventoryItemType.Fuel);
        int cash = money.totalMoney + money.totalGold;
        GameBoot.Restart();
        CloseModals();
        Assert.Equal(count, inventory.GetCount(InventoryItemType.CarPart) + inventory.GetCount(InventoryItemType.Booster) + inventory.GetCount(InventoryItemType.Fuel));
        Assert.Equal(cash, money.totalMoney + money.totalGold);
    }

    [Fact]
    public void ContainersOpenIntoTheInventory()
    {
        Boot();
        inventory.Add(InventoryUtils.Create("container_2", 2));
        var container = (InventoryItemContainer)inventory.GetItem("container_2");
        Assert.Equal(ContainerType.Rare, container.containerType);
        // Both containers open at once, and the container item is gone afterwards. No drop may be
        // left unresolved: no "#" in its id and no type None.
        container.SilentOpenAll();
        Assert.Null(inventory.GetItem("container_2"));
        Assert.DoesNotContain(inventory.Get(), i => i.stringId.Contains("#") || i.type == InventoryItemType.None);
        Assert.True(inventory.HasItems() || money.totalGold > 0);
        inventory.Add(InventoryUtils.Create("container_2", 2));
        ((InventoryItemContainer)InventoryUtils.Create("container_2", 1)).SilentOpenAll();
        Assert.Equal(1, inventory.GetCount("container_2"));

        // the window counts each drop once, also when two drops stack (5 drops of 4 kinds: often fuel twice)
        for (int i = 0; i < 20; i++)
        {
            // Each round starts from an empty inventory and records money and gold, so the drops
            // of that round alone can be counted.
            inventory.Clear();
            int coins = money.totalMoney, gold = money.totalGold;
            inventory.Add(InventoryUtils.CreateContainer("container_prepack_5001_5"));
            inventory.GetItem("container_prepack_5001_5").Activate(owner);
            Assert.Null(inventory.GetItem("container_prepack_5001_5"));
            var lines = ModalText().Split('\n');
            Assert.Equal(5, lines.Length);
            // Each line ends in "x" followed by its count, for example "x2" gives 2. The shown
            // total must equal the item units plus the coins and gold gained.
            int shown = lines.Sum(line => int.Parse(line.Substring(line.LastIndexOf('x') + 1)));
            Assert.Equal(shown, inventory.Get().Sum(item => item.count) + money.totalMoney - coins + money.totalGold - gold);
            owner.Get<UIModalWindowContext>().OnOkClick();
        }

        // a container the data does not know is dropped by the next start
        inventory.Add(InventoryUtils.Create(InventoryItemType.Container, "container_99", 1));
        GameBoot.Restart();
        Assert.Null(inventory.GetItem("container_99"));
    }

    [Fact]
    public void UsingFuelRestoresOnePointUntilTheTankIsFull()
    {
        Boot();
        var fuel = DependencyInjector.Resolve<FuelService>();
        // Fuel drops by one and the game restarts, so the loaded game starts with a tank that is
        // not full.
        fuel.ChangeFuel(-1, false);
        GameBoot.Restart();
        CloseModals();
        fuel = DependencyInjector.Resolve<FuelService>();
        Assert.False(fuel.isFuelFull);
        inventory.Add(InventoryUtils.Create("fuel", 2));
        // The card comes from InventoryPools and is bound to the fuel item and the owner. The
        // first click uses one fuel (2 becomes 1) and fills the missing point.
        var card = InventoryPools.GetItem();
        card.Set(inventory.GetItem("fuel"), owner);

        card.OnClick();
        Assert.True(fuel.isFuelFull);
        Assert.Equal(1, inventory.GetCount("fuel"));

        // With a full tank the click is refused: the count stays 1, and the fuel-full message is
        // shown instead.
        card.OnClick();
        Assert.Equal(1, inventory.GetCount("fuel"));
        Assert.Equal(LocDB.Get("#ui_fuel_full_description"), ModalText());

        GameBoot.Restart();
        Assert.True(DependencyInjector.Resolve<FuelService>().isFuelFull);
    }

    [Fact]
    public void CarDrawingsGiveTheCarWhenAllAreCollected()
    {
        Boot();
        inventory.Add(InventoryUtils.Create("car_drawing_2", 3));
        inventory.GetItem("car_drawing_2").Activate(owner);
        // Three drawings are held, and the message reports 7 still missing, so car 2 needs 10 in
        // all.
        Assert.Equal(string.Format(LocDB.Get("#ui_car_drawings_missing_message"), 7), ModalText());
        Assert.False(CarServiceManager.IsCarOwned(2));

        inventory.Add(InventoryUtils.Create("car_drawing_2", 7));
        // With 3 + 7 = 10 drawings, activating them gives the car and uses up every drawing.
        inventory.GetItem("car_drawing_2").Activate(owner);
        Assert.True(CarServiceManager.IsCarOwned(2));
        Assert.Null(inventory.GetItem("car_drawing_2"));

        // drawings of an owned car are left to the auto sale
        inventory.Add(InventoryUtils.Create("car_drawing_2", 10));
        inventory.GetItem("car_drawing_2").Activate(owner);
        Assert.Equal(10, inventory.GetCount("car_drawing_2"));
    }

    [Fact]
    public void ViewerShowsSortedCardsAndFiltersByLevel()
    {
        Boot();
        inventory.AddItems(new List<InventoryItem>
        {
            InventoryUtils.Create("booster_rpm", 1),
            InventoryUtils.Create("car_part_ecu_2", 4),
            InventoryUtils.Create("car_part_ecu_3", 1),
            InventoryUtils.Create("car_drawing_1", 2),
            InventoryUtils.Create("fuel", 1),
        });
        // Fuel comes first, then drawings, then parts with the higher level before the lower one,
        // and the booster last.
        var sorted = inventory.GetSorted().ConvertAll(item => item.stringId);
        Assert.Equal(new[] { "fuel", "car_drawing_1", "car_part_ecu_3", "car_part_ecu_2", "booster_rpm" }, sorted);

        var viewer = Object.Instantiate(Resources.Load<InventoryItemsViewer>("UI/InventoryItemsViewer"));
        var filter = viewer.gameObject.AddComponent<InventoryFilter>();
        // Link builds one card per item, in the order given, so items[1] is the drawing card.
        viewer.Link(owner, inventory.GetSorted());
        Assert.Equal(5, viewer.items.Count);
        var drawingCard = (InventoryItemCard)viewer.items[1];
        // The badge shows held over required drawings: 2 of the 5 needed for car 1.
        Assert.Equal("2/5", drawingCard.countBadge.label.text);
        Assert.Equal("Falcon GT", drawingCard.nameBadge.label.text);

        // Only cards of level-2 items stay active. Inactive cards remain in the list.
        filter.SetFilterType(InventoryFilterType.Level2);
        var shown = new List<string>();
        foreach (var card in viewer.items)
        {
            if (card.GetTransform().gameObject.activeSelf)
            {
                shown.Add(card.GetStringId());
            }
        }
        Assert.Equal(new[] { "car_part_ecu_2" }, shown);

        // A count of 0 removes the booster's card, which takes the list from 5 cards to 4.
        viewer.ChangeItem(InventoryUtils.Create("booster_rpm", 0));
        Assert.Equal(4, viewer.items.Count);
    }

    [Fact]
    public void EnteringTheWorldMapSellsOldPartsAndOwnedCarDrawings()
    {
        Boot();
        int moneyBefore = money.totalMoney;
        // Car 1 is owned, so its drawings count as sellable.
        CarServiceManager.AddOwnedCar(1);
        inventory.AddItems(new List<InventoryItem>
        {
            InventoryUtils.Create("car_part_gearbox_1", 3),
            InventoryUtils.Create("car_part_clutch_2", 1),
            InventoryUtils.Create("car_part_clutch_3", 1),
            InventoryUtils.Create("car_drawing_1", 2),
        });

        States.Change<WorldMapState>();
        PlayerLoop.RunFrames(2, 0.02f);
        // The first entry sells only the parts: three level-1 gearboxes at 200 each and the
        // level-2 clutch at 500, 600 + 500 = 1100, which is the sum the modal reports. The level-3
        // clutch is kept.
        Assert.Equal(moneyBefore + 3 * 200 + 500, money.totalMoney);
        Assert.Contains("1100", ModalText());
        Assert.Equal(1, inventory.GetCount(InventoryItemType.CarPart));

        CloseModals();
        States.Change<WorldMapState>();
        PlayerLoop.RunFrames(2, 0.02f);
        // The drawings are sold on the next entry, at 300 each: 1100 + 600.
        Assert.Equal(moneyBefore + 1100 + 2 * 300, money.totalMoney);
        Assert.Null(inventory.GetItem("car_drawing_1"));
    }
}
