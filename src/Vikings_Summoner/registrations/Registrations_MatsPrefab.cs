using ItemManager;

namespace Vikings_Summoner;

internal static class Registrations_MobsPrefab
{
    public static void RegisterMobsPrefab()
    {
        Mob_Registry.Init();

        foreach (var def in Mob_Registry.All.Values)
            RegisterSummon(def);
    }
    private static void RegisterSummon(Mob_Registry.SummonDef def)
    {
        PrefabManager.RegisterPrefab("rd_armor", def.Prefab, "assets");
    }
}
