// Stand-in for the Blast Breaker game server (no real server here): /ShopManager, the premium shop. getData
// (reqShopData, posted by guests too) sends the stand-in's own catalogue in the shapes of PremiumShop
// (src/Scripts/Data/ConfigData/Store.cs) and ConfigStore, each one a JSON string; buyItem sells from it.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Shop
    {
        const int Currency = 0, Avatar = 1, Usable = 2, Expand = 3;     // PremiumShop.item.type
        const int Bundle = 0, Item = 1;                                  // PremiumShop.product.type

        // The catalogue's items: key → val (kind, base id, quantity, IAP price in cents, price in tokens, price in beru).
        // Token packs are the six of ConfigStore.GetData, bought through the store (IAP); beru packs cost tokens.
        static readonly Dictionary<string, int[]> Items = new Dictionary<string, int[]>
        {
            ["bbm.i.currency.900001.100"] = new[] { Currency, 900001, 100, 99, 0, 0 },
            ["bbm.i.currency.900002.420"] = new[] { Currency, 900002, 420, 399, 0, 0 },
            ["bbm.i.currency.900003.880"] = new[] { Currency, 900003, 880, 799, 0, 0 },
            ["bbm.i.currency.900004.2300"] = new[] { Currency, 900004, 2300, 1999, 0, 0 },
            ["bbm.i.currency.900005.6000"] = new[] { Currency, 900005, 6000, 4999, 0, 0 },
            ["bbm.i.currency.900006.12500"] = new[] { Currency, 900006, 12500, 9999, 0, 0 },
            ["bbm.i.currency.900101.1000"] = new[] { Currency, 900101, 1000, 0, 10, 0 },
            ["bbm.i.currency.900102.5000"] = new[] { Currency, 900102, 5000, 0, 45, 0 },
            ["bbm.i.avatar.300000.1"] = new[] { Avatar, 300000, 1, 0, 20, 2000 },
            ["bbm.i.avatar.350000.1"] = new[] { Avatar, 350000, 1, 0, 20, 2000 },
            ["bbm.i.avatar.301000.1"] = new[] { Avatar, 301000, 1, 0, 20, 2000 },
            ["bbm.i.avatar.351000.1"] = new[] { Avatar, 351000, 1, 0, 20, 2000 },
            ["bbm.i.avatar.302000.1"] = new[] { Avatar, 302000, 1, 0, 20, 2000 },
            ["bbm.i.avatar.352000.1"] = new[] { Avatar, 352000, 1, 0, 20, 2000 },
            ["bbm.i.item.000006.10"] = new[] { Usable, 6, 10, 0, 5, 400 },
            ["bbm.i.item.000030.1"] = new[] { Usable, 30, 1, 0, 3, 300 },
            ["bbm.i.item.000031.1"] = new[] { Usable, 31, 1, 0, 5, 500 },
            ["bbm.i.item.000032.1"] = new[] { Usable, 32, 1, 0, 8, 800 },
            ["bbm.i.expand.900200.5"] = new[] { Expand, 900200, 5, 0, 50, 0 },
            ["bbm.i.expand.900201.10"] = new[] { Expand, 900201, 10, 0, 90, 0 },
            ["bbm.i.expand.900300.1"] = new[] { Expand, 900300, 1, 0, 100, 0 },
            ["bbm.i.booster.000100.1"] = new[] { Usable, 100, 1, 0, 10, 0 },
        };

        // Bundles: key → name and text, price (cents, tokens, beru), the items it holds.
        static readonly Dictionary<string, (string[] desc, int[] price, string[] list)> Bundles = new Dictionary<string, (string[], int[], string[])>
        {
            ["bbm.b.starter"] = (new[] { "Starter Pack", "10 Potions and 1,000 Beru" }, new[] { 0, 12, 0 }, new[] { "bbm.i.item.000006.10", "bbm.i.currency.900101.1000" }),
        };

        // Items on sale: key → price (cents, tokens, beru; -1 none).
        static readonly Dictionary<string, int[]> Sales = new Dictionary<string, int[]> { ["bbm.i.item.000006.10"] = new[] { -1, 4, 300 } };

        // The shop's tabs (store0..store3), in order: currency, avatar, item, booster (in battle).
        static readonly string[] StoreNames = { "currency", "avatar", "item", "booster" };

        public static Reply Handle(Store store, Request request)
        {
            switch (request.Mode)
            {
                case "getData": return GetData();
                case "buyItem": return Buy(store.Requester(request), request);
                default: return Reply.Error(400, "unknown mode '" + request.Mode + "'");
            }
        }

        // reqShopBuyItem: `productType`/`productKey` paid by `payMethod` 1 (tokens) or 2 (beru), the sale price when
        // there is one. Too little → {"event":0}; else {"event":1,"token","beru"} and what the product brings:
        // currency at once, inventory slots ("invenSlot"), character slots ("character"), items by mail ("mail"), and from the
        // booster store (in battle) the boosters to apply at once ("booster").
        // Store purchases (method 0, and the hashed receipts of StoreManager.applyProduct, store "iap") are refused:
        // the billing stand-in never completes one.
        static Reply Buy(JsonObject account, Request request)
        {
            if (account == null) return Reply.Error(401, "no verified account for this session or device");
            int method = request.GetInt("payMethod", -1);
            string key = request.Get("productKey");
            bool bundle = request.GetInt("productType", -1) == Bundle;
            if (request.Get("store") == "iap" || method < 1 || method > 2) return Reply.Error(402, "no completed store purchase");
            if (bundle ? !Bundles.ContainsKey(key) : !Items.ContainsKey(key)) return Reply.Error(404, "no product " + key);
            int sale = Sales.TryGetValue(key, out int[] price) ? price[method] : -1;
            int cost = sale > 0 ? sale : bundle ? Bundles[key].price[method] : Items[key][3 + method];
            if (cost <= 0) return Reply.Error(409, "product " + key + " is not sold for " + (method == 1 ? "tokens" : "beru"));
            string currency = method == 1 ? "token" : "beru";
            long held = Store.Long(account[currency], 0);
            if (held < cost) return Reply.Of(new JsonObject { ["event"] = 0 }, key + " costs " + cost + " " + currency + ", " + held + " held");
            account[currency] = held - cost;

            JsonObject body = new JsonObject { ["event"] = 1 };
            JsonArray usable = new JsonArray(), equipment = new JsonArray();
            foreach (int[] val in bundle ? Bundles[key].list.Select(k => Items[k]) : new[] { Items[key] })
            {
                if (val[0] == Currency) account[val[1] < 900100 ? "token" : "beru"] = Store.Long(account[val[1] < 900100 ? "token" : "beru"], 0) + val[2];
                else if (val[0] == Avatar) equipment.Add(Shapes.Equipment(val[1], 0));
                else if (val[0] == Usable) usable.Add(new JsonObject { ["id"] = val[1], ["quan"] = val[2] });
                else if (val[1] < 900300)
                {
                    long slots = Store.Long(account["inventorySlot"], 0) + val[2];
                    account["inventorySlot"] = slots;
                    body["invenSlot"] = slots;
                }
                else
                {
                    JsonArray characters = Store.List(account, "dataCharacters");
                    for (int i = 0; i < val[2]; i++) characters.Add(Shapes.EmptyCharacter());
                    account["chaSlotTotal"] = characters.Count;
                    body["character"] = new JsonObject { ["data"] = characters.DeepClone() }.ToJsonString(Reply.Json);
                }
            }
            if (StoreOf(key) == "booster")
            {
                body["booster"] = new JsonObject { ["data"] = usable }.ToJsonString(Reply.Json);
            }
            else if (usable.Count + equipment.Count > 0)
            {
                body["mail"] = Social.Send(account, "Shop", "Your purchase.", 0, "Shop", 0, usable, equipment).ToJsonString(Reply.Json);
            }
            body["token"] = Store.Long(account["token"], 0);
            body["beru"] = Store.Long(account["beru"], 0);
            return Reply.Of(body, key + " bought for " + cost + " " + currency);
        }

        // recShopData: {"item","bundle","store0".."store3","label","sale","config"}, each a JSON string.
        static Reply GetData()
        {
            JsonObject body = new JsonObject
            {
                ["item"] = Set(Items.Select(i => new JsonObject { ["key"] = i.Key, ["val"] = Shapes.Ints(i.Value) })),
                ["bundle"] = Set(Bundles.Select(b => new JsonObject
                {
                    ["key"] = b.Key, ["desc"] = Strings(b.Value.desc), ["price"] = Shapes.Ints(b.Value.price), ["list"] = Strings(b.Value.list),
                })),
                ["label"] = Set(new[]
                {
                    new JsonObject { ["key"] = "bbm.b.starter", ["Type"] = Bundle, ["label"] = 2 },
                    new JsonObject { ["key"] = "bbm.i.avatar.301000.1", ["Type"] = Item, ["label"] = 1 },
                }),
                ["sale"] = Set(Sales.Select(p => new JsonObject { ["key"] = p.Key, ["Type"] = Item, ["price"] = Shapes.Ints(p.Value) })),
                ["config"] = new JsonObject
                {
                    ["group"] = "store",
                    ["products"] = new JsonArray(Enumerable.Range(1, 6).Select(n => (JsonNode)new JsonObject
                    {
                        ["type"] = 0, ["bbm"] = Items.Keys.First(k => k.StartsWith("bbm.i.currency.90000" + n + ".")),
                        ["android"] = "com.quatato.bbm.token.pack" + n, ["iOS"] = "com.quatato.bbm.token.pack" + n,
                    }).ToArray()),
                }.ToJsonString(Reply.Json),
            };
            for (int s = 0; s < StoreNames.Length; s++)
            {
                IEnumerable<JsonObject> products = Bundles.Keys.Where(k => StoreOf(k) == StoreNames[s]).Select(k => new JsonObject { ["Type"] = Bundle, ["key"] = k })
                    .Concat(Items.Keys.Where(k => StoreOf(k) == StoreNames[s]).Select(k => new JsonObject { ["Type"] = Item, ["key"] = k }));
                body["store" + s] = new JsonObject { ["store"] = StoreNames[s], ["products"] = new JsonArray(products.ToArray()) }.ToJsonString(Reply.Json);
            }
            return Reply.Of(body, Items.Count + " item(s), " + Bundles.Count + " bundle(s)");
        }

        // The store a product is shown in: the second part of an item key (bbm.i.STORE.id.qty); bundles are in the item store.
        static string StoreOf(string key)
        {
            return key.StartsWith("bbm.b.") ? "item" : key.Split('.')[2];
        }

        static string Set(IEnumerable<JsonObject> data)
        {
            return new JsonObject { ["data"] = new JsonArray(data.ToArray()) }.ToJsonString(Reply.Json);
        }

        static JsonArray Strings(string[] values)
        {
            return new JsonArray(values.Select(v => (JsonNode)v).ToArray());
        }
    }
}
