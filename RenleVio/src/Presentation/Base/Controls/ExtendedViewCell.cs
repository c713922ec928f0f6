using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Controls
{
    /// <summary>
    /// Class for providing <see cref="ViewCell"/> extension
    /// with a switchable selection effect.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        #region Fields

        private bool selectionEnabled;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets whether selection effect should be enabled.
        /// </summary>
        public bool SelectionEnabled
        {
            get => selectionEnabled;
            set
            {
                // Skipping equal values keeps PropertyChanged from firing when nothing changed, so
                // a handler never reapplies the same effect.
                if (selectionEnabled == value) return;
                selectionEnabled = value;
                OnPropertyChanged(nameof(SelectionEnabled));
            }
        }

        #endregion Properties
    }
}
