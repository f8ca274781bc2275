/*
 * Feeds recShopData a reply holding two JSON strings, the item list and the sale list, and checks
 * what PremiumShop holds afterwards. Each item keeps its values, the sale attaches only to the
 * item whose key it names, and the other item gets -1 in every sale field.
 */
using System;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Server answers as the game reads them: the shop data handed to the shop.
    public class NetworkDataTests : IDisposable
    {
        readonly DataFolder folder = new DataFolder();

        public NetworkDataTests()
        {
            Game.Fresh();
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        [Fact]
        public void ShopDataFillsTheItemsThenPutsTheSaleOnTheNamedOne()
        {
            NetworkManager network = Game.Add<NetworkManager>("NetworkManager");
            string items = "{\"data\":[{\"key\":\"token100\",\"val\":[0,100]},{\"key\":\"beru5000\",\"val\":[1,5000]}]}";
            string sale = "{\"data\":[{\"key\":\"beru5000\",\"Type\":1,\"price\":[80,-1,-1]}]}";

            // The reply's fields are themselves JSON text, so ToJson escapes the inner strings
            // once more, as a server answer would carry them.
            network.recShopData(UnityEngine.JsonUtility.ToJson(new Reply { item = items, sale = sale }));

            Assert.True(PremiumShop.initialized);
            Assert.Equal(2, PremiumShop.allItem.data.Count);
            Assert.Equal(new[] { 1, 5000 }, PremiumShop.allItem.data[1].val);
            // The sale's key is beru5000, the second entry, so index 1 takes the 80.
            Assert.Equal(new[] { 80, -1, -1 }, PremiumShop.allItem.data[1].sale);
            Assert.Equal(new[] { -1, -1, -1 }, PremiumShop.allItem.data[0].sale);
        }

        [Serializable]
        class Reply
        {
            public string item;
            public string sale;
        }
    }
}
