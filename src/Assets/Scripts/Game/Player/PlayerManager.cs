/*
 * Holds the player's level and experience in the saved player data, resolved anew on each access.
 */
using DI;
using SaveData;
using UnityEngine;

public class PlayerManager
{
    private PlayerSaveData save
    {
        get { return DependencyInjector.Resolve<SaveDataProxy>().Get<PlayerSaveData>(); }
    }

    public int level
    {
        get { return save.level; }
    }

    public void AddExperience(int amount)
    {
        // Added, saved at once and logged; the level is not touched here.
        save.experience += amount;
        save.Save();
        Debug.Log("[PlayerManager] experience +" + amount + " = " + save.experience);
    }
}
