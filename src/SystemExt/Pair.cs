namespace SystemExt
{
    /// <summary>
    /// A text that is searched and the value handed back for it, e.g. new Pair(a.Slug, a.ID).
    /// </summary>
    public class Pair
    {
        public Pair(string text, object value)
        {
            this.Text = text;
            this.Value = value;
        }

        public string Text { get; }

        public object Value { get; }
    }
}
