/*
 * Shows a copy of a summon beside the character on the main menu preview, picked by which totem
 * the previewed character holds. After the menu builds its character preview, RebuildPreview reads
 * the player instance and its equipped items through reflection, maps the held totem to a menu
 * prefab name, loads that prefab from a loaded asset bundle, and places a physics-free clone
 * beside the player, snapped to the ground. The single _previewSummon slot is destroyed before
 * every rebuild, when the preview is cleared and when the menu object is destroyed, so at most one
 * clone exists at a time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class VS_MenuSummonPreview
    {
        private const string BundleName = "rd_armor";

        /// <summary>
        /// Every object in the clone is moved to layer 0, Unity's Default layer.
        /// </summary>
        private static readonly int PreviewLayer = 0;

        /// <summary>
        /// Offset in the player's local space: 2 units along its right axis and 2 units behind it
        /// (negative z), turned with the player's rotation.
        /// </summary>
        private static readonly Vector3 LocalOffset = new Vector3(2f, 0f, -2f);

        /// <summary>
        /// Keys are totem drop prefab names matched case-insensitively; a totem not listed here
        /// shows no preview.
        /// </summary>
        private static readonly Dictionary<string, string> TotemToMenuPrefabMap =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "RD_totem_inv_meadows", "RD_inv_skeleton_meadows_menu" },
                { "RD_totem_inv_bforest", "RD_inv_skeleton_bforest_menu" },
                { "RD_totem_inv_bforest_ghost", "RD_inv_ghost_bforest_menu" },
                { "RD_totem_inv_swamp", "RD_inv_draugr_swamp_menu" },
                { "RD_totem_inv_mountain", "RD_inv_draugr_mountain_menu" },
                { "RD_totem_inv_mountain_valkyrie", "RD_inv_valkyrie_mountain_menu" },
                { "RD_totem_inv_plains", "RD_inv_skeleton_plains_menu" },
                { "RD_totem_inv_plains_bear", "RD_inv_unbjorn_plains_menu" },
                { "RD_totem_inv_mistlands", "RD_inv_skeleton_mistlands_menu" },
                { "RD_totem_inv_ashlands", "RD_inv_skeleton_ashlands_menu" },
                { "RD_totem_inv_ashlands_mage", "RD_inv_skeleton_mage_ashlands_menu" }
            };

        /// <summary>
        /// Looked up once by name. If a field is not found, its info is null and the ?. reads below
        /// yield null, so no preview is built.
        /// </summary>
        private static readonly FieldInfo FI_PlayerInstance =
            AccessTools.Field(typeof(FejdStartup), "m_playerInstance");

        private static readonly FieldInfo FI_RightItem =
            AccessTools.Field(typeof(Humanoid), "m_rightItem");

        private static readonly FieldInfo FI_LeftItem =
            AccessTools.Field(typeof(Humanoid), "m_leftItem");

        private static GameObject _previewSummon;

        /// <summary>
        /// Creates a class processor for each private nested class and applies its Harmony patch
        /// attribute.
        /// </summary>
        internal static void Register(Harmony harmony)
        {
            foreach (Type nested in typeof(VS_MenuSummonPreview).GetNestedTypes(BindingFlags.NonPublic))
            {
                harmony.CreateClassProcessor(nested).Patch();
            }
        }

        private static void RebuildPreview(FejdStartup fejd)
        {
            // Destroying first means that a rebuild for a character holding no totem also removes
            // the previous character's clone.
            DestroyPreview();

            GameObject playerInstance = FI_PlayerInstance?.GetValue(fejd) as GameObject;
            if (!playerInstance)
            {
                return;
            }

            Humanoid humanoid = playerInstance.GetComponent<Humanoid>();
            if (!humanoid)
            {
                return;
            }

            string prefabName = TryResolveMenuPrefabName(humanoid);
            if (string.IsNullOrWhiteSpace(prefabName))
            {
                return;
            }

            GameObject prefab = ResolveMenuPreviewPrefab(prefabName);
            if (!prefab)
            {
                return;
            }

            Transform anchor = playerInstance.transform;
            // For example, a player at the origin facing +z gets the clone at (2, 0, -2), beside
            // and behind it, with the same facing.
            Vector3 pos = anchor.TransformPoint(LocalOffset);
            Quaternion rot = anchor.rotation;
            _previewSummon = UnityEngine.Object.Instantiate(prefab, pos, rot);
            _previewSummon.name = prefab.name + "_MenuPreview";
            PrepareVisualOnlyClone(_previewSummon);
            // Casts from 2 units above the clone down through 5 units in total, so ground up to 2
            // above or 3 below the spawn height is found.
            SnapToGroundIfPossible(_previewSummon.transform, 2f, 3f);
        }

        /// <summary>
        /// Returns the mapped name from the first hand that holds a listed totem, or null when
        /// neither does.
        /// </summary>
        private static string TryResolveMenuPrefabName(Humanoid humanoid)
        {
            // Drop prefab names, right hand first, then left.
            ItemDrop.ItemData rightItem = FI_RightItem?.GetValue(humanoid) as ItemDrop.ItemData;
            ItemDrop.ItemData leftItem = FI_LeftItem?.GetValue(humanoid) as ItemDrop.ItemData;
            string prefabRight = rightItem?.m_dropPrefab ? rightItem.m_dropPrefab.name : null;
            string prefabLeft = leftItem?.m_dropPrefab ? leftItem.m_dropPrefab.name : null;

            if (prefabRight != null && !string.IsNullOrWhiteSpace(prefabRight)
                && TotemToMenuPrefabMap.TryGetValue(prefabRight, out string mappedRight)
                && !string.IsNullOrWhiteSpace(mappedRight))
            {
                return mappedRight;
            }

            if (prefabLeft != null && !string.IsNullOrWhiteSpace(prefabLeft)
                && TotemToMenuPrefabMap.TryGetValue(prefabLeft, out string mappedLeft)
                && !string.IsNullOrWhiteSpace(mappedLeft))
            {
                return mappedLeft;
            }

            return null;
        }

        /// <summary>
        /// Tries the named bundle first, then every loaded bundle in turn, so a prefab shipped in
        /// another bundle under the same name is still found. Returns null if none has it.
        /// </summary>
        private static GameObject ResolveMenuPreviewPrefab(string prefabName)
        {
            AssetBundle bundle = FindLoadedBundle(BundleName);
            if (bundle)
            {
                GameObject fromKnown = bundle.LoadAsset<GameObject>(prefabName);
                if (fromKnown)
                {
                    return fromKnown;
                }
            }
            foreach (AssetBundle any in AssetBundle.GetAllLoadedAssetBundles())
            {
                if (!any)
                {
                    continue;
                }

                GameObject p = any.LoadAsset<GameObject>(prefabName);
                if (p)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first loaded bundle whose name, ignoring case, equals the given name, ends
        /// with it after a path separator, or contains it anywhere. The contains test also accepts
        /// a name like "rd_armor_extra".
        /// </summary>
        private static AssetBundle FindLoadedBundle(string bundleName)
        {
            foreach (AssetBundle bundle in AssetBundle.GetAllLoadedAssetBundles())
            {
                if (!bundle)
                {
                    continue;
                }
                string loadedName = bundle.name ?? string.Empty;
                if (loadedName.Equals(bundleName, StringComparison.OrdinalIgnoreCase))
                {
                    return bundle;
                }
                if (loadedName.EndsWith("/" + bundleName, StringComparison.OrdinalIgnoreCase))
                {
                    return bundle;
                }
                if (loadedName.EndsWith("\\" + bundleName, StringComparison.OrdinalIgnoreCase))
                {
                    return bundle;
                }
                if (loadedName.IndexOf(bundleName, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return bundle;
                }
            }
            return null;
        }

        /// <summary>
        /// Leaves the clone's scripts active but turns off its physics, so it cannot fall, be
        /// pushed or block anything.
        /// </summary>
        private static void PrepareVisualOnlyClone(GameObject root)
        {
            Transform[] transforms = root.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < transforms.Length; i++)
            {
                transforms[i].gameObject.layer = PreviewLayer;
            }

            Rigidbody[] rbs = root.GetComponentsInChildren<Rigidbody>(true);
            for (int i = 0; i < rbs.Length; i++)
            {
                rbs[i].linearVelocity = Vector3.zero;
                rbs[i].angularVelocity = Vector3.zero;
                rbs[i].isKinematic = true;
                rbs[i].detectCollisions = false;
            }

            Collider[] cols = root.GetComponentsInChildren<Collider>(true);
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i].enabled = false;
            }

            Animator[] animators = root.GetComponentsInChildren<Animator>(true);
            for (int i = 0; i < animators.Length; i++)
            {
                // Normal mode steps animators with scaled game time.
                animators[i].updateMode = AnimatorUpdateMode.Normal;
            }
        }

        private static void SnapToGroundIfPossible(Transform tr, float rayUp, float rayDown)
        {
            if (!Physics.Raycast(
                    tr.position + (Vector3.up * rayUp),
                    Vector3.down,
                    out RaycastHit hit,
                    rayUp + rayDown,
                    Physics.AllLayers,
                    QueryTriggerInteraction.Ignore))
            {
                return;
            }

            // Only height changes: x and z stay put, and y becomes the hit point's height.
            tr.position = new Vector3(tr.position.x, hit.point.y, tr.position.z);
        }

        private static void DestroyPreview()
        {
            if (_previewSummon)
            {
                UnityEngine.Object.Destroy(_previewSummon);
            }

            // Cleared even when Unity already destroyed the object, so the field never keeps a
            // stale reference.
            _previewSummon = null;
        }

        [HarmonyPatch(typeof(FejdStartup), "SetupCharacterPreview")]
        private static class Patch_FejdStartup_SetupCharacterPreview
        {
            private static void Postfix(FejdStartup __instance)
            {
                // Runs after the menu builds its own character preview, so the player instance and
                // equipped items read by RebuildPreview already exist.
                RebuildPreview(__instance);
            }
        }

        [HarmonyPatch(typeof(FejdStartup), "ClearCharacterPreview")]
        private static class Patch_FejdStartup_ClearCharacterPreview
        {
            private static void Prefix()
            {
                DestroyPreview();
            }
        }

        [HarmonyPatch(typeof(FejdStartup), "OnDestroy")]
        private static class Patch_FejdStartup_OnDestroy
        {
            private static void Prefix()
            {
                // Keeps the clone from outliving the menu object.
                DestroyPreview();
            }
        }
    }
}
