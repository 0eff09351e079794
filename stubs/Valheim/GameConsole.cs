// Stand-in for the game's console: one command a line, answered in words through Output. The start program
// reads them from standard input; tests may run them too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

public static class GameConsole
{
    public static bool QuitRequested;

    /// <summary>Lines that other parts add to `status` (the AzuEPI stand-in adds its slots).</summary>
    public static event Action<Player, List<string>> StatusExtras;

    private const string Help =
        "commands: start, menu, save, quit, help, wait SECONDS, timescale N, give PREFAB [amount] [quality], equip ITEM, " +
        "unequip ITEM, drop ITEM, attack, skill NAME LEVEL, status, summons, use [N] [ITEM], tooltip ITEM, recipes [STATION], build PIECE, " +
        "craft ITEM [quality], hud, audio, hit N, walk X Z, spawn CREATURE, killall, teleport X Y Z, die, join NAME, " +
        "as NAME COMMAND, leave NAME";

    private static void Say(string line) => Output.Write(line);
    private static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    private static string N(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
    private static string L(string text) => Localization.instance.Localize(text);

    /// <summary>Runs one command; returns the game seconds to wait before the next one.</summary>
    public static float Run(string line)
    {
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return 0f;
        try
        {
            return Execute(a, line.Trim());
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentException)
        {
            Say($"{a[0]}: bad arguments ({e.Message}); try help");
            return 0f;
        }
    }

    private static float Execute(string[] a, string line)
    {
        switch (a[0].ToLowerInvariant())
        {
            case "help": Say(Help); return 0f;
            case "quit": QuitRequested = true; return 0f;
            case "wait": return F(a[1]);
            case "timescale":
                Time.timeScale = F(a[1]);
                Say("time scale " + N(Time.timeScale));
                return 0f;
            case "start":
                GameHost.EnterWorld();
                return 0f;
            case "menu":
                GameHost.StartMenu();
                return 0f;
            case "save":
                GameHost.SaveWorld();
                return 0f;
            case "as":
                Session session = Session.ByName(a[1]);
                if (session == null) Say("no player " + a[1]);
                else using (Session.Enter(session)) return Run(line.Substring(line.IndexOf(a[1], 2, StringComparison.Ordinal) + a[1].Length));
                return 0f;
        }

        if (!GameHost.InWorld)
        {
            Say("not in a world: start first");
            return 0f;
        }

        switch (a[0].ToLowerInvariant())
        {
            case "join": GameHost.Join(a[1]); return 0f;
            case "leave":
                ZNetPeer peer = ZNet.instance.m_peers.Find(p => p.m_playerName.Equals(a[1], StringComparison.OrdinalIgnoreCase));
                if (peer == null) Say("no player " + a[1]);
                else ZNet.instance.Disconnect(peer);
                return 0f;
            case "summons": Summons(); return 0f;
            case "hud":
                List<string> huds = EnemyHud.instance.Describe();
                Say(huds.Count == 0 ? "hud: no creature near" : string.Join("\n", huds.Select(h => "hud: " + h)));
                return 0f;
            case "audio": Audio(); return 0f;
            case "recipes": Recipes(a.Length > 1 ? a[1] : null); return 0f;
        }

        Player player = Player.m_localPlayer;
        if (!player)
        {
            Say("no local player");
            return 0f;
        }

        switch (a[0].ToLowerInvariant())
        {
            case "give": Give(player, a); break;
            case "equip":
                ItemDrop.ItemData toEquip = Find(player, a[1], false);
                Say(toEquip != null && player.EquipItem(toEquip) ? $"equipped {a[1]}" : $"cannot equip {a[1]}");
                break;
            case "unequip":
                ItemDrop.ItemData toUnequip = Find(player, a[1], true);
                if (toUnequip == null) Say($"{a[1]} is not equipped");
                else
                {
                    player.UnequipItem(toUnequip);
                    Say($"unequipped {a[1]}");
                }

                break;
            case "attack": Say(player.StartAttack(null, false) ? "attack" : "attack refused"); break;
            case "skill":
                player.GetSkills().SetSkillLevel(Enum.Parse<Skills.SkillType>(a[1], true), F(a[2]));
                Say($"skill {a[1]} {a[2]}");
                break;
            case "status": Status(player); break;
            case "use": Use(player, a.Length > 1 ? int.Parse(a[1]) : 1, a.Length > 2 ? Find(player, a[2], false) : null); break;
            case "drop":
                ItemDrop.ItemData toDrop = Find(player, a[1], false);
                Say(toDrop != null && player.DropItem(player.GetInventory(), toDrop, toDrop.m_stack) ? $"dropped {a[1]}" : $"no {a[1]} to drop");
                break;
            case "tooltip":
                ItemDrop.ItemData item = Find(player, a[1], false) ?? ObjectDB.instance.GetItemPrefab(a[1])?.GetComponent<ItemDrop>().m_itemData;
                Say(item == null ? "no item " + a[1] : L(ItemDrop.ItemData.GetTooltip(item, item.m_quality, false, 0f, -1, false)));
                break;
            case "build": Build(player, a[1]); break;
            case "craft": Craft(player, a[1], a.Length > 2 ? int.Parse(a[2]) : 1); break;
            case "hit":
                var hit = new HitData();
                hit.m_damage.m_damage = F(a[1]);
                player.ApplyDamage(hit, true, true);
                Say($"hit for {a[1]}: health {N(player.GetHealth())}/{N(player.GetMaxHealth())}");
                break;
            case "walk":
                player.transform.position = new Vector3(F(a[1]), 0f, F(a[2]));
                Say($"walked to {player.transform.position}");
                break;
            case "teleport":
                var target = new Vector3(F(a[1]), F(a[2]), F(a[3]));
                Say(player.TeleportTo(target, player.transform.rotation, true) ? $"teleported to {target}" : "teleport failed");
                break;
            case "die":
                var lethal = new HitData();
                lethal.m_damage.m_damage = player.GetHealth() + 1f;
                player.ApplyDamage(lethal, true, true);
                break;
            case "spawn":
                GameObject prefab = ZNetScene.instance.GetPrefab(a[1]);
                if (!prefab || !prefab.GetComponent<Character>()) Say("no creature " + a[1]);
                else
                {
                    Object.Instantiate(prefab, player.transform.position + player.transform.forward * 5f, Quaternion.identity);
                    Say($"spawned {a[1]}");
                }

                break;
            case "killall":
                int killed = 0;
                foreach (Character c in Character.GetAllCharacters().ToList())
                {
                    if (c.IsDead() || c.IsPlayer() || !BaseAI.IsEnemy(player, c)) continue;
                    var kill = new HitData();
                    kill.m_damage.m_damage = c.GetHealth() + 1f;
                    c.ApplyDamage(kill, false, true);
                    killed++;
                }

                Say($"killed {killed}");
                break;
            default:
                Say("unknown command " + a[0] + "; try help");
                break;
        }

        return 0f;
    }

    private static ItemDrop.ItemData Find(Player player, string prefab, bool equipped) =>
        player.GetInventory().GetAllItems()
            .Where(i => i.m_dropPrefab && Utils.GetPrefabName(i.m_dropPrefab) == prefab)
            .OrderBy(i => i.m_equipped != equipped).FirstOrDefault();

    private static void Give(Player player, string[] a)
    {
        GameObject prefab = ObjectDB.instance.GetItemPrefab(a[1]);
        if (!prefab)
        {
            Say("no item " + a[1]);
            return;
        }

        int amount = a.Length > 2 ? int.Parse(a[2]) : 1, quality = a.Length > 3 ? int.Parse(a[3]) : 1;
        player.GetInventory().AddItem(prefab, amount, quality);
        Say($"gave {amount} {a[1]}{(quality > 1 ? " quality " + quality : string.Empty)}");
    }

    private static void Status(Player player)
    {
        var lines = new List<string>
        {
            $"{player.GetPlayerName()}: health {N(player.GetHealth())}/{N(player.GetMaxHealth())}, eitr {N(player.GetEitr())}/{N(player.GetMaxEitr())}, " +
            $"position {player.transform.position}"
        };
        var slots = new (string, ItemDrop.ItemData)[]
        {
            ("right hand", player.m_rightItem), ("left hand", player.m_leftItem), ("chest", player.m_chestItem), ("legs", player.m_legItem),
            ("helmet", player.m_helmetItem), ("shoulder", player.m_shoulderItem), ("utility", player.m_utilityItem)
        };
        foreach ((string slot, ItemDrop.ItemData item) in slots)
            if (item != null) lines.Add($"  {slot}: {L(item.m_shared.m_name)}");
        foreach (ItemDrop.ItemData item in player.GetInventory().GetAllItems().Where(i => i.m_equipped && slots.All(s => s.Item2 != i)))
            lines.Add($"  worn: {L(item.m_shared.m_name)}");
        StatusExtras?.Invoke(player, lines);
        string inventory = string.Join(", ", player.GetInventory().GetAllItems().Select(i => $"{L(i.m_shared.m_name)} x{i.m_stack}" +
                                                                                            (i.m_quality > 1 ? $" q{i.m_quality}" : string.Empty)));
        lines.Add("  inventory: " + (inventory.Length > 0 ? inventory : "empty"));
        foreach (string effect in Hud.instance.GetStatusEffectLines(player)) lines.Add("  status effect: " + effect);
        Say(string.Join("\n", lines));
    }

    private static List<Character> LoadedSummons() =>
        Character.GetAllCharacters().Where(c => c && !c.IsPlayer() && c.IsTamed() && !c.IsDead()).ToList();

    private static void Summons()
    {
        List<Character> summons = LoadedSummons();
        var lines = new List<string>();
        Player me = Player.m_localPlayer;
        for (int i = 0; i < summons.Count; i++)
        {
            Character c = summons[i];
            ZDO zdo = c.m_nview.GetZDO();
            string hover = L(c.GetComponent<Hoverable>().GetHoverText()).Replace("\n", " | ");
            string line = $"{i + 1}. {Utils.GetPrefabName(c.gameObject)} \"{hover}\" level {c.GetLevel()}, health {N(c.GetHealth())}/{N(c.GetMaxHealth())}";
            long start = zdo.GetLong("vs_decayStartTicks");
            float lifetime = zdo.GetFloat("vs_decayLifetimeSec");
            if (start > 0 && lifetime > 0f)
                line += $", lifetime left {N(lifetime - (float)((ZNet.instance.GetTime().Ticks - start) / (double)TimeSpan.TicksPerSecond))}s";
            line += $", owner {zdo.GetString(ZDOVars.s_follow)}";
            if (me) line += $", {N(Vector3.Distance(me.transform.position, c.transform.position))} m away";
            lines.Add(line + $", at {c.transform.position}");
        }

        int loaded = summons.Count;
        int unloaded = ZDOMan.instance.m_objectsByID.Values.Count(z => z.GetBool(ZDOVars.s_tamed) && !ZNetScene.instance.FindInstance(z));
        lines.Add($"{loaded} summon(s) here" + (unloaded > 0 ? $", {unloaded} not loaded" : string.Empty));
        Say(string.Join("\n", lines));
    }

    private static void Use(Player player, int index, ItemDrop.ItemData item)
    {
        List<Character> summons = LoadedSummons();
        if (index < 1 || index > summons.Count)
        {
            Say("no summon " + index);
            return;
        }

        Interactable interactable = summons[index - 1].GetComponent<Interactable>();
        bool used = interactable != null && (item != null ? interactable.UseItem(player, item) : interactable.Interact(player, false, false));
        Say(used ? $"used {(item != null ? item.m_shared.m_name + " on " : string.Empty)}summon {index}" : $"nothing happens to summon {index}");
    }

    private static void Audio()
    {
        foreach (AssetBundle bundle in AssetBundle.GetAllLoadedAssetBundles())
            foreach (GameObject prefab in bundle.LoadAllAssets<GameObject>())
            {
                AudioSource source = prefab.GetComponentInChildren<AudioSource>(true);
                if (source == null) continue;
                AudioMixerGroup group = source.outputAudioMixerGroup;
                Say($"audio: {prefab.name} plays through {(group ? group.audioMixer.name + "/" + group.name : "no group")}");
            }
    }

    private static string Requirements(IEnumerable<Piece.Requirement> resources, int quality) =>
        string.Join(", ", resources.Where(r => r.GetAmount(quality) > 0).Select(r => $"{r.m_resItem.name} {r.GetAmount(quality)}"));

    private static void Recipes(string station)
    {
        foreach (Recipe recipe in ObjectDB.instance.m_recipes.Where(r => r.m_enabled && r.m_item))
        {
            string where = recipe.m_craftingStation ? Utils.GetPrefabName(recipe.m_craftingStation.gameObject) : "inventory";
            if (station != null && !where.Equals(station, StringComparison.OrdinalIgnoreCase)) continue;
            string line = $"recipe {recipe.m_item.name}: {where} level {recipe.m_minStationLevel}, amount {recipe.m_amount}, " +
                          $"requires {Requirements(recipe.m_resources, 1)}";
            string upgrade = Requirements(recipe.m_resources, 2);
            if (recipe.m_item.m_itemData.m_shared.m_maxQuality > 1 && upgrade.Length > 0) line += $"; upgrade {upgrade}";
            Say(line);
        }
    }

    private static bool TakeRequirements(Player player, Piece.Requirement[] resources, int quality)
    {
        Inventory inventory = player.GetInventory();
        foreach (Piece.Requirement r in resources)
            if (inventory.CountItems(r.m_resItem.m_itemData.m_shared.m_name) < r.GetAmount(quality))
            {
                player.Message(MessageHud.MessageType.Center, $"$msg_missingrequirement: {r.m_resItem.name} {r.GetAmount(quality)}");
                return false;
            }

        foreach (Piece.Requirement r in resources) inventory.RemoveItem(r.m_resItem.m_itemData.m_shared.m_name, r.GetAmount(quality));
        return true;
    }

    private static void Build(Player player, string pieceName)
    {
        PieceTable table = ObjectDB.instance.GetItemPrefab("Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces;
        GameObject prefab = table.m_pieces.FirstOrDefault(p => p.name == pieceName);
        if (!prefab)
        {
            Say("the hammer has no piece " + pieceName);
            return;
        }

        if (!TakeRequirements(player, prefab.GetComponent<Piece>().m_resources, 1)) return;
        Vector3 at = player.transform.position + player.transform.forward * 2f;
        Object.Instantiate(prefab, at, player.transform.rotation);
        Say($"built {pieceName} at {at}");
    }

    private static void Craft(Player player, string itemName, int quality)
    {
        GameObject prefab = ObjectDB.instance.GetItemPrefab(itemName);
        Recipe recipe = prefab ? ObjectDB.instance.GetRecipe(prefab.GetComponent<ItemDrop>().m_itemData) : null;
        if (recipe == null)
        {
            Say("no recipe for " + itemName);
            return;
        }

        ItemDrop.ItemData upgraded = null;
        if (quality > 1)
        {
            upgraded = player.GetInventory().GetAllItems().FirstOrDefault(i => i.m_dropPrefab == prefab && i.m_quality == quality - 1);
            if (upgraded == null || quality > recipe.m_item.m_itemData.m_shared.m_maxQuality)
            {
                Say($"no {itemName} of quality {quality - 1} to upgrade");
                return;
            }
        }

        if (recipe.m_craftingStation)
        {
            CraftingStation station = CraftingStation.GetCraftingStation(player.transform.position, recipe.m_craftingStation.m_name);
            if (!station || station.GetLevel() < recipe.GetRequiredStationLevel(quality))
            {
                player.Message(MessageHud.MessageType.Center, $"$msg_missingstation: {recipe.m_craftingStation.m_name} level {recipe.GetRequiredStationLevel(quality)}");
                return;
            }
        }

        if (!TakeRequirements(player, recipe.m_resources, quality)) return;
        if (upgraded != null) upgraded.m_quality = quality;
        else player.GetInventory().AddItem(prefab, recipe.m_amount);
        Game.instance.IncrementPlayerStat(PlayerStatType.Crafts);
        Say(upgraded != null ? $"upgraded {itemName} to quality {quality}" : $"crafted {recipe.m_amount} {itemName}");
    }
}
