/*
 * Event arguments carrying one script string, settable after construction.
 */
using System;

namespace RenleVio.Presentation.Base.Controls
{
    public class JavaScriptEventArgs : EventArgs
    {
        #region Properties

        public string Script { get; set; }

        #endregion Properties
    }
}
