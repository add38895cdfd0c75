namespace SystemExt
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Fuzzy text matching.
    /// </summary>
    public static class StringNote
    {
        /// <summary>
        /// Подбор по лсц: the pairs whose text shares the longest common subsequence with the query, compared
        /// case-insensitively, best first, equal scores in source order; pairs sharing no character are left out.
        /// </summary>
        public static IEnumerable<Pair> FilterByLcs(string query, IEnumerable<Pair> pairs, int count)
        {
            string lowerQuery = query.ToLowerInvariant();
            return pairs
                .Select(pair => new { pair, score = LcsLength(lowerQuery, pair.Text.ToLowerInvariant()) })
                .Where(scored => scored.score > 0)
                .OrderByDescending(scored => scored.score)
                .Take(count)
                .Select(scored => scored.pair)
                .ToArray();
        }

        private static int LcsLength(string first, string second)
        {
            // One row of the usual table: row[j] is the LCS of the characters read so far and second's first j.
            var row = new int[second.Length + 1];
            foreach (char c in first)
            {
                int diagonal = 0;
                for (int j = 1; j <= second.Length; j++)
                {
                    int above = row[j];
                    row[j] = c == second[j - 1] ? diagonal + 1 : Math.Max(above, row[j - 1]);
                    diagonal = above;
                }
            }

            return row[second.Length];
        }
    }
}
