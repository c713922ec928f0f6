/*
 * Event arguments carrying one URL string, settable after construction.
 */
using System;

namespace RenleVio.Presentation.Base.Controls
{
    public class LoadUrlEventArgs : EventArgs
    {
        #region Properties

        public string Url { get; set; }

        #endregion Properties
    }
}
