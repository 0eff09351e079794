/*
 * Holds an EffectList that starts out empty, so it is never null.
 */
using UnityEngine;

namespace Vikings_Summoner
{
    public sealed class SummonerVfxProfile : MonoBehaviour
    {
        public EffectList UnSummonEffect = new EffectList();
    }
}
