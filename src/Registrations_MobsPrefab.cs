/*
 * Registers each summon creature prefab from the rd_armor bundle by walking SummonerRegistry.All
 * and calling PrefabManager once per definition.
 */
using ItemManager;

namespace Vikings_Summoner;

internal static class Registrations_MobsPrefab
{
    public static void RegisterMobsPrefab()
    {
        foreach (var def in SummonerRegistry.All.Values)
            RegisterSummon(def);
    }
    private static void RegisterSummon(SummonerRegistry.SummonDef def)
    {
        PrefabManager.RegisterPrefab("rd_armor", def.Prefab, "assets");
    }
}
