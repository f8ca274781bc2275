// Stand-in for the Blast Breaker game server (no real server here): /Battle — save (a battle kept to go on later),
// reward (posted by guests too: the result by the game's own wave rules, and for a verified account the guest
// branch's bookkeeping done on the account) and continue (tokens for another try).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Battle
    {
        public static Reply Handle(Store store, Request request)
        {
            JsonObject account = store.Requester(request);
            if (request.Mode == "reward") return Reward(store, account, request);
            if (account == null) return Reply.Error(401, "no verified account for this session or device");
            switch (request.Mode)
            {
                case "save": return Save(account, request);
                case "continue": return Continue(account);
                default: return Reply.Error(400, "unknown mode '" + request.Mode + "'");
            }
        }

        // A BattleSave {"wave","timeUse":[ms…],"timeRemain":[ms…]}, null when `data` is not one.
        static JsonObject Parse(Request request)
        {
            try
            {
                JsonObject save = JsonNode.Parse(request.Get("data")) as JsonObject;
                int wave = (int)Store.Long(save?["wave"], -1);
                return wave >= 0 && (save["timeUse"] as JsonArray)?.Count >= wave && (save["timeRemain"] as JsonArray)?.Count >= wave ? save : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // reqBattleSaveData: the body is the BattleSave itself.
        static Reply Save(JsonObject account, Request request)
        {
            JsonObject character = Store.Character(account, request.GetInt("chaSlot", -1));
            JsonObject save = Parse(request);
            if (character == null) return Reply.Error(409, "no active character in that slot");
            if (save == null) return Reply.Error(400, "data is not a battle save");
            character["saveBattle"] = save;
            return Reply.Of((JsonObject)save.DeepClone(), "battle saved at wave " + save["wave"]);
        }

        // reqBattleContinue: ConfigBattle.continueCost tokens; {"token"}.
        static Reply Continue(JsonObject account)
        {
            long token = Store.Long(account["token"], 0);
            if (token < GameData.ContinueCost) return Reply.Error(409, "continuing costs " + GameData.ContinueCost + " tokens, " + token + " held");
            account["token"] = token -= GameData.ContinueCost;
            return Reply.Of(new JsonObject { ["token"] = token }, "continued, " + token + " tokens left");
        }

        // reqBattleReward: the result (BattleResult) of the cleared waves — score and beru per wave by getWaveScore and
        // getWaveReward, beru doubled with `double`, exp by GameData.BattleExp. A guest gets it with "maxLv" and books it
        // itself; a verified account gets its new totals ("auth"), as the guest branch would book them, plus its record,
        // guild score and the rankings.
        static Reply Reward(Store store, JsonObject account, Request request)
        {
            JsonObject save = Parse(request);
            if (save == null) return Reply.Error(400, "data is not a battle save");
            int wave = (int)Store.Long(save["wave"], 0), score = 0, beru = 0, time = 0;
            for (int j = 0; j < wave; j++)
            {
                int waveScore = GameData.WaveScore(j + 1, (int)Store.Long(save["timeRemain"][j], 0));
                score += waveScore;
                beru += GameData.WaveReward(waveScore);
                time += (int)Store.Long(save["timeUse"][j], 0);
            }
            int doubled = request.GetInt("double", 0) == 1 ? 1 : 0;
            beru *= 1 + doubled;
            JsonObject result = new JsonObject
            {
                ["score"] = score, ["time"] = time, ["wave"] = wave, ["exp"] = GameData.BattleExp(score, request.GetInt("boostExp", 0) == 1),
                ["beru"] = beru, ["levelUp"] = false, ["quest"] = new JsonArray(),
            };
            JsonObject body = new JsonObject { ["double"] = doubled };
            JsonObject character = account == null ? null : Store.Character(account, request.GetInt("chaSlot", -1));
            if (account == null)
            {
                body["maxLv"] = GameData.MaxLevel;
            }
            else if (character == null)
            {
                return Reply.Error(409, "no active character in that slot");
            }
            else
            {
                character["exp"] = Store.Long(character["exp"], 0) + (int)result["exp"];
                bool levelUp = GameData.UpdateLevel(character, GameData.MaxLevel);
                GameData.UpdateStamina(character, levelUp);
                result["levelUp"] = levelUp;
                account["beru"] = Store.Long(account["beru"], 0) + beru;
                JsonArray record = Store.List(character["dataBattle"] as JsonObject ?? (JsonObject)(character["dataBattle"] = new JsonObject()), "data");
                while (record.Count < 4) record.Add(0);
                long[] best = record.Select(v => Store.Long(v, 0)).ToArray();   // play, score, time, wave
                record[0] = best[0] + 1;
                if (score > best[1]) record[1] = score;
                if (wave > best[3] || (wave == best[3] && time < best[2])) record[2] = time;
                if (wave > best[3]) record[3] = wave;
                character["saveBattle"] = new JsonObject { ["wave"] = 0, ["timeUse"] = new JsonArray(), ["timeRemain"] = new JsonArray() };
                GuildScore(account, character, score);
                JsonObject ranks = Rank.Data(store);
                body["auth"] = 1;
                body["lv"] = Store.Long(character["lv"], 1);
                body["exp"] = Store.Long(character["exp"], 0);
                body["stv"] = Store.Long(character["stv"], 0);
                body["stt"] = Store.Long(character["stt"], 0);
                body["beru"] = Store.Long(account["beru"], 0);
                body["record"] = new JsonObject { ["data"] = record.DeepClone() }.ToJsonString(Reply.Json);
                body["quest"] = Quest.Quests(character);
                body["rankSolo"] = ranks["solo"].DeepClone();
                body["rankGuild"] = ranks["guild"].DeepClone();
                if (character["guildRank"] is JsonArray guildRank && Store.Long(guildRank[0], -1) != -1)
                {
                    body["guildScore"] = new JsonObject { ["data"] = guildRank.DeepClone() }.ToJsonString(Reply.Json);
                }
            }
            body["result"] = result.ToJsonString(Reply.Json);
            return Reply.Of(body, (account == null ? "guest" : "account " + Store.Id(account)) + ": wave " + wave + ", score " + score + ", beru " + beru + ", exp " + result["exp"]);
        }

        // The character's guild score (guildRank: guild ID, score, time): its best battle in its guild this season.
        static void GuildScore(JsonObject account, JsonObject character, int score)
        {
            long guild = Store.Long((account["dataGuild"] as JsonObject)?["ID"], -1);
            if (guild == -1) return;
            JsonArray rank = character["guildRank"] as JsonArray;
            long seasonStart = new DateTimeOffset(Rank.SeasonStart()).ToUnixTimeSeconds();
            bool kept = rank != null && rank.Count >= 3 && Store.Long(rank[0], -1) == guild && Store.Long(rank[2], 0) >= seasonStart && Store.Long(rank[1], 0) >= score;
            if (!kept) character["guildRank"] = new JsonArray(guild, (long)score, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
    }
}
