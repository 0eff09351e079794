namespace Vikings_Summoner;

/// <summary>Why a summon is removed; crosses the remove-owned-summons RPC as int.</summary>
internal enum SummonerRemovalReason
{
    Manual,
    LifetimeExpired,
    ProgressionLimit,
    OwnerIdentityFailed,
    OwnerDeath,
    OwnerTeleport,
    OwnerLogout,
    DeathCleanup
}
