/*
 * Provides a registration entry point whose body does nothing when called.
 */
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class Registrations_Mobs_SpawnCost
    {
        internal static void Register()
        {
     
        }
    }
}
