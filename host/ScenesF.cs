using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>F: the balance data loaders, kept across scenes once loaded.</summary>
        private static void BuildGameData()
        {
            new GameObject("LoadJsonUpgrade").AddComponent<LoadJsonUpgrade>();
            new GameObject("LoadJsonUpgradeItem").AddComponent<LoadJsonUpgradeItem>();
        }
    }
}
