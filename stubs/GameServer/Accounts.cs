// Stand-in for the Blast Breaker game server (no real server here): the accounts it keeps in memory, the devices
// and Facebook users they belong to, the sessions behind the `bboDevice` cookie, and the JSON shapes the client's
// JsonUtility reads (DataStateAccount, DataStateCharacter, DataStateItemEquipment, DataStateUnit — the field names
// of src/Assets/_Scripts/External_Scripts/Data/, enums as numbers). An account is kept as the JSON object it
// arrived as, so fields the stand-in does not touch travel back unchanged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
    public sealed class Session
    {
        public string Token;
        public string Device;
        public long AccountId = -1;     // the verified account signed in, -1 while none is
        public string FacebookId;       // the Facebook user signed in, waiting for registration when AccountId is -1
    }

    public sealed class Store
    {
        public const string SessionCookie = "bboDevice";    // the cookie NetworkManager.FB_ReLoginCheck looks for
        public const int Empty = 0, Active = 1;              // DataStateCharacter.States
        // Account and character names: 6 to 32 letters, digits or '_' (the rule of NetworkManager.recCreateCharacterGuest).
        public static readonly Regex NameRule = new Regex("^[A-Za-z0-9_]{6,32}$");

        public readonly List<JsonObject> Accounts = new List<JsonObject>();
        readonly Dictionary<string, long> deviceAccount = new Dictionary<string, long>();
        readonly Dictionary<string, long> facebookAccount = new Dictionary<string, long>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

        public JsonObject Find(long id)
        {
            return Accounts.Find(a => Id(a) == id);
        }

        public JsonObject FindByFacebook(string facebookId)
        {
            long id;
            return facebookAccount.TryGetValue(facebookId, out id) ? Find(id) : null;
        }

        // Keeps a new account under a fresh uniqueID (or its own, when free) and links it to its device and Facebook user.
        public long Add(JsonObject account, string device, string facebookId)
        {
            long id = Id(account);
            if (id <= 0 || Find(id) != null)
            {
                id = Math.Max(99999, Accounts.Count == 0 ? 0 : Accounts.Max(Id)) + 1;
                account["uniqueID"] = id;
            }
            Accounts.Add(account);
            if (!string.IsNullOrEmpty(device)) deviceAccount[device] = id;
            if (facebookId != null) facebookAccount[facebookId] = id;
            return id;
        }

        public Session SessionOf(Request request)
        {
            string token;
            Session session;
            return request.Cookies.TryGetValue(SessionCookie, out token) && sessions.TryGetValue(token, out session) ? session : null;
        }

        // The request's own session, or a new one for its device.
        public Session OpenSession(Request request)
        {
            Session session = SessionOf(request);
            if (session == null || session.Device != request.Device)
            {
                session = new Session { Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(), Device = request.Device };
                sessions[session.Token] = session;
            }
            return session;
        }

        public static string Cookie(Session session)
        {
            return SessionCookie + "=" + session.Token + "; Path=/; Max-Age=2592000; HttpOnly";
        }

        // The verified account behind a request: its session's, else the last one registered from its device; null for a guest.
        public JsonObject Requester(Request request)
        {
            Session session = SessionOf(request);
            if (session != null && session.AccountId > 0 && session.Device == request.Device)
            {
                return Find(session.AccountId);
            }
            long id;
            return deviceAccount.TryGetValue(request.Device, out id) ? Find(id) : null;
        }

        public bool NickNameTaken(string name)
        {
            return Accounts.Exists(a => SameName(Str(a["NickName"]), name));
        }

        public bool CharacterNameTaken(string name)
        {
            return Accounts.Exists(a => Characters(a).Exists(c => Long(c["State"], Empty) != Empty && SameName(Str(c["Name"]), name)));
        }

        // Seeds accounts from a file or a folder of files: {"data":[account, …]} (what DataManager.accBatchSaveData
        // writes) or one account object. Fields an account leaves out take the new account's defaults (Shapes.Seed);
        // an account's own `device` links it to that device, as if registered there.
        public int LoadAccounts(string path)
        {
            IEnumerable<string> files = Directory.Exists(path) ? Directory.GetFiles(path).OrderBy(f => f, StringComparer.Ordinal) : new[] { path };
            int count = 0;
            foreach (string file in files)
            {
                JsonObject root = JsonNode.Parse(File.ReadAllText(file)) as JsonObject;
                JsonArray list = root != null ? root["data"] as JsonArray : null;
                foreach (JsonNode node in list != null ? list.ToList() : new List<JsonNode> { root })
                {
                    if (node is JsonObject given)
                    {
                        JsonObject account = Shapes.Seed(given);
                        string device = Str(account["device"]);
                        account.Remove("device");
                        long id = Add(account, device.Length > 0 ? device : null, null);
                        int slot = 0;
                        foreach (JsonObject character in Characters(account))
                        {
                            character["markID"] = id;
                            character["markIndex"] = slot++;
                        }
                        count++;
                    }
                }
            }
            return count;
        }

        public static bool SameName(string a, string b)
        {
            return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public static long Id(JsonObject account)
        {
            return Long(account["uniqueID"], -1);
        }

        public static List<JsonObject> Characters(JsonObject account)
        {
            JsonArray list = account["dataCharacters"] as JsonArray;
            return list == null ? new List<JsonObject>() : list.OfType<JsonObject>().ToList();
        }

        // The account's list under that name, made empty when missing.
        public static JsonArray List(JsonObject owner, string name)
        {
            JsonArray list = owner[name] as JsonArray;
            if (list == null) owner[name] = list = new JsonArray();
            return list;
        }

        // The active character in that slot of the account, null when there is none.
        public static JsonObject Character(JsonObject account, int slot)
        {
            List<JsonObject> characters = Characters(account);
            return slot >= 0 && slot < characters.Count && Long(characters[slot]["State"], Empty) == Active ? characters[slot] : null;
        }

        public static long Long(JsonNode node, long fallback)
        {
            JsonValue value = node as JsonValue;
            long l;
            int i;
            double d;
            if (value == null) return fallback;
            if (value.TryGetValue(out l)) return l;
            if (value.TryGetValue(out i)) return i;
            if (value.TryGetValue(out d)) return (long)d;
            return fallback;
        }

        public static string Str(JsonNode node)
        {
            JsonValue value = node as JsonValue;
            string text;
            return value != null && value.TryGetValue(out text) ? text : string.Empty;
        }
    }

    // The shapes of new data, as the game's own defaults make them (ConfigAccount, ConfigCharacter, DataBaseCharacter).
    public static class Shapes
    {
        // ConfigAccount.GetData().defaultData, made verified.
        public static JsonObject DefaultAccount()
        {
            return new JsonObject
            {
                ["uniqueID"] = 0L, ["NickName"] = "Unnamed", ["chaSlotTotal"] = 1, ["chaPlayingSlot"] = 0,
                ["dataCharacters"] = new JsonArray(EmptyCharacter()), ["dataItemEquipment"] = new JsonArray(),
                ["accountType"] = 1, ["verifiedType"] = 0, ["accName"] = "n/a", ["beru"] = 1000, ["token"] = 300, ["inventorySlot"] = 60,
                ["dataItemUsable"] = new JsonArray(new JsonObject { ["id"] = 6, ["quan"] = 25 }),
                ["dataMails"] = new JsonArray(), ["dataFriend"] = new JsonArray(),
                ["dataGuild"] = new JsonObject { ["ID"] = -1, ["guildLeader"] = -1L, ["guildName"] = "n/a", ["guildMember"] = new JsonArray() },
            };
        }

        // A seeded account: the given fields over DefaultAccount's; a given character with a class and no State is a
        // NewCharacter of that class (its default weapon and armour added to the account) under the given fields.
        public static JsonObject Seed(JsonObject given)
        {
            JsonObject account = DefaultAccount();
            foreach (KeyValuePair<string, JsonNode> field in given)
            {
                account[field.Key] = field.Value == null ? null : field.Value.DeepClone();
            }
            JsonArray items = account["dataItemEquipment"] as JsonArray;
            JsonArray characters = account["dataCharacters"] as JsonArray ?? new JsonArray();
            for (int slot = 0; slot < characters.Count; slot++)
            {
                JsonObject character = characters[slot] as JsonObject;
                if (character == null || character["State"] != null) continue;
                int classType = (int)Store.Long(character["classType"], 0);
                int weaponUid = Lobby.FreeUid(items, -1), armorUid = Lobby.FreeUid(items, weaponUid);
                items.Add(Equipment(Weapon(classType), weaponUid));
                items.Add(Equipment(Armor(classType), armorUid));
                JsonObject made = NewCharacter(classType, Store.Str(character["Name"]), 0, slot, weaponUid, armorUid);
                foreach (KeyValuePair<string, JsonNode> field in character)
                {
                    made[field.Key] = field.Value == null ? null : field.Value.DeepClone();
                }
                characters[slot] = made;
            }
            account["chaSlotTotal"] = Math.Max(Store.Long(account["chaSlotTotal"], 1), characters.Count);
            return account;
        }

        // ConfigCharacter.defaultEmpty: a DataStateCharacter as its constructor leaves it, State Empty, classType None.
        public static JsonObject EmptyCharacter()
        {
            return new JsonObject
            {
                ["State"] = Store.Empty, ["markID"] = -1L, ["markIndex"] = -1, ["Name"] = "Unnamed", ["classType"] = 0,
                ["lv"] = 1, ["exp"] = 0, ["stv"] = 0, ["stt"] = 0L, ["storyProgress"] = 0, ["hairStyle"] = 0, ["hairColor"] = 0,
                ["equipmentSet"] = Ints(-1, -1, -1, -1, -1, -1), ["equipmentSetBase"] = Ints(-1, -1, -1, -1, -1, -1),
                ["dataSkill"] = new JsonArray(), ["skillActiveSet"] = Ints(-1, -1), ["skillPassiveSet"] = Ints(-1, -1, -1), ["itemSet"] = -1,
                ["questTime"] = -1, ["questUnlock"] = 0, ["dataQuests"] = new JsonArray(),
                ["mercSkillActiveSet"] = -1, ["mercSkillPassiveSet"] = -1, ["boostIndex"] = 0, ["boostState"] = 0,
                ["dataBattle"] = new JsonObject { ["data"] = Ints(0, 0, 0, 0) },
                ["saveBattle"] = new JsonObject { ["wave"] = 0, ["timeUse"] = new JsonArray(), ["timeRemain"] = new JsonArray() },
                ["guildRank"] = new JsonArray(-1L, 0L, 0L),
            };
        }

        // ConfigCharacter.default100/200/300 (class 100 Swordsman, 200 Archer, 300 Magician) as NetworkManager.recCreateCharacterGuest
        // fills it in: its name, full stamina (DataBasePlayer.GetStaminaMax(1)) from now, base weapon and armour worn under the given item uids.
        public static JsonObject NewCharacter(int classType, string name, long accountId, int slot, int weaponUid, int armorUid)
        {
            int c = classType / 100 - 1;
            int[] active = SkillActive[c], passive = SkillPassive[c], mercenary = SkillMercenaryPassive;
            JsonObject character = EmptyCharacter();
            character["State"] = Store.Active;
            character["markID"] = accountId;
            character["markIndex"] = slot;
            character["Name"] = name;
            character["classType"] = classType;
            character["stv"] = GameData.StaminaMax(1);
            character["stt"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            character["storyProgress"] = 101;
            character["hairColor"] = new[] { 3, 17, 11 }[c];
            character["equipmentSet"] = Ints(weaponUid, armorUid, -1, -1, -1, -1);
            character["equipmentSetBase"] = Ints(Weapon(classType), Armor(classType), -1, -1, -1, -1);
            character["dataSkill"] = new JsonArray(active.Concat(passive).Concat(mercenary).Select(id => (JsonNode)new JsonObject { ["id"] = id, ["lv"] = 1 }).ToArray());
            character["skillActiveSet"] = Ints(active[0], -1);
            character["skillPassiveSet"] = Ints(passive[0], -1, -1);
            character["mercSkillActiveSet"] = active[0];
            character["mercSkillPassiveSet"] = mercenary[0];
            return character;
        }

        // DataBaseCharacter.getSkillActiveList / getSkillPassiveList (Swordsman, Archer, Magician) and getMercenarySkillPassiveList.
        static readonly int[][] SkillActive =
        {
            new[] { 100400000, 100420000, 100430000, 100440000, 100450000, 100460000 },
            new[] { 200400000, 200410000, 200420000, 200430000, 200440000, 200450000 },
            new[] { 300400000, 300410000, 300420000, 300430000, 300440000, 300450000 },
        };
        static readonly int[][] SkillPassive =
        {
            new[] { 100100000, 100110000, 100120000, 100130000, 100140000, 100150000, 100160000 },
            new[] { 200100000, 200110000, 200120000, 200130000, 200140000, 200150000, 200160000 },
            new[] { 300100000, 300110000, 300120000, 300130000, 300140000, 300150000, 300160000 },
        };
        static readonly int[] SkillMercenaryPassive = { 900100000, 900110000, 900120000, 900130000, 900140000, 900150000 };

        // DataBaseCharacter.defaultWeapon / defaultEquipment.
        public static int Weapon(int classType) { return 300000 + (classType / 100 - 1) * 1000; }
        public static int Armor(int classType) { return 350000 + (classType / 100 - 1) * 1000; }

        public static JsonObject Equipment(int id, int uid)
        {
            return new JsonObject { ["id"] = id, ["uid"] = uid, ["up"] = Ints(0, 0, 0, 0), ["uc"] = 0 };
        }

        // What other players see of an account (DataStateUnit): its characters and the equipment they wear.
        public static JsonObject Unit(JsonObject account)
        {
            HashSet<long> worn = new HashSet<long>();
            foreach (JsonObject character in Store.Characters(account).Where(c => Store.Long(c["State"], 0) == Store.Active))
            {
                foreach (JsonNode uid in (character["equipmentSet"] as JsonArray) ?? new JsonArray()) worn.Add(Store.Long(uid, -1));
            }
            JsonArray items = new JsonArray();
            foreach (JsonNode item in (account["dataItemEquipment"] as JsonArray) ?? new JsonArray())
            {
                if (item is JsonObject o && worn.Contains(Store.Long(o["uid"], -2))) items.Add(o.DeepClone());
            }
            return new JsonObject
            {
                ["uniqueID"] = Store.Id(account), ["NickName"] = Store.Str(account["NickName"]),
                ["chaSlotTotal"] = Store.Long(account["chaSlotTotal"], 1), ["chaPlayingSlot"] = Store.Long(account["chaPlayingSlot"], 0),
                ["dataCharacters"] = (account["dataCharacters"] ?? new JsonArray()).DeepClone(), ["dataItemEquipment"] = items,
            };
        }

        public static JsonArray Ints(params int[] values)
        {
            return new JsonArray(values.Select(v => (JsonNode)v).ToArray());
        }
    }
}
