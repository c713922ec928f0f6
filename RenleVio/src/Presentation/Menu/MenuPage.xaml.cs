/*
 * Shows the menu and turns a selection into one MenuItemSelected event for the page's host. While
 * visible, it takes "MenuItemSelected" messages from MenuViewModel over MessagingCenter, and the
 * back button raises the same event with empty args. The list's height follows its ItemsSource.
 */
using FormsControls.Base;
using RenleVio.Presentation.Base.Controls;
using System;
using System.Collections;
using System.ComponentModel;
using Xamarin.Forms;

namespace RenleVio.Presentation.Menu
{
    public partial class MenuPage : MenuPageBase, IAnimationPage
    {
        /// <summary>
        /// Set by the first selection and never cleared, so each page instance raises
        /// MenuItemSelected at most once.
        /// </summary>
        bool _navigationRequested;

        public event EventHandler<MenuItemSelectedEventArgs> MenuItemSelected;

        public MenuPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            Menu.PropertyChanged += UpdateListViewSize;
        }

        protected override void OnAppearing()
        {
            App.IsMainPage = false;

            base.OnAppearing();

            MessagingCenter.Subscribe<MenuViewModel, MenuItemSelectedEventArgs>(this, "MenuItemSelected", OnMenuItemSelected);
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<MenuViewModel, MenuItemSelectedEventArgs>(this, "MenuItemSelected");

            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Sender is null because no view model sent this; returning true stops the platform's
            // default back handling.
            OnMenuItemSelected(null, new MenuItemSelectedEventArgs());
            return true;
        }

        void OnMenuItemSelected(MenuViewModel sender, MenuItemSelectedEventArgs args)
        {
            if (_navigationRequested)
            {
                return;
            }

            _navigationRequested = true;

            MenuItemSelected?.Invoke(this, args);
        }

        void UpdateListViewSize(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != ListView.ItemsSourceProperty.PropertyName)
                return;

            var itemsSource = Menu.ItemsSource as ICollection;
            // Sources that are not an ICollection give no count, so the height stays unchanged.
            if (itemsSource == null)
                return;

            // Fits every row, e.g. 4 items at RowHeight 50 gives 4 * 50 + 5 = 205.
            Menu.HeightRequest = itemsSource.Count * Menu.RowHeight + 5;
        }

        public IPageAnimation PageAnimation => new SlidePageAnimation
        {
            Subtype = AnimationSubtype.FromTop,
            Duration = AnimationDuration.Normal
        };

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }
    }
}
