/*
 * Tracks fuel as the amount spent below the global maximum, so current fuel is maxFuel minus
 * spent. Raising the maximum therefore raises current fuel too.
 */
using DG.Tweening;
using DI;
using SaveData;
using UnityEngine;

public class FuelService
{
    private FuelSaveData m_saves;

    private FuelSaveData saves
    {
        get { return m_saves ?? (m_saves = DependencyInjector.Resolve<SaveDataProxy>().Get<FuelSaveData>()); }
    }

    public int maxFuel
    {
        get { return DB.Globals.GlobalParams.instance.fuel.maxFuel; }
    }

    public int fuel
    {
        get { return maxFuel - saves.spentFuel; }
    }

    public bool isFuelFull
    {
        get { return fuel >= maxFuel; }
    }

    public void ChangeFuel(int delta, bool allowOverMax)
    {
        // Fuel never goes below zero.
        int newFuel = Mathf.Max(0, fuel + delta);
        if (!allowOverMax)
        {
            // Without allowOverMax the cap is max(fuel, maxFuel). With a maximum of 10, fuel 8
            // plus 5 gives 10, and fuel 12 plus 3 stays 12.
            newFuel = Mathf.Min(newFuel, Mathf.Max(fuel, maxFuel));
        }
        // Fuel above the maximum is stored as negative spent fuel.
        saves.spentFuel = maxFuel - newFuel;
        saves.Save();
        Debug.Log("[Fuel] " + fuel + "/" + maxFuel);
    }

    public static void PlayFuelIncrementEffect(RectTransform target)
    {
        target.localScale = Vector3.one * 1.3f;
        target.DOScale(1f, 0.3f);
    }
}
