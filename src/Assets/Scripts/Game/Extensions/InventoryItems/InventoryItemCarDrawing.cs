/*
 * An inventory entry for a car drawing: the car id taken from the string id drives both activation
 * and the big car icon.
 */
using DB.Enums;
using UnityEngine;

public class InventoryItemCarDrawing : InventoryItem 
{
    public int carId;

    public InventoryItemCarDrawing()
    {
        type = InventoryItemType.CarDrawing;
    }

    public InventoryItemCarDrawing(string stringId, int count)
    {
        type = InventoryItemType.CarDrawing;
        this.count = count;
        this.stringId = stringId;
        // "car_drawing_7" gives 7; an id not in that form gives -1.
        carId = InventoryUtils.GetCarId(stringId);
    }

    public override void Activate(ContextOwner owner) 
    {
        CarDrawingsAndPartsUtils.TryGetCar(owner, carId);
    }
    public override Sprite GetIcon()
    {
        return CarUIUtils.GetIcon(CarIconType.Big, carId);
    }
}
