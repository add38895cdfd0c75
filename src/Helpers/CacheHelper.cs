namespace Core.Web.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;

    using NLog;

    using SystemExt;

    /// <summary>
    /// Cached lookup list with fuzzy filtering on each query.
    /// </summary>
    public class CacheHelper
    {
        /// <summary>
        /// Поиск из обьекта Cache по лсц
        /// </summary>
        /// <param name="cacheContext">Контекст кэша: HttpContext.Current</param>
        /// <param name="query">запрос.</param>
        /// <param name="keyCache">ключ кэша</param>
        /// <param name="getData">возвращает арему Pair для поиска. Пример: GlosserRepository.GetAll().Select(a => new Pair(a.Slug, a.ID));</param>
        /// <param name="durationInMinutes">Сколько будет храниться в кэше</param>
        /// <param name="count">топ записей. по умолчанию 10</param>
        public static IEnumerable<Pair> SearchWithCache(HttpContext cacheContext, string query, string keyCache, Func<IEnumerable<Pair>> getData, int durationInMinutes = 1, int count = 10)
        {
            // A missing entry, or one not yet added, is null, which triggers a reload.
            var cacheResult = (IEnumerable<Pair>)cacheContext.Cache[keyCache];

            if (cacheResult == null)
            {
                //получение из бд
                cacheResult = getData().ToArray();

                //кэширование
                cacheContext.Cache.Insert(keyCache, cacheResult, null, System.DateTime.Now.AddMinutes(durationInMinutes), TimeSpan.Zero);
            }

            //Подбор по лсц
            if (query.Length > 2)
                cacheResult = StringNote.FilterByLcs(query, cacheResult, 15);

            // For example, a query of "ab" skips filtering and returns the first 10 cached items
            // in source order.
            return cacheResult.Take(count);
        }

        /// <summary>
        /// Очищает кэш по ключу
        /// </summary>
        public static void ClearCache(string keyCache)
        {
            HttpContext.Current.Cache.Remove(keyCache);
        }
    }
}
