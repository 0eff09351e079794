/*
 * Keeps a static register of every enabled summon, so other code can walk all loaded summons
 * through Active or map a Character, MonsterAI or Tameable back to its marker through TryGet.
 * Component references are cached in Awake, the marker is registered in OnEnable and removed in
 * OnDisable or OnDestroy. It also caches a localized hover name and looks up the owning player at
 * most about once per second.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vikings_Summoner
{
    public sealed class SummonerMarker : MonoBehaviour
    {
        private const float OwnerResolveInterval = 1f;

        /// <summary>
        /// The order of this list is not stable, because Unregister moves the last entry into the
        /// freed slot.
        /// </summary>
        internal static readonly List<SummonerMarker> Active = new List<SummonerMarker>();
        private static readonly Dictionary<Component, SummonerMarker> ByComponent = new Dictionary<Component, SummonerMarker>();

        internal Character Creature;
        internal ZNetView NView;
        internal MonsterAI AI;
        internal Tameable Tame;
        internal SummonerState State;
        internal SummonerInteract Interaction;

        /// <summary>
        /// This marker's position in Active, or -1 while it is not registered. It lets removal run
        /// without searching the list.
        /// </summary>
        private int _activeIndex = -1;
        private string _hoverName;
        private Player _ownerPlayer;
        private float _nextOwnerResolve;

        private void Awake()
        {
            Creature = GetComponent<Character>();
            NView = GetComponent<ZNetView>();
            AI = GetComponent<MonsterAI>();
            Tame = GetComponent<Tameable>();
            State = GetComponent<SummonerState>();
            Interaction = GetComponent<SummonerInteract>();
        }

        private void OnEnable()
        {
            // Stops a marker from being added twice.
            if (_activeIndex >= 0) return;

            _activeIndex = Active.Count;
            Active.Add(this);

            // Only components found in Awake are used as keys. A component added afterward cannot
            // be looked up.
            if (Creature != null) ByComponent[Creature] = this;
            if (AI != null) ByComponent[AI] = this;
            if (Tame != null) ByComponent[Tame] = this;
        }

        private void OnDisable()
        {
            Unregister();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// Swap-remove example: in [A, B, C], removing A moves C into slot 0 and leaves [C, B].
        /// When this marker is the last entry, it is swapped with itself and then removed.
        /// </summary>
        private void Unregister()
        {
            if (_activeIndex < 0) return;

            int lastIndex = Active.Count - 1;
            SummonerMarker last = Active[lastIndex];

            Active[_activeIndex] = last;
            last._activeIndex = _activeIndex;
            Active.RemoveAt(lastIndex);

            _activeIndex = -1;

            // ReferenceEquals is used because a destroyed Unity object compares equal to null, and
            // its key still has to be taken out of the dictionary.
            if (!ReferenceEquals(Creature, null)) ByComponent.Remove(Creature);
            if (!ReferenceEquals(AI, null)) ByComponent.Remove(AI);
            if (!ReferenceEquals(Tame, null)) ByComponent.Remove(Tame);
        }

        internal static bool TryGet(Component component, out SummonerMarker marker)
        {
            marker = null;
            if (ReferenceEquals(component, null)) return false;
            // The Unity bool check on marker rejects an entry whose marker has been destroyed.
            return ByComponent.TryGetValue(component, out marker) && marker;
        }

        internal ZDO GetZDO()
        {
            if (NView == null || !NView.IsValid()) return null;
            return NView.GetZDO();
        }

        /// <summary>
        /// The name is computed once and cached. It prefers the localized "$enemy_" key built from
        /// the prefab name.
        /// </summary>
        internal string GetHoverName()
        {
            if (_hoverName != null) return _hoverName;

            string prefabName = Utils.GetPrefabName(gameObject);
            if (!string.IsNullOrEmpty(prefabName))
                _hoverName = Localization.instance.Localize("$enemy_" + prefabName);
            else if (Creature != null && !string.IsNullOrEmpty(Creature.m_name))
                _hoverName = Localization.instance.Localize(Creature.m_name);
            else
                _hoverName = Localization.instance.Localize(gameObject.name);

            return _hoverName;
        }

        /// <summary>
        /// While the cached player is still alive, it is returned for up to one second. If it is
        /// missing or destroyed, the owner is looked up again on every call.
        /// </summary>
        internal Player ResolveOwnerPlayer()
        {
            float now = Time.time;
            if (_ownerPlayer && now < _nextOwnerResolve) return _ownerPlayer;

            _nextOwnerResolve = now + OwnerResolveInterval;
            ZDO zdo = GetZDO();
            _ownerPlayer = zdo != null ? SummonerOwnerIdentity.FindOwnerPlayer(zdo) : null;
            return _ownerPlayer;
        }

        internal string GetInteractionHoverText()
        {
            SummonerInteract interaction = Interaction;
            return interaction ? interaction.GetHoverText() : string.Empty;
        }
    }
}
