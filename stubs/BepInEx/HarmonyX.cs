// Stand-in for what BepInEx's HarmonyX adds to Harmony's API: PatchAll of one type (with its nested types).
using System;
using System.Linq;
using System.Reflection;

namespace HarmonyLib
{
    public static class HarmonyXExtensions
    {
        public static void PatchAll(this Harmony harmony, Type type)
        {
            foreach (Type t in new[] { type }.Concat(type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic)))
                if (t.GetCustomAttributes<HarmonyPatch>().Any()) harmony.CreateClassProcessor(t).Patch();
        }
    }
}
