using ItemManager;

namespace Vikings_Summoner
{
    /// <summary>
    /// Registers each summon prefab with ItemManager's PrefabManager.
    /// </summary>
    internal static class SummonerPrefabs
    {
        public static void Register()
        {
            // Only summons already added to the registry are registered. All of them load from the
            // same "rd_armor" bundle.
            foreach (var summon in SummonerRegistry.All.Values)
                PrefabManager.RegisterPrefab("rd_armor", summon.Prefab, "assets");
        }
    }
}
