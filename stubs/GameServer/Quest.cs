// Stand-in for the Blast Breaker game server (no real server here): /QuestManager. The client has no quest rules
// (UICustomize.questInitialize runs for verified accounts only), so these are the stand-in's own: each character gets
// six quests a month (DataStateQuest param = objective, goal, current, reward beru, done) — 0..2 daily A, daily B and
// weekly, 3..5 their follow-ups, shown in place of quest i once it is done and unlocked for a token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Quest
    {
        public const int PlayBattle = 1, UpgradeItem = 2, UseSkill = 3, UseOverdrive = 4, UseXceed = 5, UseBooster = 6;  // DataStateQuest.Objectives
        const int Goal = 1, Current = 2, Reward = 3, Done = 4;   // DataStateQuest.Types
        const int UnlockCost = 1;                                // the token the unlock dialog shows (DataManager.questUnlockCost)

        // The month's quests: objective, goal, reward.
        static readonly int[][] Set =
        {
            new[] { PlayBattle, 3, 500 }, new[] { UseSkill, 20, 500 }, new[] { UpgradeItem, 3, 2000 },
            new[] { UseOverdrive, 5, 500 }, new[] { UseXceed, 3, 500 }, new[] { UseBooster, 1, 2000 },
        };

        public static Reply Handle(Store store, Request request)
        {
            if (request.Mode == "unlockCost") return Reply.Of(new JsonObject { ["cost"] = UnlockCost }, "cost " + UnlockCost);
            JsonObject account = store.Requester(request);
            if (account == null) return Reply.Error(401, "no verified account for this session or device");
            JsonObject character = Store.Character(account, request.GetInt("chaSlot", -1));
            if (character == null) return Reply.Error(409, "no active character in that slot");
            switch (request.Mode)
            {
                case "getData": return GetData(character);
                case "unlockQuest": return Unlock(account, character, request.GetInt("questId", -1));
                case "battleQuest": return Battle(account, character, request);
                default: return Reply.Error(400, "unknown mode '" + request.Mode + "'");
            }
        }

        // recQuestData: {"time","unlock","data":[{"param":[…]},…]} — the data inline, the whole body read as a DataSet.
        static Reply GetData(JsonObject character)
        {
            Fresh(character);
            return Reply.Of(new JsonObject
            {
                ["time"] = Store.Long(character["questTime"], 0), ["unlock"] = Store.Long(character["questUnlock"], 0),
                ["data"] = Store.List(character, "dataQuests").DeepClone(),
            }, Store.List(character, "dataQuests").Count + " quests");
        }

        // A new set when the character has none or has last month's (the month UIX's ChkRefreshQuest compares).
        static void Fresh(JsonObject character)
        {
            DateTime now = DateTime.UtcNow;
            DateTime time = DateTimeOffset.FromUnixTimeSeconds(Math.Max(0, Store.Long(character["questTime"], 0))).UtcDateTime;
            if (Store.List(character, "dataQuests").Count == 6 && time.Year == now.Year && time.Month == now.Month) return;
            character["questTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            character["questUnlock"] = 0;
            character["dataQuests"] = new JsonArray(Set.Select(q => (JsonNode)new JsonObject { ["param"] = Shapes.Ints(q[0], q[1], 0, q[2], 0) }).ToArray());
        }

        // recUnlockQuest: quest 0..2, done and still locked, opens its follow-up for a token. {"unlock","token"}.
        static Reply Unlock(JsonObject account, JsonObject character, int id)
        {
            Fresh(character);
            long unlock = Store.Long(character["questUnlock"], 0), token = Store.Long(account["token"], 0);
            if (id < 0 || id > 2 || Param(character, id, Done) != 1 || (unlock & (1 << id)) != 0) return Reply.Error(409, "quest " + id + " cannot be unlocked");
            if (token < UnlockCost) return Reply.Error(409, "unlocking costs " + UnlockCost + " token");
            character["questUnlock"] = unlock |= 1L << id;
            account["token"] = token -= UnlockCost;
            return Reply.Of(new JsonObject { ["unlock"] = unlock, ["token"] = token }, "quest " + id + " unlocked");
        }

        // recQuestBattleUpdate, after a battle: `skill`, `overdrive`, `xceed`, `booster` used, one battle played.
        // {"state":1,"quest","beru","complete"}.
        static Reply Battle(JsonObject account, JsonObject character, Request request)
        {
            Fresh(character);
            JsonArray notices = Progress(account, character, new Dictionary<int, int>
            {
                [PlayBattle] = 1, [UseSkill] = request.GetInt("skill", 0), [UseOverdrive] = request.GetInt("overdrive", 0),
                [UseXceed] = request.GetInt("xceed", 0), [UseBooster] = request.GetInt("booster", 0),
            });
            return Reply.Of(new JsonObject
            {
                ["state"] = 1, ["quest"] = Quests(character), ["beru"] = Store.Long(account["beru"], 0),
                ["complete"] = new JsonObject { ["data"] = notices }.ToJsonString(Reply.Json),
            }, notices.Count + " quest(s) completed");
        }

        // Adds the counts to the character's shown quests (slot i, or i+3 once i is done and unlocked); one reaching its goal
        // is done, pays its reward into the account and gives a QuestCompleteNotice {"id": its index}.
        public static JsonArray Progress(JsonObject account, JsonObject character, Dictionary<int, int> counts)
        {
            JsonArray notices = new JsonArray();
            JsonArray quests = Store.List(character, "dataQuests");
            if (quests.Count < 6) return notices;
            long unlock = Store.Long(character["questUnlock"], 0);
            for (int i = 0; i < 3; i++)
            {
                int shown = Param(character, i, Done) == 1 && (unlock & (1 << i)) != 0 ? i + 3 : i;
                int count;
                if (Param(character, shown, Done) == 1 || !counts.TryGetValue(Param(character, shown, 0), out count) || count <= 0) continue;
                JsonArray param = (JsonArray)quests[shown]["param"];
                param[Current] = Math.Min(Param(character, shown, Goal), Param(character, shown, Current) + count);
                if (Param(character, shown, Current) < Param(character, shown, Goal)) continue;
                param[Done] = 1;
                account["beru"] = Store.Long(account["beru"], 0) + Param(character, shown, Reward);
                notices.Add(new JsonObject { ["id"] = shown });
            }
            return notices;
        }

        // The character's quests as the client reads them: "<DataSet<DataStateQuest>>".
        public static string Quests(JsonObject character)
        {
            return new JsonObject { ["data"] = Store.List(character, "dataQuests").DeepClone() }.ToJsonString(Reply.Json);
        }

        static int Param(JsonObject character, int quest, int index)
        {
            return (int)Store.Long(Store.List(character, "dataQuests")[quest]["param"][index], 0);
        }
    }
}
