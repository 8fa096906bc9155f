/*
 * Saves one Node per car and upgrade type, holding its level and state, plus the ids of owned
 * mechanics.
 */
using System.Collections.Generic;
using DB.Meta;
using DI;

namespace SaveData
{
    public class UpgradesSaveData
    {
        public class Node
        {
            public int carId;
            public UpgradeName type;
            public int level;
            public CarUpgradeState state;
        }

        public List<Node> upgrades = new List<Node>();
        public List<int> ownedMechanics = new List<int>();

        public void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
