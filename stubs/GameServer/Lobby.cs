// Stand-in for the Blast Breaker game server (no real server here): /Lobby (reqLobbyUnit: the other players'
// units the lobby and battles show) and the /AccountManager modes of a verified account's characters —
// createCharacter, deleteCharacter (UICharacterManager through NetworkManager) and getUnit (reqUnitData);
// the other modes are Customize.cs's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Lobby
    {
        const int MaxUnits = 30;

        // reqLobbyUnit: `level` the player's highest character level. DataManager.DataSet<DataStateUnit>:
        // {"data":[unit, …]} — the other accounts with an active character, nearest in level first.
        public static Reply Units(Store store, Request request)
        {
            int level = request.GetInt("level", 0);
            JsonObject self = store.Requester(request);
            List<JsonObject> others = store.Accounts
                .Where(a => a != self && Store.Characters(a).Any(c => Store.Long(c["State"], 0) == Store.Active))
                .OrderBy(a => Math.Abs(Store.Characters(a).Max(c => Store.Long(c["lv"], 1)) - level))
                .ThenBy(Store.Id)
                .Take(MaxUnits)
                .ToList();
            JsonArray units = new JsonArray(others.Select(a => (JsonNode)Shapes.Unit(a)).ToArray());
            return Reply.Of(new JsonObject { ["data"] = units }, others.Count + " unit(s) near level " + level);
        }

        public static Reply AccountManager(Store store, Request request)
        {
            JsonObject account = store.Requester(request);
            if (account == null) return Reply.Error(401, "no verified account for this session or device");
            switch (request.Mode)
            {
                case "createCharacter": return CreateCharacter(store, account, request);
                case "deleteCharacter": return DeleteCharacter(account, request);
                case "getUnit": return GetUnit(store, request);
                default: return Customize.Handle(account, request);
            }
        }

        // recCreateCharacterComplete: {"success":1,"slot":n,"character":"<DataStateCharacter>","weapon":"<DataStateItemEquipment>",
        // "armor":"<…>"}; a refused name {"result":"nameInvalid"|"nameExist"}; anything else an error status (recCreateCharacterFail).
        static Reply CreateCharacter(Store store, JsonObject account, Request request)
        {
            int slot = request.GetInt("slot", -1);
            int classType = request.GetInt("charClass", 0);
            string name = request.Get("charName").Trim();
            if (!Store.NameRule.IsMatch(name)) return Reply.Of(new JsonObject { ["result"] = "nameInvalid" }, "name '" + name + "' invalid");
            if (store.CharacterNameTaken(name)) return Reply.Of(new JsonObject { ["result"] = "nameExist" }, "name '" + name + "' taken");
            if (classType != 100 && classType != 200 && classType != 300) return Reply.Error(400, "no class " + classType);
            JsonArray characters = account["dataCharacters"] as JsonArray;
            if (characters == null || slot < 0 || slot >= Store.Long(account["chaSlotTotal"], 1) || slot >= characters.Count) return Reply.Error(409, "no slot " + slot);
            if (Store.Long(characters[slot]["State"], Store.Empty) != Store.Empty) return Reply.Error(409, "slot " + slot + " is not empty");

            JsonArray items = account["dataItemEquipment"] as JsonArray;
            if (items == null) account["dataItemEquipment"] = items = new JsonArray();
            int weaponUid = FreeUid(items, -1);
            int armorUid = FreeUid(items, weaponUid);
            JsonObject weapon = Shapes.Equipment(Shapes.Weapon(classType), weaponUid);
            JsonObject armor = Shapes.Equipment(Shapes.Armor(classType), armorUid);
            JsonObject character = Shapes.NewCharacter(classType, name, Store.Id(account), slot, weaponUid, armorUid);
            characters[slot] = character;
            items.Add(weapon);
            items.Add(armor);
            return Reply.Of(new JsonObject
            {
                ["success"] = 1, ["slot"] = slot,
                ["character"] = character.ToJsonString(Reply.Json), ["weapon"] = weapon.ToJsonString(Reply.Json), ["armor"] = armor.ToJsonString(Reply.Json),
            }, "class " + classType + " '" + name + "' in slot " + slot + " of account " + Store.Id(account));
        }

        // recDeleteCharacterComplete: {"success":1,"slot":n,"data":"<the empty DataStateCharacter>"}; a slot without an
        // active character gets an error status (recDeleteCharacterFail).
        static Reply DeleteCharacter(JsonObject account, Request request)
        {
            int slot = request.GetInt("slot", -1);
            JsonArray characters = account["dataCharacters"] as JsonArray;
            if (characters == null || slot < 0 || slot >= characters.Count || Store.Long(characters[slot]["State"], Store.Empty) != Store.Active)
            {
                return Reply.Error(409, "no active character in slot " + slot);
            }
            string name = Store.Str(characters[slot]["Name"]);
            JsonObject empty = Shapes.EmptyCharacter();
            characters[slot] = empty;
            return Reply.Of(new JsonObject { ["success"] = 1, ["slot"] = slot, ["data"] = empty.ToJsonString(Reply.Json) },
                "'" + name + "' deleted from slot " + slot + " of account " + Store.Id(account));
        }

        // recUnitData: `unitId` an account, `groupId` 400 friend / 410 guild member, echoed: {"groupId":g,"unit":"<DataStateUnit>"}.
        static Reply GetUnit(Store store, Request request)
        {
            long id;
            JsonObject other = long.TryParse(request.Get("unitId"), out id) ? store.Find(id) : null;
            if (other == null) return Reply.Error(404, "no account " + request.Get("unitId"));
            int group = request.GetInt("groupId", 0);
            return Reply.Of(new JsonObject { ["groupId"] = group, ["unit"] = Shapes.Unit(other).ToJsonString(Reply.Json) }, "unit " + id);
        }

        // MathX.GetUniqueId: the lowest item uid from 100 up that the account does not use.
        public static int FreeUid(JsonArray items, int taken)
        {
            HashSet<long> used = new HashSet<long>(items.Select(i => Store.Long(i["uid"], -1))) { taken };
            int uid = 100;
            while (used.Contains(uid)) uid++;
            return uid;
        }
    }
}
