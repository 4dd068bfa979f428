namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Helper
{
    /// <summary>
    /// Custom enum to fit the custom control.
    /// </summary>
    public enum KnownFolder
    {
        /// <summary>
        /// Values follow declaration order from 0, so reordering changes any stored numbers.
        /// </summary>
        Contacts,
        Desktop,
        Documents,
        Downloads,
        Favorites,
        Links,
        Music,
        Pictures,
        SavedGames,
        SavedSearches,
        Videos
    }
}
