// Stand-in for the Blast Breaker game server (no real server here): /Authentication, the modes NetworkManager posts —
// checkName (reqCheckAccountName), transfer (transferData: a guest's save becomes a verified account), FBLogin
// (FB_Login_Start) and FBReLogin (FB_ReLogin_Start, by the `bboDevice` session cookie). There is no Facebook here:
// the access token FBLogin brings stands for the Facebook user it was issued to (the Facebook stand-in's
// "stand-in-token-" and the user's id).
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Authentication
    {
        const string TokenPrefix = "stand-in-token-";

        public static Reply Handle(Store store, Request request)
        {
            switch (request.Mode)
            {
                case "checkName": return CheckName(store, request);
                case "transfer": return Transfer(store, request);
                case "FBLogin": return FacebookLogin(store, request);
                case "FBReLogin": return FacebookReLogin(store, request);
                default: return Reply.Error(400, "unknown mode '" + request.Mode + "'");
            }
        }

        // recCheckAccountName: {"state": 0 name invalid | 1 free | 2 held by another account}.
        static Reply CheckName(Store store, Request request)
        {
            string name = request.Get("name").Trim();
            int state = !Store.NameRule.IsMatch(name) ? 0 : store.NickNameTaken(name) ? 2 : 1;
            return Reply.Of(new JsonObject { ["state"] = state }, "state " + state + " for '" + name + "'");
        }

        // transferData: `name` the nickname, `data` the guest save (DataStateAccount JSON) or "no" for a fresh account.
        // {"status":1,"data":"<DataStateAccount JSON>"} and the session cookie; a refused name gets {"status":0,"result":…}.
        // Only on the session FBLogin opened for a Facebook user with no account yet, the account bound to that user.
        static Reply Transfer(Store store, Request request)
        {
            Session session = store.SessionOf(request);
            if (session == null || session.Device != request.Device || session.FacebookId == null) return Reply.Error(401, "no Facebook session");
            if (session.AccountId > 0 || store.FindByFacebook(session.FacebookId) != null) return Reply.Error(409, "facebook user already has an account");
            string name = request.Get("name").Trim();
            if (!Store.NameRule.IsMatch(name)) return Reply.Of(new JsonObject { ["status"] = 0, ["result"] = "nameInvalid" }, "name '" + name + "' invalid");
            if (store.NickNameTaken(name)) return Reply.Of(new JsonObject { ["status"] = 0, ["result"] = "nameExist" }, "name '" + name + "' taken");
            JsonObject account;
            string data = request.Get("data");
            if (data == "no")
            {
                account = Shapes.DefaultAccount();
            }
            else
            {
                try
                {
                    account = JsonNode.Parse(data) as JsonObject;
                }
                catch (JsonException)
                {
                    account = null;
                }
                if (account == null || !(account["dataCharacters"] is JsonArray)) return Reply.Error(400, "data is not a saved account");
            }
            account["uniqueID"] = 0L;
            long id = store.Add(account, request.Device, session.FacebookId);
            account["NickName"] = name;
            account["accountType"] = 1;
            account["verifiedType"] = 1;
            account["accName"] = session.FacebookId;
            int slot = 0;
            foreach (JsonObject character in Store.Characters(account))
            {
                character["markID"] = id;
                character["markIndex"] = slot++;
            }
            session.AccountId = id;
            return SignedIn(session, account, "account " + id + " '" + name + "'" + (data == "no" ? " (new)" : " (from guest save)"));
        }

        // FB_Login_Start: `token` the Facebook access token. The user's account → status 1 with it; a user with no
        // account yet → status 0 (the client asks for a nickname, then posts transfer). Either way the session cookie.
        static Reply FacebookLogin(Store store, Request request)
        {
            string token = request.Get("token").Trim();
            if (token.Length == 0) return Reply.Error(401, "no access token");
            Session session = store.OpenSession(request);
            session.FacebookId = token.StartsWith(TokenPrefix) ? token.Substring(TokenPrefix.Length) : token;
            JsonObject account = store.FindByFacebook(session.FacebookId);
            session.AccountId = account != null ? Store.Id(account) : -1;
            return account != null ? SignedIn(session, account, "facebook user signed in to " + session.AccountId) : Register(session);
        }

        // FB_ReLogin_Start: the session of the `bboDevice` cookie, from the device that opened it.
        static Reply FacebookReLogin(Store store, Request request)
        {
            Session session = store.SessionOf(request);
            if (session == null) return Reply.Error(401, "no session");
            if (session.Device != request.Device) return Reply.Error(401, "session belongs to another device");
            JsonObject account = session.AccountId > 0 ? store.Find(session.AccountId) : null;
            return account != null ? SignedIn(session, account, "session signed in to " + session.AccountId) : Register(session);
        }

        static Reply SignedIn(Session session, JsonObject account, string note)
        {
            Reply reply = Reply.Of(new JsonObject { ["status"] = 1, ["data"] = account.ToJsonString(Reply.Json) }, note);
            reply.SetCookie = Store.Cookie(session);
            return reply;
        }

        static Reply Register(Session session)
        {
            Reply reply = Reply.Of(new JsonObject { ["status"] = 0 }, "not registered yet");
            reply.SetCookie = Store.Cookie(session);
            return reply;
        }
    }
}
