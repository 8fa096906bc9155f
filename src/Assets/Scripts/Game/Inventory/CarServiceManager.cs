/*
 * Answers car ownership from the saved owned-car ids and filters the car catalogue held in
 * BaseModel. Both properties resolve their source again on every access, so each call sees the
 * current save and data.
 */
using System.Collections.Generic;
using DB;
using DB.Meta;
using DI;
using SaveData;
using UnityEngine;

public static class CarServiceManager
{
    private static OwnedCarsSaveData saves
    {
        get { return DependencyInjector.Resolve<SaveDataProxy>().Get<OwnedCarsSaveData>(); }
    }

    private static List<PlayerCarMetaGrom> cars
    {
        get { return DependencyInjector.Resolve<BaseModel>().QueryAll<PlayerCarMetaGrom>(); }
    }

    public static bool IsCarOwned(int carId)
    {
        return saves.ownedCarIds.Contains(carId);
    }

    public static void AddOwnedCar(int carId)
    {
        // Checked first so a car is never added to the save or logged twice.
        if (!IsCarOwned(carId))
        {
            saves.Add(carId);
            Debug.Log("[Cars] car " + carId + " owned");
        }
    }

    public static PlayerCarMetaGrom GetFirstAvailableCar(int stageId)
    {
        // The first catalogue car of that stage, or null when none matches.
        return cars.Find(car => car.stageId == stageId);
    }

    public static List<int> GetAvailableCarIds(int level, bool onlyNotOwned)
    {
        // Example: cars 1 and 2 at level 3, with car 2 owned, give [1, 2], or [1] when
        // onlyNotOwned is true.
        return cars.FindAll(car => car.level == level && !(onlyNotOwned && IsCarOwned(car.id))).ConvertAll(car => car.id);
    }
}
