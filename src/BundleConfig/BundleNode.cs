namespace Core.Web.BundleConfig
{
    /// <summary>
    /// Node in a bundle tree; the flattened file paths of a node and its children form one bundle.
    /// </summary>
    public class BundleNode
    {
        /// <summary>
        /// Ключ бандла
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Пути к файлам. Вместо путей к файлам нельзя использовать childs. В этом случае childs игнорируется
        /// </summary>
        public string[] fileUrls { get; set; }

        /// <summary>
        /// Дочерние ноды с собственными fileUrls
        /// </summary>
        public BundleNode[] childs { get; set; }
    }
}
