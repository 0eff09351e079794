/*
 * Keeps an in-memory set of summon ZDOs keyed by ZDOID, so callers can list summons without
 * scanning every object. An entry is added when ZDOMan.AddIfPortal runs with a prefab hash that
 * SummonerZdoScan.IsSummonPrefab accepts, and removed when a destroyed ZDO is handled. The set is
 * rebuilt from m_objectsByID after Load and LoadChunks, and cleared on reset and shutdown. CopyTo
 * rechecks each entry as it reads, so entries that went stale between these hooks are dropped
 * rather than returned.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Vikings_Summoner
{
    internal static class SummonerZdoIndex
    {
            /// <summary>
            /// Static and shared across worlds, which is why the load, reset and shutdown hooks
            /// must clear or rebuild it.
            /// </summary>
            private static readonly Dictionary<ZDOID, ZDO> Summons = new Dictionary<ZDOID, ZDO>();
            private static readonly List<ZDOID> StaleBuffer = new List<ZDOID>();

            internal static void TryAdd(ZDO zdo, int prefabHash)
            {
                if (zdo == null) return;
                if (!SummonerZdoScan.IsSummonPrefab(prefabHash)) return;
                // Assigning by key means a repeated add for the same id replaces the entry instead
                // of throwing.
                Summons[zdo.m_uid] = zdo;
            }

            internal static void Remove(ZDOID uid)
            {
                Summons.Remove(uid);
            }

            internal static void Clear()
            {
                Summons.Clear();
            }

            internal static void Rebuild(ZDOMan man)
            {
                // Clearing before the null check means a missing manager leaves the index empty
                // rather than holding the previous world's ZDOs.
                Summons.Clear();
                if (man == null) return;

                foreach (ZDO zdo in man.m_objectsByID.Values)
                {
                    if (zdo == null) continue;
                    TryAdd(zdo, zdo.GetPrefab());
                }
            }

            internal static void CopyTo(List<ZDO> result)
            {
                // The caller's list is overwritten, not appended to.
                result.Clear();
                StaleBuffer.Clear();

                foreach (KeyValuePair<ZDOID, ZDO> pair in Summons)
                {
                    ZDO zdo = pair.Value;
                    // An entry is stale when its ZDO is null, reports a uid different from its
                    // key, is no longer valid, or now has a prefab that is not a summon.
                    if (zdo == null || zdo.m_uid != pair.Key || !zdo.IsValid() || !SummonerZdoScan.IsSummonPrefab(zdo.GetPrefab()))
                    {
                        StaleBuffer.Add(pair.Key);
                        continue;
                    }

                    result.Add(zdo);
                }

                // Removal waits until after the loop because changing a Dictionary while
                // enumerating it throws.
                for (int i = 0; i < StaleBuffer.Count; i++) Summons.Remove(StaleBuffer[i]);
                StaleBuffer.Clear();
            }
    }

        [HarmonyPatch(typeof(ZDOMan), nameof(ZDOMan.AddIfPortal))]
        internal static class ZDOMan_AddIfPortal_SummonIndex_Patch
        {
            private static void Postfix(ZDO zdo, int prefabHash)
            {
                SummonerZdoIndex.TryAdd(zdo, prefabHash);
            }
        }

        [HarmonyPatch(typeof(ZDOMan), nameof(ZDOMan.HandleDestroyedZDO))]
        internal static class ZDOMan_HandleDestroyedZDO_SummonIndex_Patch
        {
            private static void Postfix(ZDOID uid)
            {
                SummonerZdoIndex.Remove(uid);
            }
        }

        [HarmonyPatch(typeof(ZDOMan), nameof(ZDOMan.LoadChunks))]
        internal static class ZDOMan_LoadChunks_SummonIndex_Patch
        {
            private static void Postfix(ZDOMan __instance)
            {
                SummonerZdoIndex.Rebuild(__instance);
            }
        }

        [HarmonyPatch(typeof(ZDOMan), nameof(ZDOMan.Load))]
        internal static class ZDOMan_Load_SummonIndex_Patch
        {
            private static void Postfix(ZDOMan __instance)
            {
                SummonerZdoIndex.Rebuild(__instance);
            }
        }

        [HarmonyPatch(typeof(ZDOMan), nameof(ZDOMan.ResetBeforeLoad))]
        internal static class ZDOMan_ResetBeforeLoad_SummonIndex_Patch
        {
            private static void Postfix()
            {
                SummonerZdoIndex.Clear();
            }
        }

        [HarmonyPatch(typeof(ZDOMan), nameof(ZDOMan.ShutDown))]
        internal static class ZDOMan_ShutDown_SummonIndex_Patch
        {
            private static void Postfix()
            {
                SummonerZdoIndex.Clear();
            }
        }
}
