// Stand-in for PieceManager: build pieces from the mod's bundles, added to the hammer's piece table in their
// category with their requirements and crafting station; and MaterialReplacer, which records the prefabs whose
// shaders a renderer would swap.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PieceManager
{
    public enum CraftingTable
    {
        Inventory,
        Workbench,
        Cauldron
    }

    public class RequiredResourcesList
    {
        public readonly List<(string item, int amount, bool recover)> Requirements = new();

        public void Add(string item, int amount, bool recover) => Requirements.Add((item, amount, recover));
    }

    public class CraftingStationList
    {
        public string Station;

        public void Set(CraftingTable table) => Station = ItemManager.PrefabManager.StationPrefab(table);

        public void Set(string customTable) => Station = customTable;
    }

    public class BuildingPieceCategoryList
    {
        public string Category = "Misc";

        public void Set(string categoryName) => Category = categoryName;
    }

    public class SpecialProperties
    {
        public bool AdminOnly;
    }

    public class BuildPiece
    {
        internal static readonly List<BuildPiece> registeredPieces = new();
        public readonly GameObject Prefab;
        public readonly RequiredResourcesList RequiredItems = new();
        public readonly CraftingStationList Crafting = new();
        public readonly BuildingPieceCategoryList Category = new();
        public readonly SpecialProperties SpecialProperties = new();

        public BuildPiece(string assetBundleFileName, string prefabName, string folderName = "assets")
        {
            Prefab = ItemManager.PrefabManager.RegisterAssetBundle(assetBundleFileName, folderName).LoadAsset<GameObject>(prefabName);
            registeredPieces.Add(this);
        }

        internal static void Apply(ObjectDB db)
        {
            PieceTable table = db.GetItemPrefab("Hammer")?.GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces;
            if (!table) return;
            foreach (BuildPiece buildPiece in registeredPieces)
            {
                Piece piece = buildPiece.Prefab.GetComponent<Piece>();
                if (!table.m_categoryLabels.Contains(buildPiece.Category.Category)) table.m_categoryLabels.Add(buildPiece.Category.Category);
                piece.m_category = (Piece.PieceCategory)table.m_categoryLabels.IndexOf(buildPiece.Category.Category);
                piece.m_craftingStation = buildPiece.Crafting.Station == null
                    ? null
                    : ItemManager.PrefabManager.FindPrefab(buildPiece.Crafting.Station)?.GetComponent<CraftingStation>();
                piece.m_resources = buildPiece.RequiredItems.Requirements
                    .Select(r => new Piece.Requirement { m_resItem = db.GetItemPrefab(r.item)?.GetComponent<ItemDrop>(), m_amount = r.amount, m_recover = r.recover })
                    .Where(r => r.m_resItem != null).ToArray();
                if (!table.m_pieces.Contains(buildPiece.Prefab)) table.m_pieces.Add(buildPiece.Prefab);
            }
        }
    }

    public static class MaterialReplacer
    {
        public static readonly Dictionary<GameObject, ShaderType> Registered = new();

        public enum ShaderType
        {
            PieceShader,
            VegetationShader,
            RockShader,
            RugShader,
            GrassShader,
            CustomCreature,
            UseUnityShader
        }

        /// <summary>
        /// No renderer, material or shader is changed here: the pair is only stored in Registered,
        /// whereas the library itself replaces the shaders on the registered object's materials.
        /// </summary>
        public static void RegisterGameObjectForShaderSwap(GameObject go, ShaderType type) => Registered[go] = type;
    }
}
