/*
 * Looks up a game object's network view and ZDO, a creature's prefab name through the prefab id
 * stored in its ZDO, a prefab by name through ZNetScene, and an item's drop prefab name. Each
 * lookup returns false when its input, the scene or a lookup result is missing.
 */
using UnityEngine;

namespace Vikings_Summoner;

/// <summary>Runtime lookups of prefab names, prefabs and ZDOs through ZNetScene.</summary>
internal static class SummonerLookup
{
    internal static bool TryGetZdo(GameObject go, out ZNetView view, out ZDO zdo)
    {
        view = go ? go.GetComponent<ZNetView>() : null;
        // The view stays set even when it is invalid, so a false result can still hand back a
        // view.
        zdo = view != null && view.IsValid() ? view.GetZDO() : null;
        return zdo != null;
    }

    internal static bool TryGetPrefabNameFromZdo(BaseAI ai, out string prefabName)
    {
        prefabName = string.Empty;
        if (!ai || ZNetScene.instance == null || !TryGetZdo(ai.gameObject, out _, out var zdo)) return false;

        var prefab = ZNetScene.instance.GetPrefab(zdo.GetPrefab());
        if (!prefab) return false;

        prefabName = prefab.name;
        return true;
    }

    internal static bool TryGetPrefabByName(string prefabName, out GameObject prefab)
    {
        prefab = null;
        if (string.IsNullOrWhiteSpace(prefabName) || ZNetScene.instance == null) return false;

        prefab = ZNetScene.instance.GetPrefab(prefabName);
        return prefab;
    }

    internal static bool TryGetDropPrefabName(ItemDrop.ItemData item, out string prefabName)
    {
        prefabName = string.Empty;
        if (item == null || !item.m_dropPrefab) return false;

        prefabName = Utils.GetPrefabName(item.m_dropPrefab.name);
        return !string.IsNullOrEmpty(prefabName);
    }
}
