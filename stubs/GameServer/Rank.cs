// Stand-in for the Blast Breaker game server (no real server here): /Rank (reqRankData), the solo and guild
// rankings of the current weekly season (Monday 00:00 UTC to the next), computed from the accounts held:
// solo from each active character's best battle (DataStateBattle: play, score, time, wave), guild from the
// guild scores the characters carry (guildRank: guild ID, score, time stamp) inside the season.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Rank
    {
        const int SoloMax = 100, GuildMax = 40;    // ConfigRanking.solo / .guild

        // recRankData: {"solo":"<DataManager.RankSoloData>","guild":"<DataManager.RankGuildData>"}.
        public static Reply Handle(Store store, Request request)
        {
            if (request.Mode != "getData") return Reply.Error(400, "unknown mode '" + request.Mode + "'");
            JsonObject data = Data(store);
            string note = data["note"].GetValue<string>();
            data.Remove("note");
            return Reply.Of(data, note);
        }

        // The season's first day (Monday, UTC).
        public static DateTime SeasonStart()
        {
            DateTime now = DateTime.UtcNow;
            return now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
        }

        // {"solo","guild"}, plus a note for the log that callers remove.
        public static JsonObject Data(Store store)
        {
            DateTime start = SeasonStart();
            DateTime end = start.AddDays(7);
            long timeStart = new DateTimeOffset(start).ToUnixTimeSeconds(), timeEnd = new DateTimeOffset(end).ToUnixTimeSeconds();

            // Solo: data = accID, chaSlot, chaLevel, chaClass, score, time, wave (DataStateRankSolo); best wave, then fastest, then score.
            var solo = store.Accounts.SelectMany(a => Store.Characters(a).Select((c, slot) => new { a, c, slot }))
                .Where(x => Store.Long(x.c["State"], 0) == Store.Active)
                .Select(x => new { x.a, x.c, x.slot, battle = Battle(x.c) })
                .Where(x => x.battle[0] > 0 && x.battle[3] > 0)
                .OrderByDescending(x => x.battle[3]).ThenBy(x => x.battle[2]).ThenByDescending(x => x.battle[1]).ThenBy(x => Store.Id(x.a)).ThenBy(x => x.slot)
                .Take(SoloMax)
                .Select((x, no) => (JsonNode)new JsonObject
                {
                    ["nname"] = Store.Str(x.a["NickName"]), ["cname"] = Store.Str(x.c["Name"]), ["no"] = no,
                    ["data"] = new JsonArray(Store.Id(x.a), x.slot, Store.Long(x.c["lv"], 1), Store.Long(x.c["classType"], 0), x.battle[1], x.battle[2], x.battle[3]),
                }).ToArray();

            // Guild: data = ID, score, member, 0 (DataStateRankGuild); members are the accounts whose dataGuild has that ID.
            var guild = store.Accounts.Select(a => new { a, g = a["dataGuild"] as JsonObject })
                .Where(x => x.g != null && Store.Long(x.g["ID"], -1) != -1)
                .GroupBy(x => Store.Long(x.g["ID"], -1))
                .Select(grp => new
                {
                    id = grp.Key,
                    name = Store.Str((grp.FirstOrDefault(x => Store.Long(x.g["guildLeader"], -1) == Store.Id(x.a)) ?? grp.First()).g["guildName"]),
                    members = grp.Count(),
                    score = grp.SelectMany(x => Store.Characters(x.a)).Select(c => c["guildRank"] as JsonArray)
                        .Where(r => r != null && r.Count >= 3 && Store.Long(r[0], -1) == grp.Key && Store.Long(r[2], 0) >= timeStart && Store.Long(r[2], 0) <= timeEnd)
                        .Sum(r => Store.Long(r[1], 0)),
                })
                .OrderByDescending(x => x.score).ThenBy(x => x.id)
                .Take(GuildMax)
                .Select((x, no) => (JsonNode)new JsonObject
                {
                    ["name"] = x.name, ["no"] = no, ["data"] = new JsonArray(x.id, x.score, (long)x.members, 0L),
                }).ToArray();

            JsonObject soloData = Season(timeStart, timeEnd, start, end);
            soloData["data"] = new JsonArray(solo);
            JsonObject guildData = Season(timeStart, timeEnd, start, end);
            guildData["data"] = new JsonArray(guild);
            return new JsonObject { ["solo"] = soloData.ToJsonString(Reply.Json), ["guild"] = guildData.ToJsonString(Reply.Json),
                ["note"] = solo.Length + " solo, " + guild.Length + " guild entries" };
        }

        // state 1: the season is running.
        static JsonObject Season(long timeStart, long timeEnd, DateTime start, DateTime end)
        {
            return new JsonObject
            {
                ["state"] = 1, ["dayStart"] = start.ToString("yyyy-MM-dd"), ["dayEnd"] = end.AddDays(-1).ToString("yyyy-MM-dd"),
                ["timeStart"] = timeStart, ["timeEnd"] = timeEnd,
            };
        }

        static long[] Battle(JsonObject character)
        {
            JsonArray data = (character["dataBattle"] as JsonObject)?["data"] as JsonArray;
            long[] values = new long[4];
            for (int i = 0; data != null && i < 4 && i < data.Count; i++) values[i] = Store.Long(data[i], 0);
            return values;
        }
    }
}
