/*
 * Writes zero to two per-creature values kept under another mod's keys in a character's networked
 * ZDO. It does nothing if the character, its view or its ZDO is missing, and it swallows any
 * exception.
 */
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class Registrations_CLLC_NoAffixesOnSummons
    {
        private const string ZdoEffectKey = "CL&LC effect";
        private const string ZdoInfusionKey = "CL&LC infusion";

        internal static void TryStrip(Character ch)
        {
            try
            {
                if (ch == null)
                    return;
                var nview = ch.GetComponent<ZNetView>();
                if (!nview || !nview.IsValid())
                    return;
                var zdo = nview.GetZDO();
                if (zdo == null)
                    return;
                zdo.Set(ZdoEffectKey, 0);
                zdo.Set(ZdoInfusionKey, 0);
            }
            catch
            {
            }
        }
    }
}
