/*
 * Checks CacheHelper.SearchWithCache and StringNote.FilterByLcs on five words, each with its
 * position as Value. Words counts its calls in loads, so the test can tell a cache hit from a
 * reload. The search test runs inside AspNetHost because the cache needs the hosted application.
 */
namespace Core.Web.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using Core.Web.Helpers;
    using SystemExt;
    using Xunit;

    public class CacheTests
    {
        /// <summary>
        /// Static, so it is reset at the start of the search test.
        /// </summary>
        private static int loads;

        private static IEnumerable<Pair> Words()
        {
            loads++;
            return new[] { new Pair("xyz", 0), new Pair("Banana", 1), new Pair("apple", 2), new Pair("PINEAPPLE", 3), new Pair("cherry", 4) };
        }

        private static string Search(HttpContext http, string query, int count)
        {
            return string.Join(",", CacheHelper.SearchWithCache(http, query, "words", Words, 1, count).Select(pair => pair.Value));
        }

        [Fact]
        public void SearchLoadsOnceRanksLongQueriesAndLoadsAgainAfterClear()
        {
            AspNetHost.Run(http =>
            {
                loads = 0;
                // The two-letter query gives the list's first two in source order, xyz included,
                // unlike the ranked five-letter query below.
                Assert.Equal("0,1", Search(http, "ap", 2));
                // Lowercased "apple" scores 5 with apple and 5 with pineapple, which keeps its
                // source order behind apple. Banana and cherry score 1 each, and xyz scores 0.
                Assert.Equal("2,3,1", Search(http, "APPLE", 3));
                Assert.Equal(1, loads);
                CacheHelper.ClearCache("words");
                Search(http, "ap", 2);
                Assert.Equal(2, loads);
            });
        }

        [Fact]
        public void FilterByLcsRanksCaseInsensitivelyBestFirstAndLeavesOutNoMatch()
        {
            IEnumerable<Pair> words = Words();
            // Same scores: 2 and 3 at 5, then 1 and 4 at 1. Xyz is left out, and a count of 2
            // keeps only the top two.
            Assert.Equal(new object[] { 2, 3, 1, 4 }, StringNote.FilterByLcs("APPLE", words, 10).Select(pair => pair.Value));
            Assert.Equal(new object[] { 2, 3 }, StringNote.FilterByLcs("APPLE", words, 2).Select(pair => pair.Value));
        }
    }
}
