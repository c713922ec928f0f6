/*
 * Code-behind for a city selection page that hides the navigation bar, hands the given cities to
 * its view model, slides in from the top, and sets App.IsMainPage whenever it appears.
 */
using System.Collections.Generic;
using RenleVio.Domain.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// ReSharper disable XamlCompiledBindingCheckerProblem
// ReSharper disable RedundantExtendsListEntry

namespace RenleVio.Presentation.Startup.SelectCity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCityPage : SelectCityBasePage, FormsControls.Base.IAnimationPage
    {
        public SelectCityPage(IList<City> cities)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            ViewModel.Init(cities);
        }

        /// <summary>
        /// Each read of this property builds a new slide animation object.
        /// </summary>
        public FormsControls.Base.IPageAnimation PageAnimation => new FormsControls.Base.SlidePageAnimation
        {
            Subtype = FormsControls.Base.AnimationSubtype.FromTop,
            Duration = FormsControls.Base.AnimationDuration.Normal
        };

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including when the page shows again after another
            // page is popped.
            App.IsMainPage = true;
        }

        /// <summary>
        /// Left empty here.
        /// </summary>
        public void OnAnimationStarted(bool isPopAnimation)
        {
            
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {
            
        }
    }
}
