/*
 * Car drawing and car part helpers over the Inventory. They obtain a car by spending its drawings,
 * turn part stacks or owned-car drawing stacks into money, and read counts from car and upgrade
 * records. A car's drawing stack is keyed by CAR_DRAWING_PREFIX plus the car id, and the number
 * needed comes from PlayerCarMetaGrom.drawingsCount.
 */
using System.Collections.Generic;
using DB;
using DB.Meta;
using DI;

public static class CarDrawingsAndPartsUtils
{
    private const int OWNED_CAR_DRAWING_COMPENSATION = 300;

    private static PlayerCarMetaGrom FindCar(int carId)
    {
        return DependencyInjector.Resolve<BaseModel>().FindById<PlayerCarMetaGrom>(carId);
    }

    private static string GetDrawingStringId(int carId)
    {
        return InventoryIDs.CAR_DRAWING_PREFIX + carId;
    }

    // drawings of an owned car are compensated by the auto sale on the world map
    public static void TryGetCar(ContextOwner owner, int carId)
    {
        if (CarServiceManager.IsCarOwned(carId))
        {
            return;
        }
        int required = GetDrawingsMaxCount(carId);
        int missing = required - Inventory.instance.GetCount(GetDrawingStringId(carId));
        // Reports how many drawings are still missing, so 10 required and 7 held gives 3, and
        // takes nothing.
        if (missing > 0)
        {
            UIModalWindowContext.ShowFormat(owner, "#ui_car_drawings_missing_title", "#ui_car_drawings_missing_message", "#ui_ok", null, missing);
            return;
        }
        // Exactly the required count is spent before the car is added, so extra drawings stay in
        // the inventory.
        Inventory.instance.Spend(GetDrawingStringId(carId), required);
        CarServiceManager.AddOwnedCar(carId);
        UIModalWindowContext.ShowFormat(owner, "#ui_car_received_title", "#ui_car_received_message", "#ui_ok", null, GetCarName(carId));
    }

    public static int ConvertAllPartsToCash(int partLevel, int cashbackPerPart)
    {
        var parts = Inventory.instance.FindAll(item => item.ItemPredicate<InventoryItemCarPart>(part => part.upgradeLevel == partLevel));
        return ConvertToCash(parts, cashbackPerPart);
    }

    public static int GetOwnedCarDrawingCompensation()
    {
        return OWNED_CAR_DRAWING_COMPENSATION;
    }

    public static int ConvertAllOwnedDrawingsToCash(int compensationPerDrawing)
    {
        var drawings = Inventory.instance.FindAll(item => item.ItemPredicate<InventoryItemCarDrawing>(drawing => CarServiceManager.IsCarOwned(drawing.carId)));
        return ConvertToCash(drawings, compensationPerDrawing);
    }

    private static int ConvertToCash(List<InventoryItem> items, int cashPerItem)
    {
        int count = 0;
        // Counts units, not stacks: stacks of 3 and 2 at 300 per item add 1500 money, and the
        // return value is the unit count, 5.
        items.ForEach(item => count += item.count);
        Inventory.instance.RemoveItems(items);
        if (count > 0)
        {
            MoneyManager.instance.AddMoney(count * cashPerItem);
        }
        return count;
    }

    public static string GetCarName(int carId)
    {
        var car = FindCar(carId);
        return car != null ? car.name : string.Empty;
    }

    public static int GetDrawingsMaxCount(int carId)
    {
        var car = FindCar(carId);
        // A missing car gives 0, which IsCollected treats as not collected.
        return car != null ? car.drawingsCount : 0;
    }

    public static bool IsCollected(int carId)
    {
        int required = GetDrawingsMaxCount(carId);
        return required > 0 && Inventory.instance.GetCount(GetDrawingStringId(carId)) >= required;
    }

    public static int GetCarPartsRequiredCount(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        // Reads partsCount from the base data of the upgrade for that type, level and car.
        return UpgradeService.instance.GetUpgradeByLevel<IUpgrade>(upgradeType, upgradeLevel, carId).baseUpgradeData.partsCount;
    }

    public static int GetHalfPartsCount(int requiredCount)
    {
        // Rounds up: 5 gives 3 and 4 gives 2.
        return (requiredCount + 1) / 2;
    }
}
