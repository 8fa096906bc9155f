using System;
using DI;
using SaveData;
using UnityEngine;

/// <summary>
/// Holds gold and money in the saved money data, cached after the first access. Every change is
/// saved, logged and announced with the new total.
/// </summary>
public class MoneyManager
{
    /// <summary>
    /// Set by Main at startup and also registered with the injector.
    /// </summary>
    public static MoneyManager instance { get; set; }

    public event Action<int> OnGoldChanged;
    public event Action<int> OnMoneyChanged;

    private MoneySaveData m_saves;

    private MoneySaveData saves
    {
        get { return m_saves ?? (m_saves = DependencyInjector.Resolve<SaveDataProxy>().Get<MoneySaveData>()); }
    }

    public int totalGold
    {
        get { return saves.gold; }
    }

    public int totalMoney
    {
        get { return saves.money; }
    }

    public void AddMoney(int amount)
    {
        saves.money += amount;
        saves.Save();
        Debug.Log("[Money] money " + amount + ", total " + saves.money);
        OnMoneyChanged.Call(saves.money);
    }

    public void AddGold(int amount)
    {
        saves.gold += amount;
        saves.Save();
        Debug.Log("[Money] gold " + amount + ", total " + saves.gold);
        OnGoldChanged.Call(saves.gold);
    }

    public bool SubMoney(int amount)
    {
        // Short funds change nothing and return false. Example: with money 100, SubMoney(120)
        // fails, while SubMoney(30) leaves 70 and raises OnMoneyChanged(70).
        if (saves.money < amount)
        {
            return false;
        }
        AddMoney(-amount);
        return true;
    }

    public bool SubGold(int amount)
    {
        if (saves.gold < amount)
        {
            return false;
        }
        AddGold(-amount);
        return true;
    }
}
