/*
 * Event arguments carrying a URL that is fixed at construction.
 */
using System;

namespace RenleVio.Presentation.Base.Controls
{
    public class WebViewNavigatedEventArgs : EventArgs
    {
        #region Constructors

        public WebViewNavigatedEventArgs(string url)
        {
            Url = url;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Get-only, so handlers cannot replace the URL after creation.
        /// </summary>
        public string Url { get; }

        #endregion Properties
    }
}
