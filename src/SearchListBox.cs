namespace torleVel
{
    /// <summary>
    /// The search results list (rbBible._mySearchResults), a thin subclass as BooksListBox is.
    /// </summary>
    public class SearchListBox : RBSearchResultsListBox
    {
    }
}
