using System.ComponentModel;

namespace RenleVio.Domain.Mappers
{
    /// <summary>
    /// Prebuilt change notices for the bound properties, one shared instance per property name.
    /// </summary>
    public static class BR
    {
        public static readonly PropertyChangedEventArgs RootPadding = new PropertyChangedEventArgs(nameof(RootPadding));
        public static readonly PropertyChangedEventArgs MenuItems = new PropertyChangedEventArgs(nameof(MenuItems));
        public static readonly PropertyChangedEventArgs IsAzerVersion = new PropertyChangedEventArgs(nameof(IsAzerVersion));
        public static readonly PropertyChangedEventArgs IsAzerbaijaniSelected = new PropertyChangedEventArgs(nameof(IsAzerbaijaniSelected));
        public static readonly PropertyChangedEventArgs IsRussianSelected = new PropertyChangedEventArgs(nameof(IsRussianSelected));
        public static readonly PropertyChangedEventArgs IsUkrainianSelected = new PropertyChangedEventArgs(nameof(IsUkrainianSelected));
        public static readonly PropertyChangedEventArgs IsEnglishSelected = new PropertyChangedEventArgs(nameof(IsEnglishSelected));
        public static readonly PropertyChangedEventArgs IsSmallFontSizeSelected = new PropertyChangedEventArgs(nameof(IsSmallFontSizeSelected));
        public static readonly PropertyChangedEventArgs IsMediumFontSizeSelected = new PropertyChangedEventArgs(nameof(IsMediumFontSizeSelected));
        public static readonly PropertyChangedEventArgs IsLargeFontSizeSelected = new PropertyChangedEventArgs(nameof(IsLargeFontSizeSelected));
        public static readonly PropertyChangedEventArgs IsOpenAppOnNewOrderEnabled = new PropertyChangedEventArgs(nameof(IsOpenAppOnNewOrderEnabled));
        public static readonly PropertyChangedEventArgs IsShowNotificationOnNewOrderEnabled = new PropertyChangedEventArgs(nameof(IsShowNotificationOnNewOrderEnabled));
    }
}
