namespace RenleVio
{
    /// <summary>
    /// Message names shared between senders and subscribers. Each value is produced by nameof, so
    /// it equals its own constant name, and renaming a constant also changes the message string.
    /// </summary>
    public static class MessageKeys
    {
        public const string WebViewReload = nameof(WebViewReload);
        public const string WebViewLoadUrl = nameof(WebViewLoadUrl);
        public const string OrientationChanged = nameof(OrientationChanged);
        public const string MenuItemSelected = nameof(MenuItemSelected);

        public const string AppOnResume = nameof(AppOnResume);
        public const string AppOnSleep = nameof(AppOnSleep);
    }
}
