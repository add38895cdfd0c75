/*
 * Registers gzip-capable script and style bundles from trees of BundleNode, flattening each tree
 * into the file paths one bundle includes. AddStyles and AddScripts go over the top-level nodes
 * and wrap any failure in an ArgumentException that names the node key. AddScriptBundle and
 * AddStyleBundle collect the paths depth-first and add one bundle under that key.
 */
namespace Core.Web.BundleConfig
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Optimization;
    using SystemExt;

    public static class BundleRegister
    {
        public static void AddStyles(this BundleCollection bundles, BundleNode[] styles)
        {
            foreach (var style in styles)
            {
                try
                {
                    bundles.AddStyleBundle(style);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Ошибка, при добавлении стилей: " + style.Key, ex);
                }
            }
        }

        public static void AddScripts(this BundleCollection bundles, BundleNode[] scripts)
        {
            foreach (var script in scripts)
            {
                try
                {
                    bundles.AddScriptBundle(script);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Ошибка, при добавлении скриптов: " + script.Key, ex);
                }
            }
        }

        public static void AddScriptBundle(this BundleCollection bundles, BundleNode bundle)
        {
            string[] files = AllVirtualPaths(bundle).ToArray();
            bundles.Add(new ScriptBundleGZip(bundle.Key).Include(files));
        }

        public static void AddStyleBundle(this BundleCollection bundles, BundleNode bundle)
        {
            string[] files = AllVirtualPaths(bundle).ToArray();
            bundles.Add(new StyleBundleGZip(bundle.Key).Include(files));
        }

        /// <summary>
        /// Рекурсивно извлечет все пути к файлам
        /// </summary>
        private static List<string> AllVirtualPaths(BundleNode bundle)
        {
            var virtualPaths = new List<string>();
            // One list is shared with the recursion, so paths from every level are appended to it
            // in visiting order.
            _AllVirtualPaths(bundle, virtualPaths);
            return virtualPaths;
        }

        /// <summary>
        /// Рекурсивно извлечет все пути к файлам
        /// </summary>
        private static void _AllVirtualPaths(BundleNode bundle, List<string> virtualPaths)
        {
            // A null node throws, whether it is top-level or a null entry in childs. The message
            // says that nodes placed in an array must be declared before that array.
            if (bundle == null)
                throw new NullReferenceException(@"Bundle=null проверьте порядок объявления. Частные должны быть определены перед массивом.");

            // A node's own files come first, then its children's files, and both are included when
            // set. For fileUrls [a] and childs [{fileUrls [b]}], the order is a, b.
            if(bundle.fileUrls != null)
                virtualPaths.AddRange(bundle.fileUrls);

            if (bundle.childs != null)
            {
                foreach (var item in bundle.childs)
                {
                    _AllVirtualPaths(item, virtualPaths);
                }
            }
        }
    }
}
