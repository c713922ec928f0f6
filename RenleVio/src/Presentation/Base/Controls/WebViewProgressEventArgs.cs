/*
 * Event arguments holding a settable integer progress value; any int is accepted.
 */
using System;

namespace RenleVio.Presentation.Base.Controls
{
    public class WebViewProgressEventArgs : EventArgs
    {
        #region Properties

        public int Progress { get; set; }

        #endregion Properties
    }
}
