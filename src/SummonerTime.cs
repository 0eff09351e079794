/*
 * Reads the current time from ZNet's clock, or system UTC when no ZNet instance exists; NowTicks
 * returns that time as ticks.
 */
using System;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class SummonerTime
    {
        internal static DateTime Now()
        {
            return ZNet.instance != null ? ZNet.instance.GetTime() : DateTime.UtcNow;
        }

        internal static long NowTicks()
        {
            return Now().Ticks;
        }
    }
}
