namespace Library
{
    /// <summary>
    /// Gives the text shown for an ID, such as a button caption.
    /// </summary>
    public interface ITextProvider
    {
        string get(string ID);
    }
}
