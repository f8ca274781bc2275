// Stand-in for the Blast Breaker game server (no real server here): the game's rules and data the server applies as
// the client's guest branches do — the player table (exp per level, stamina), the items' data (src/Resources/DataBase,
// copied beside the server at build), and the constants of ConfigCharacter, ConfigBattle, ConfigUpgrade and DataBaseSkill.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class GameData
    {
        // ConfigCharacter.maxLv, .staminaRegen.
        public const int MaxLevel = 30, StaminaRegen = 240;
        // ConfigBattle: costStamina, continueCost, BeruConstant, BeruWavePercentage, BeruWaveTimeDigit, BeruWaveScoreDivider,
        // ExpConstant, ExpMultiplier, GlobalExpMultiplier.
        public const int CostStamina = 1, ContinueCost = 3;
        public const float BeruConstant = 1000f, BeruWavePercentage = 2f, BeruWaveTimeDigit = 10f, BeruWaveScoreDivider = 5f;
        public const float ExpConstant = 10f, ExpMultiplier = 0.5f, GlobalExpMultiplier = 1f;
        // DataBaseSkill.upgradeCost, .upgradeCostMercenary, .upgradeChance.
        public static readonly int[] SkillCost = { 0, 300, 700, 1500, 3100, 6000, 10800, 22000, 35000, 50000 };
        public static readonly int[] SkillCostMercenary = { 0, 350, 750, 1500, 3000, 5400, 8600, 13000, 16000, 20000 };
        public static readonly int[] SkillChance = { 100, 100, 100, 100, 100, 100, 100, 50, 25, 12 };
        // ConfigUpgrade.
        public const int MaxUpgrade = 15;
        public static readonly int[] UpgradeChance = { 100, 100, 100, 75, 75, 75, 50, 35, 20, 10, 10, 10, 10, 10, 10, 0 };
        static readonly int[] CostWeapon = { 7000, 10000, 13000, 16000, 19000, 22000, 25000, 28000, 31000, 34000, 37000, 40000, 43000, 46000, 49000, 49000 };
        static readonly int[] CostHeadgear = { 2500, 4000, 5500, 7000, 8500, 10000, 11500, 13000, 14500, 16000, 17500, 19000, 20500, 22000, 23500, 23500 };
        static readonly int[] PrmvWeapon = { 3, 6, 1, 2, 6, 12, 1, 2, 9, 18, 1, 2, 12, 24, 1, 2, 15, 30, 1, 4, 18, 36, 1, 4, 21, 42, 1, 4, 24, 48, 1, 4, 27, 54, 2, 6, 30, 60, 2, 6, 33, 66, 2, 6, 36, 72, 2, 6, 39, 78, 2, 8, 42, 84, 2, 8, 45, 99, 3, 10, 45, 99, 3, 10 };
        static readonly int[] PrmvArmor = { 4, 10, 2, 5, 8, 20, 4, 10, 12, 30, 6, 15, 16, 40, 8, 20, 20, 50, 10, 25, 24, 60, 12, 30, 28, 70, 14, 35, 32, 80, 16, 40, 36, 90, 18, 45, 40, 100, 20, 50, 44, 110, 22, 55, 48, 120, 24, 60, 52, 130, 26, 65, 56, 140, 28, 70, 60, 150, 30, 75, 60, 150, 30, 75 };
        static readonly int[] PrmvHeadgear = { 2, 4, 1, 2, 2, 4, 1, 2, 4, 8, 1, 4, 4, 8, 2, 4, 6, 12, 2, 6, 6, 12, 2, 6, 8, 16, 3, 8, 8, 16, 3, 8, 10, 20, 3, 10, 10, 20, 4, 10, 12, 24, 4, 12, 12, 24, 4, 12, 14, 28, 5, 14, 14, 28, 5, 14, 17, 35, 5, 15, 17, 35, 5, 15 };
        static readonly int[] PrmvAccessory = { 1, 2, 0, 0, 1, 2, 0, 0, 2, 4, 0, 0, 2, 4, 0, 0, 3, 6, 0, 0, 3, 6, 1, 1, 4, 8, 1, 1, 4, 8, 1, 1, 5, 10, 1, 1, 5, 10, 1, 1, 6, 12, 1, 2, 6, 12, 1, 2, 7, 14, 1, 2, 7, 14, 1, 2, 8, 20, 1, 2, 8, 20, 1, 2 };

        public static readonly Random Roll = new Random();
        static readonly string Root = Path.Combine(AppContext.BaseDirectory, "DataBase");
        static readonly Dictionary<string, JsonObject> files = new Dictionary<string, JsonObject>();

        // A DataBase asset (e.g. "ItemUse/dbItemUse000030"), null when the game ships none.
        static JsonObject Asset(string name)
        {
            JsonObject asset;
            if (!files.TryGetValue(name, out asset))
            {
                string path = new[] { name + ".json", name }.Select(n => Path.Combine(Root, n)).FirstOrDefault(File.Exists);
                files[name] = asset = path == null ? null : JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
            }
            return asset;
        }

        public static JsonObject Usable(long id) { return Asset(string.Format("ItemUse/dbItemUse{0:000000}", id)); }
        public static JsonObject Equipment(long id) { return Asset(string.Format("ItemEquip/dbItemEquip{0:000000}", id)); }

        static int[] Ints(JsonNode node)
        {
            return ((node as JsonArray) ?? new JsonArray()).Select(n => (int)Store.Long(n, 0)).ToArray();
        }

        // DataBasePlayer.exp[lv]: what a level takes to the next; .GetStaminaMax(lv) = staminaBase + staminaGrowth[0..lv].
        public static int[] ExpTable { get { return Ints(Asset("Player/dbPlayer0")["exp"]); } }

        public static int StaminaMax(int level)
        {
            JsonObject player = Asset("Player/dbPlayer0");
            return (int)Store.Long(player["staminaBase"], 0) + Ints(player["staminaGrowth"]).Take(level + 1).Sum();
        }

        // DataManager.UpdateCharacterStamina.
        public static void UpdateStamina(JsonObject character, bool levelUp)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            int max = StaminaMax((int)Store.Long(character["lv"], 1));
            long stv = Store.Long(character["stv"], 0), stt = Store.Long(character["stt"], 0);
            if (stv > max)
            {
                stt = now;
            }
            else if (levelUp)
            {
                stv = max;
                stt = now;
            }
            else
            {
                if (stt < now)
                {
                    long rest = (now - stt) % StaminaRegen;
                    long periods = (now - stt - rest) / StaminaRegen;
                    if (periods > 0)
                    {
                        stv += periods;
                        stt = now - rest;
                    }
                }
                stv = Math.Min(stv, max);
            }
            character["stv"] = stv;
            character["stt"] = stt;
        }

        // DataManager.UpdateCharacterLevel: true when the character went up a level.
        public static bool UpdateLevel(JsonObject character, int maxLevel)
        {
            int[] exp = ExpTable;
            int lv = (int)Store.Long(character["lv"], 1), xp = (int)Store.Long(character["exp"], 0), ups = 0;
            if (lv < maxLevel)
            {
                while (xp >= exp[lv])
                {
                    xp -= exp[lv];
                    lv++;
                    ups++;
                }
            }
            if (lv >= maxLevel)
            {
                xp = lv > maxLevel ? exp[maxLevel] : Math.Min(xp, exp[maxLevel]);
                lv = maxLevel;
            }
            character["lv"] = lv;
            character["exp"] = xp;
            return ups > 0;
        }

        // ProcessManager.getWaveScore / getWaveReward.
        public static int WaveScore(int wave, int timeRemain)
        {
            return (int)Math.Floor(BeruConstant * (1f + ((wave - 1) * (BeruWavePercentage * .01f)))) + (int)Math.Floor((timeRemain * 0.001f) * BeruWaveTimeDigit);
        }

        public static int WaveReward(int score)
        {
            return (int)Math.Floor(score / BeruWaveScoreDivider);
        }

        // The server's exp rule (the client has none): ConfigBattle's ExpConstant plus ExpMultiplier times the battle's
        // score, times GlobalExpMultiplier; doubled with the exp booster.
        public static int BattleExp(int score, bool boost)
        {
            return (int)Math.Floor((ExpConstant + ExpMultiplier * score) * GlobalExpMultiplier) * (boost ? 2 : 1);
        }

        // ConfigUpgrade.getUpgradeBeruCost by DataBaseItemEquipment.Types (weapon < 50, armour 50-69, headgear 70, accessory 80-82).
        public static int UpgradeCost(int type, int uc)
        {
            if (type < 50) return CostWeapon[uc];
            if (type < 70) return CostWeapon[uc];  // costArmor holds the same values as costWeapon
            if (type == 70 || (type >= 80 && type <= 82)) return CostHeadgear[uc]; // costAccessory = costHeadgear
            return 0;
        }

        // recEquipmentUpgrade_Guest: the upgrade values re-rolled from the row of the count before the attempt.
        public static void RerollUpgrade(JsonArray up, int type, int ucBefore)
        {
            int i = ucBefore * 4;
            if (type < 50) { up[1] = Between(PrmvWeapon, i); up[3] = Between(PrmvWeapon, i + 2); }
            else if (type < 70) { up[0] = Between(PrmvArmor, i); up[2] = Between(PrmvArmor, i + 2); }
            else if (type == 70) { up[0] = Between(PrmvHeadgear, i); up[2] = Between(PrmvHeadgear, i + 2); }
            else if (type > 79) { up[1] = Between(PrmvAccessory, i); up[3] = Between(PrmvAccessory, i + 2); }
        }

        static int Between(int[] range, int i)
        {
            return Roll.Next(range[i], range[i + 1] + 1);
        }

        // The stack size of a usable item, 0 for an item the game does not ship.
        public static int Stack(long id)
        {
            JsonObject item = Usable(id);
            return item == null ? 0 : (int)Store.Long(item["stack"], 0);
        }
    }
}
