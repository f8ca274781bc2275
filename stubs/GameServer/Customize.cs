// Stand-in for the Blast Breaker game server (no real server here): the /AccountManager modes a verified player's
// customise, inventory and upgrade screens post (NetworkManager's Customize, Stamina, ADS Boost, Delete Item and
// Upgrade Equipment regions), applied to the account kept with the rules of the client's guest branches. A refusal
// is an error status: the client takes any 2xx answer for success.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Customize
    {
        public static Reply Handle(JsonObject account, Request request)
        {
            switch (request.Mode)
            {
                case "setEquip": return SetEquip(account, request);
                case "setItem": return Set(account, request, "charSlot", "itemSet", -1, "itemId");
                case "setActSkill": return Set(account, request, "slot", "skillActiveSet", 2, "skill");
                case "setPasSkill": return Set(account, request, "slot", "skillPassiveSet", 3, "skill");
                case "setActSkillMerc": return Set(account, request, "slot", "mercSkillActiveSet", -1, "skill");
                case "setPasSkillMerc": return Set(account, request, "slot", "mercSkillPassiveSet", -1, "skill");
                case "upSkill": return UpgradeSkill(account, request);
                case "updateStamina": return UpdateStamina(account, request);
                case "boostADS": return BoostAds(account, request);
                case "delItemUse": return DeleteUsable(account, request);
                case "delItemUseQuan": return DeleteUsableByQuantity(account, request);
                case "delItemEquip": return DeleteEquipment(account, request);
                case "upEquip": return UpgradeEquipment(account, request);
                default: return Reply.Error(400, "unknown mode '" + request.Mode + "'");
            }
        }

        static readonly Reply NoCharacter = Reply.Error(409, "no active character in that slot");

        // reqSetEquipment: `index` 0..5 of the character's equipment gets item `uid` of base id `base` (-1, -1 strips).
        static Reply SetEquip(JsonObject account, Request request)
        {
            JsonObject character = Store.Character(account, request.GetInt("slot", -1));
            int index = request.GetInt("index", -1), uid = request.GetInt("uid", -2), baseId = request.GetInt("base", -2);
            if (character == null) return NoCharacter;
            if (index < 0 || index > 5) return Reply.Error(400, "no equipment index " + index);
            JsonObject item = Store.List(account, "dataItemEquipment").OfType<JsonObject>().FirstOrDefault(i => Store.Long(i["uid"], -1) == uid);
            if (uid != -1 && (item == null || Store.Long(item["id"], -1) != baseId)) return Reply.Error(409, "no item " + uid + " of base " + baseId);
            Store.List(character, "equipmentSet")[index] = uid;
            Store.List(character, "equipmentSetBase")[index] = uid == -1 ? -1 : baseId;
            return Reply.Of(new JsonObject { ["success"] = 1 }, "equipment " + index + " = " + uid);
        }

        // reqSetItem / reqSet(Mercenary)ActiveSkill / reqSet(Mercenary)PassiveSkill: one field of the character (a slot
        // of its array when `slots` > 0) set to an item or skill it has, or -1.
        static Reply Set(JsonObject account, Request request, string slotField, string field, int slots, string valueField)
        {
            JsonObject character = Store.Character(account, request.GetInt(slotField, -1));
            int index = request.GetInt("index", 0), value = request.GetInt(valueField, -2);
            if (character == null) return NoCharacter;
            bool owned = field == "itemSet"
                ? Store.List(account, "dataItemUsable").Any(i => Store.Long(i["id"], -1) == value)
                : Store.List(character, "dataSkill").Any(s => Store.Long(s["id"], -1) == value);
            if (value != -1 && !owned) return Reply.Error(409, "no " + valueField + " " + value);
            if (slots <= 0) character[field] = value;
            else if (index >= 0 && index < slots) Store.List(character, field)[index] = value;
            else return Reply.Error(400, "no " + field + " index " + index);
            return Reply.Of(new JsonObject { ["success"] = 1 }, field + (slots > 0 ? "[" + index + "]" : "") + " = " + value);
        }

        // reqUpgradeSkill: the guest rule on the character in `charSlot`. {"beru","id","lv"} with lv -1 when the roll fails.
        static Reply UpgradeSkill(JsonObject account, Request request)
        {
            JsonObject character = Store.Character(account, request.GetInt("charSlot", -1));
            int id = request.GetInt("skillId", -1);
            if (character == null) return NoCharacter;
            JsonObject skill = Store.List(character, "dataSkill").OfType<JsonObject>().FirstOrDefault(s => Store.Long(s["id"], -1) == id);
            int level = skill == null ? 1 : Math.Max(1, (int)Store.Long(skill["lv"], 1));
            if (level > 9) return Reply.Error(409, "skill " + id + " is at its top level");
            int cost = id > 900000000 ? GameData.SkillCostMercenary[level] : GameData.SkillCost[level];
            int beru = (int)Store.Long(account["beru"], 0);
            if (beru < cost) return Reply.Error(409, "skill " + id + " costs " + cost + " beru, " + beru + " held");
            account["beru"] = beru -= cost;
            int lv = GameData.Roll.Next(100) < GameData.SkillChance[level] ? level + 1 : -1;
            if (lv != -1)
            {
                if (skill == null) Store.List(character, "dataSkill").Add(skill = new JsonObject { ["id"] = id });
                skill["lv"] = lv;
            }
            return Reply.Of(new JsonObject { ["beru"] = beru, ["id"] = id, ["lv"] = lv }, "skill " + id + " " + level + " -> " + lv + " for " + cost);
        }

        // reqUpdateStamina: the guest rule (recUpdateStaminaGuest) on the character in `charSlot`. Event 1 uses the usable
        // item at index `paramId` (a StaminaRecovery effect adds its value, uncapped) and sends the items back; event 10 is
        // a battle's cost. {"stv","stt","item"?}.
        static Reply UpdateStamina(JsonObject account, Request request)
        {
            JsonObject character = Store.Character(account, request.GetInt("charSlot", -1));
            int eventId = request.GetInt("eventId", 0), index = request.GetInt("paramId", -1);
            if (character == null) return NoCharacter;
            JsonArray usable = Store.List(account, "dataItemUsable");
            if (eventId == 1 && (index < 0 || index >= usable.Count)) return Reply.Error(409, "no usable item at " + index);
            GameData.UpdateStamina(character, false);
            JsonObject body = new JsonObject();
            if (eventId == 1)
            {
                JsonNode stack = usable[index];
                JsonObject data = GameData.Usable(Store.Long(stack["id"], -1));
                JsonObject effect = ((data?["effects"] as JsonArray) ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(e => Store.Long(e["effectType"], -1) == 3);
                if (effect != null)
                {
                    character["stv"] = Store.Long(character["stv"], 0) + (int)(effect["value"]?.GetValue<double>() ?? 0);
                    long quan = Store.Long(stack["quan"], 0);
                    if (quan <= 1) usable.RemoveAt(index);
                    else stack["quan"] = quan - 1;
                    body["item"] = new JsonObject { ["data"] = usable.DeepClone() }.ToJsonString(Reply.Json);
                }
            }
            else if (eventId == 10)
            {
                character["stv"] = Store.Long(character["stv"], 0) - GameData.CostStamina;
            }
            if (Store.Long(character["stv"], 0) < 0) character["stv"] = 0;
            body["stv"] = Store.Long(character["stv"], 0);
            body["stt"] = Store.Long(character["stt"], 0);
            return Reply.Of(body, "event " + eventId + ": stamina " + body["stv"]);
        }

        // reqADSBoost: action 1 turns the boost on; 0 (a battle over) turns it off and moves to the next of three boosts.
        static Reply BoostAds(JsonObject account, Request request)
        {
            JsonObject character = Store.Character(account, request.GetInt("charSlot", -1));
            int action = request.GetInt("action", -1);
            if (character == null) return NoCharacter;
            if (action == 1)
            {
                character["boostState"] = 1;
            }
            else if (action == 0)
            {
                character["boostState"] = 0;
                character["boostIndex"] = (Store.Long(character["boostIndex"], 0) + 1) % 3;
            }
            return Reply.Of(new JsonObject { ["action"] = action, ["state"] = Store.Long(character["boostState"], 0), ["index"] = Store.Long(character["boostIndex"], 0) },
                "boost " + character["boostState"] + " index " + character["boostIndex"]);
        }

        // reqDeleteItemUsable: the first stack of that id holding exactly that quantity; the plain-text answer "id,quantity".
        static Reply DeleteUsable(JsonObject account, Request request)
        {
            int id = request.GetInt("baseId", -1), quantity = request.GetInt("quantity", -1);
            JsonArray usable = Store.List(account, "dataItemUsable");
            JsonNode stack = usable.FirstOrDefault(u => Store.Long(u["id"], -1) == id && Store.Long(u["quan"], -1) == quantity);
            if (stack == null) return Reply.Error(409, "no stack of " + quantity + " item " + id);
            usable.Remove(stack);
            return Reply.Text(id + "," + quantity, "stack of " + quantity + " item " + id + " deleted");
        }

        // reqDeleteItemUsableByQuantity (the items used in a battle): the guest rule, first stack first. The answer is the
        // account-shaped {"dataItemUsable":[…]}.
        static Reply DeleteUsableByQuantity(JsonObject account, Request request)
        {
            int id = request.GetInt("baseId", -1), left = request.GetInt("quantity", 0);
            JsonArray usable = Store.List(account, "dataItemUsable");
            while (left > 0)
            {
                JsonNode stack = usable.FirstOrDefault(u => Store.Long(u["id"], -1) == id);
                if (stack == null) break;
                long quan = Store.Long(stack["quan"], 0);
                if (left >= quan) usable.Remove(stack);
                else stack["quan"] = quan - left;
                left -= (int)Math.Min(left, quan);
            }
            return Reply.Of(new JsonObject { ["dataItemUsable"] = usable.DeepClone() }, "used items " + id + " removed");
        }

        // reqDeleteItemEquipment: an item no character wears; the plain-text answer is its uid.
        static Reply DeleteEquipment(JsonObject account, Request request)
        {
            int uid = request.GetInt("uniqueId", -1);
            JsonArray items = Store.List(account, "dataItemEquipment");
            JsonNode item = items.FirstOrDefault(i => Store.Long(i["uid"], -1) == uid);
            if (item == null) return Reply.Error(409, "no item " + uid);
            if (Worn(account).Contains(uid)) return Reply.Error(409, "item " + uid + " is worn");
            items.Remove(item);
            return Reply.Text(uid.ToString(), "item " + uid + " deleted");
        }

        public static HashSet<long> Worn(JsonObject account)
        {
            return new HashSet<long>(Store.Characters(account).Where(c => Store.Long(c["State"], 0) == Store.Active)
                .SelectMany(c => Store.List(c, "equipmentSet")).Select(u => Store.Long(u, -1)).Where(u => u != -1));
        }

        // reqEquipmentUpgrade: the guest rule (recEquipmentUpgrade_Guest) — the beru is spent whatever the roll, the upgrade
        // values re-rolled — plus the UpgradeItem quests of the character in `chaSlot`. The answer is account-shaped:
        // {"dataItemEquipment":[item],"beru","success":1|0,"quest"?,"questInfo"?}.
        static Reply UpgradeEquipment(JsonObject account, Request request)
        {
            JsonObject character = Store.Character(account, request.GetInt("chaSlot", -1));
            int uid = request.GetInt("uid", -1);
            JsonObject item = Store.List(account, "dataItemEquipment").OfType<JsonObject>().FirstOrDefault(i => Store.Long(i["uid"], -1) == uid);
            JsonObject data = item == null ? null : GameData.Equipment(Store.Long(item["id"], -1));
            if (data == null) return Reply.Error(409, "no item " + uid);
            int type = (int)Store.Long(data["type"], 0), uc = (int)Store.Long(item["uc"], 0);
            int cost = GameData.UpgradeCost(type, uc), beru = (int)Store.Long(account["beru"], 0);
            if (beru < cost) return Reply.Error(409, "upgrade costs " + cost + " beru, " + beru + " held");
            bool success = uc < GameData.MaxUpgrade && GameData.Roll.Next(100) < GameData.UpgradeChance[uc];
            if (success) item["uc"] = uc + 1;
            account["beru"] = beru - cost;
            JsonArray up = Store.List(item, "up");
            while (up.Count < 4) up.Add(0);
            GameData.RerollUpgrade(up, type, uc);
            JsonObject body = new JsonObject { ["dataItemEquipment"] = new JsonArray(item.DeepClone()), ["beru"] = beru - cost, ["success"] = success ? 1 : 0 };
            if (character != null)
            {
                JsonArray notices = Quest.Progress(account, character, new Dictionary<int, int> { [Quest.UpgradeItem] = 1 });
                body["quest"] = Quest.Quests(character);
                if (notices.Count > 0) body["questInfo"] = new JsonObject { ["data"] = notices }.ToJsonString(Reply.Json);
            }
            return Reply.Of(body, "item " + uid + (success ? " upgraded to " + (uc + 1) : " not upgraded") + " for " + cost);
        }
    }
}
