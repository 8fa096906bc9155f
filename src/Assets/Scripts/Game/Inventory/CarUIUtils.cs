using DB.Enums;
using UnityEngine;

public static class CarUIUtils
{
    public static Sprite GetIcon(CarIconType iconType, int carId)
    {
        // Loads a sprite such as Cars/<iconType>/car_7; Resources.Load gives null when it is
        // absent.
        return Resources.Load<Sprite>("Cars/" + iconType + "/car_" + carId);
    }
}
