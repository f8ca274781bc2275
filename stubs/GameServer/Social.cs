// Stand-in for the Blast Breaker game server (no real server here): /MailManager, /FriendManager and /GuildManager
// of verified accounts. Invitations travel as mails (DataStateMail.invitation 1 friend, 2 guild); a guild lives as
// the DataStateGuild copy every member account holds, each copy rewritten on a change (Rank.cs reads them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Social
    {
        const int GuildBeru = 1000, GuildToken = 30, GuildLevel = 10;    // what the guild-create panel asks for (UICustomize.groupGuildCreate)

        public static Reply Handle(Store store, string path, Request request)
        {
            JsonObject account = store.Requester(request);
            if (account == null) return Reply.Error(401, "no verified account for this session or device");
            switch (path + " " + request.Mode)
            {
                case "/MailManager setRead": return MailRead(account, request);
                case "/MailManager getAttach": return MailAttachment(account, request);
                case "/MailManager delete": return MailDelete(account, request);
                case "/MailManager getAll": return Reply.Of(new JsonObject { ["mail"] = Strings(Store.List(account, "dataMails")) }, "mails");
                case "/FriendManager getAll": return Reply.Of(new JsonObject { ["friend"] = Strings(Store.List(account, "dataFriend")) }, "friends");
                case "/FriendManager request": return FriendRequest(store, account, request);
                case "/FriendManager accept": return FriendAccept(store, account, request);
                case "/FriendManager remove": return FriendRemove(store, account, request);
                case "/GuildManager getData": return Reply.Of(new JsonObject { ["data"] = Guild(account).ToJsonString(Reply.Json) }, "guild " + Guild(account)["ID"]);
                case "/GuildManager create": return GuildCreate(store, account, request);
                case "/GuildManager invite": return GuildInvite(store, account, request);
                case "/GuildManager accept": return GuildAccept(store, account, request);
                case "/GuildManager kick": return GuildKick(store, account, request);
                case "/GuildManager leave": return GuildLeave(store, account);
                case "/GuildManager promote": return GuildPromote(store, account, request);
                default: return Reply.Error(400, "unknown mode '" + request.Mode + "'");
            }
        }

        static JsonArray Strings(JsonArray list)
        {
            return new JsonArray(list.Select(o => (JsonNode)o.ToJsonString(Reply.Json)).ToArray());
        }

        static JsonObject Mail(JsonObject account, Request request)
        {
            int id = request.GetInt("mailId", -1);
            return Store.List(account, "dataMails").OfType<JsonObject>().FirstOrDefault(m => Store.Long(m["id"], -1) == id);
        }

        // Puts a mail in the account's mailbox under an id unique there.
        public static JsonObject Send(JsonObject account, string title, string content, int invitation, string from, long fromId, JsonArray usable, JsonArray equipment)
        {
            JsonArray mails = Store.List(account, "dataMails");
            JsonObject mail = new JsonObject
            {
                ["id"] = mails.Count == 0 ? 1 : mails.Max(m => Store.Long(m["id"], 0)) + 1, ["read"] = false, ["title"] = title, ["content"] = content,
                ["invitation"] = invitation, ["from"] = from, ["fromID"] = fromId, ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["itemUsable"] = usable ?? new JsonArray(), ["itemEquipment"] = equipment ?? new JsonArray(),
            };
            mails.Add(mail);
            return mail;
        }

        // reqMailRead: {"mailId"}.
        static Reply MailRead(JsonObject account, Request request)
        {
            JsonObject mail = Mail(account, request);
            if (mail == null) return Reply.Error(404, "no mail " + request.Get("mailId"));
            mail["read"] = true;
            return Reply.Of(new JsonObject { ["mailId"] = mail["id"].DeepClone() }, "mail " + mail["id"] + " read");
        }

        // reqMailDelete: {"mailId"}.
        static Reply MailDelete(JsonObject account, Request request)
        {
            JsonObject mail = Mail(account, request);
            if (mail == null) return Reply.Error(404, "no mail " + request.Get("mailId"));
            Store.List(account, "dataMails").Remove(mail);
            return Reply.Of(new JsonObject { ["mailId"] = mail["id"].DeepClone() }, "mail " + mail["id"] + " deleted");
        }

        // reqMailGetAttach: the guest rule (recMailGetAttach_Guest, DataManager.CheckMergInventory / StartMergInventory):
        // stacks topped up to the item's stack size, then new stacks, each equipment item a new uid; too few free slots →
        // {"event":2,"slot":needed}; else the mail goes and {"event":1,"flagUse","flagEquip","data":"<the items>","mailId"}.
        static Reply MailAttachment(JsonObject account, Request request)
        {
            JsonObject mail = Mail(account, request);
            if (mail == null) return Reply.Error(404, "no mail " + request.Get("mailId"));
            JsonArray usable = Store.List(account, "dataItemUsable"), items = Store.List(account, "dataItemEquipment");
            JsonArray addUse = Store.List(mail, "itemUsable"), addEquip = Store.List(mail, "itemEquipment");
            if (addUse.Any(u => GameData.Stack(Store.Long(u["id"], -1)) <= 0)) return Reply.Error(409, "mail " + mail["id"] + " holds an unknown item");
            int free = (int)Store.Long(account["inventorySlot"], 0) - usable.Count - items.Count;
            int needed = Merge(usable.DeepClone().AsArray(), addUse) + addEquip.Count;
            if (needed > free) return Reply.Of(new JsonObject { ["event"] = 2, ["slot"] = needed }, needed + " slot(s) needed, " + free + " free");
            Merge(usable, addUse);
            foreach (JsonNode item in addEquip)
            {
                JsonObject copy = (JsonObject)item.DeepClone();
                copy["uid"] = Lobby.FreeUid(items, -1);
                items.Add(copy);
            }
            Store.List(account, "dataMails").Remove(mail);
            JsonObject data = new JsonObject { ["dataItemUsable"] = usable.DeepClone(), ["dataItemEquipment"] = items.DeepClone() };
            return Reply.Of(new JsonObject
            {
                ["event"] = 1, ["flagUse"] = addUse.Count > 0, ["flagEquip"] = addEquip.Count > 0, ["data"] = data.ToJsonString(Reply.Json), ["mailId"] = mail["id"].DeepClone(),
            }, "mail " + mail["id"] + " attachment taken");
        }

        // Adds the usable items into the stacks (partial stacks first); the number of new stacks it made.
        public static int Merge(JsonArray stacks, JsonArray add)
        {
            int made = 0;
            foreach (IGrouping<long, JsonNode> kind in add.GroupBy(u => Store.Long(u["id"], -1)))
            {
                long left = kind.Sum(u => Store.Long(u["quan"], 0));
                int stack = GameData.Stack(kind.Key);
                foreach (JsonNode s in stacks.Where(s => Store.Long(s["id"], -1) == kind.Key && Store.Long(s["quan"], 0) < stack))
                {
                    if (left <= 0) break;
                    long put = Math.Min(left, stack - Store.Long(s["quan"], 0));
                    s["quan"] = Store.Long(s["quan"], 0) + put;
                    left -= put;
                }
                for (; left > 0; left -= stack, made++)
                {
                    stacks.Add(new JsonObject { ["id"] = kind.Key, ["quan"] = Math.Min(left, stack) });
                }
            }
            return made;
        }

        static JsonObject Target(Store store, Request request)
        {
            long id;
            return long.TryParse(request.Get("targetId"), out id) ? store.Find(id) : null;
        }

        static bool Friends(JsonObject a, JsonObject b)
        {
            return Store.List(a, "dataFriend").Any(f => Store.Long(f["ID"], -1) == Store.Id(b));
        }

        // reqFriendRequest: an invitation mail to the target. {"success":1,"msg"}.
        static Reply FriendRequest(Store store, JsonObject account, Request request)
        {
            JsonObject target = Target(store, request);
            if (target == null || target == account) return Reply.Error(404, "no other account " + request.Get("targetId"));
            if (Friends(account, target)) return Reply.Error(409, "already friends");
            string name = Store.Str(account["NickName"]);
            Send(target, "Friend Request", name + " wants to be your friend.", 1, name, Store.Id(account), null, null);
            return Reply.Of(new JsonObject { ["success"] = 1, ["msg"] = "request sent to " + Store.Str(target["NickName"]) }, "friend request to " + Store.Id(target));
        }

        // reqFriendAccept: from the invitation mail; both become friends. {"ID","nickName","mailId"}.
        static Reply FriendAccept(Store store, JsonObject account, Request request)
        {
            JsonObject mail = Mail(account, request), target = Target(store, request);
            if (mail == null || Store.Long(mail["invitation"], 0) != 1 || target == null || Store.Long(mail["fromID"], -1) != Store.Id(target)) return Reply.Error(404, "no such friend invitation");
            if (!Friends(account, target)) Store.List(account, "dataFriend").Add(new JsonObject { ["ID"] = Store.Id(target), ["nickName"] = Store.Str(target["NickName"]) });
            if (!Friends(target, account)) Store.List(target, "dataFriend").Add(new JsonObject { ["ID"] = Store.Id(account), ["nickName"] = Store.Str(account["NickName"]) });
            Store.List(account, "dataMails").Remove(mail);
            return Reply.Of(new JsonObject { ["ID"] = Store.Id(target), ["nickName"] = Store.Str(target["NickName"]), ["mailId"] = mail["id"].DeepClone() },
                Store.Id(account) + " and " + Store.Id(target) + " are friends");
        }

        // reqFriendRemove: both sides. {"success":1,"targetId"}.
        static Reply FriendRemove(Store store, JsonObject account, Request request)
        {
            JsonObject target = Target(store, request);
            if (target == null || !Friends(account, target)) return Reply.Error(404, "no friend " + request.Get("targetId"));
            Store.List(account, "dataFriend").RemoveAll(f => Store.Long(f["ID"], -1) == Store.Id(target));
            Store.List(target, "dataFriend").RemoveAll(f => Store.Long(f["ID"], -1) == Store.Id(account));
            return Reply.Of(new JsonObject { ["success"] = 1, ["targetId"] = Store.Id(target) }, "friend " + Store.Id(target) + " removed");
        }

        static JsonObject Guild(JsonObject account)
        {
            JsonObject guild = account["dataGuild"] as JsonObject;
            return guild != null && Store.Long(guild["ID"], -1) != -1 ? guild : NoGuild();
        }

        static JsonObject NoGuild()
        {
            return new JsonObject { ["ID"] = -1, ["guildLeader"] = -1L, ["guildName"] = "n/a", ["guildMember"] = new JsonArray() };
        }

        static long GuildId(JsonObject account) { return Store.Long(Guild(account)["ID"], -1); }

        // Gives every member named in the guild its copy.
        static void Write(Store store, JsonObject guild)
        {
            foreach (JsonNode member in Store.List(guild, "guildMember"))
            {
                JsonObject account = store.Find(Store.Long(member["ID"], -1));
                if (account != null) account["dataGuild"] = guild.DeepClone();
            }
        }

        static bool IsLeader(JsonObject account)
        {
            return GuildId(account) != -1 && Store.Long(Guild(account)["guildLeader"], -1) == Store.Id(account);
        }

        // reqGuildCreate: a name longer than 5 that no guild has (else {"result":"nameInvalid"}); 1000 beru, 30 tokens and a
        // level-10 character, as the create panel requires. {"success":1,"token","beru"}.
        static Reply GuildCreate(Store store, JsonObject account, Request request)
        {
            string name = request.Get("name").Trim();
            if (GuildId(account) != -1) return Reply.Error(409, "already in a guild");
            if (name.Length <= 5 || store.Accounts.Any(a => GuildId(a) != -1 && Store.SameName(Store.Str(Guild(a)["guildName"]), name)))
            {
                return Reply.Of(new JsonObject { ["result"] = "nameInvalid" }, "guild name '" + name + "' invalid or taken");
            }
            long beru = Store.Long(account["beru"], 0), token = Store.Long(account["token"], 0);
            if (beru < GuildBeru || token < GuildToken || !Store.Characters(account).Any(c => Store.Long(c["State"], 0) == Store.Active && Store.Long(c["lv"], 1) >= GuildLevel))
            {
                return Reply.Error(409, "a guild needs " + GuildBeru + " beru, " + GuildToken + " tokens and a level-" + GuildLevel + " character");
            }
            account["beru"] = beru -= GuildBeru;
            account["token"] = token -= GuildToken;
            long id = store.Accounts.Select(GuildId).DefaultIfEmpty(0).Max() + 1;
            Write(store, new JsonObject
            {
                ["ID"] = id, ["guildLeader"] = Store.Id(account), ["guildName"] = name,
                ["guildMember"] = new JsonArray(new JsonObject { ["ID"] = Store.Id(account), ["nickName"] = Store.Str(account["NickName"]) }),
            });
            return Reply.Of(new JsonObject { ["success"] = 1, ["token"] = token, ["beru"] = beru }, "guild " + id + " '" + name + "' created");
        }

        // reqGuildInvite: an invitation mail whose fromID is the guild (mailAccept hands it back as the guild id). {"data"}.
        static Reply GuildInvite(Store store, JsonObject account, Request request)
        {
            JsonObject target = Target(store, request), guild = Guild(account);
            if (GuildId(account) == -1) return Reply.Error(409, "not in a guild");
            if (target == null || GuildId(target) != -1) return Reply.Error(409, "no account " + request.Get("targetId") + " outside a guild");
            Send(target, "Guild Invitation", Store.Str(account["NickName"]) + " invites you to the guild " + Store.Str(guild["guildName"]) + ".", 2,
                Store.Str(account["NickName"]), GuildId(account), null, null);
            return Reply.Of(new JsonObject { ["data"] = guild.ToJsonString(Reply.Json) }, "guild invitation to " + Store.Id(target));
        }

        // reqGuildAccept: `guilId` (sic) and the invitation mail. {"mailId"}.
        static Reply GuildAccept(Store store, JsonObject account, Request request)
        {
            JsonObject mail = Mail(account, request);
            long id = request.GetInt("guilId", -1);
            JsonObject member = store.Accounts.FirstOrDefault(a => GuildId(a) == id);
            if (mail == null || Store.Long(mail["invitation"], 0) != 2 || Store.Long(mail["fromID"], -1) != id || member == null) return Reply.Error(404, "no such guild invitation");
            if (GuildId(account) != -1) return Reply.Error(409, "already in a guild");
            JsonObject guild = (JsonObject)Guild(member).DeepClone();
            Store.List(guild, "guildMember").Add(new JsonObject { ["ID"] = Store.Id(account), ["nickName"] = Store.Str(account["NickName"]) });
            Write(store, guild);
            Store.List(account, "dataMails").Remove(mail);
            return Reply.Of(new JsonObject { ["mailId"] = mail["id"].DeepClone() }, Store.Id(account) + " joined guild " + id);
        }

        // reqGuildKick: the leader removes another member. {"targetId"}.
        static Reply GuildKick(Store store, JsonObject account, Request request)
        {
            JsonObject target = Target(store, request);
            if (!IsLeader(account) || target == null || target == account || GuildId(target) != GuildId(account)) return Reply.Error(409, "only the leader kicks another member");
            JsonObject guild = (JsonObject)Guild(account).DeepClone();
            Store.List(guild, "guildMember").RemoveAll(m => Store.Long(m["ID"], -1) == Store.Id(target));
            Write(store, guild);
            target["dataGuild"] = NoGuild();
            return Reply.Of(new JsonObject { ["targetId"] = Store.Id(target) }, Store.Id(target) + " kicked");
        }

        // reqGuildLeave: a member leaves; the leader alone disbands the guild; a leader with members is refused. {"success":1}.
        static Reply GuildLeave(Store store, JsonObject account)
        {
            JsonObject guild = (JsonObject)Guild(account).DeepClone();
            if (GuildId(account) == -1) return Reply.Error(409, "not in a guild");
            if (IsLeader(account) && Store.List(guild, "guildMember").Count > 1) return Reply.Error(409, "the leader of members cannot leave");
            Store.List(guild, "guildMember").RemoveAll(m => Store.Long(m["ID"], -1) == Store.Id(account));
            Write(store, guild);
            account["dataGuild"] = NoGuild();
            return Reply.Of(new JsonObject { ["success"] = 1 }, Store.Id(account) + " left guild " + guild["ID"]);
        }

        // reqGuildPromote: the leader hands the lead to a member. {"leader"}.
        static Reply GuildPromote(Store store, JsonObject account, Request request)
        {
            JsonObject target = Target(store, request);
            if (!IsLeader(account) || target == null || GuildId(target) != GuildId(account)) return Reply.Error(409, "only the leader promotes a member");
            JsonObject guild = (JsonObject)Guild(account).DeepClone();
            guild["guildLeader"] = Store.Id(target);
            Write(store, guild);
            return Reply.Of(new JsonObject { ["leader"] = Store.Id(target) }, Store.Id(target) + " leads guild " + guild["ID"]);
        }
    }
}
