using Autofac;
using RenleVio.Container;
using RenleVio.Data.Services;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base
{
    /// <summary>
    /// A page whose view model comes from the container and is its binding context. Appearing,
    /// disappearing and a change between portrait and landscape are passed on to the view model.
    /// </summary>
    public class ViewPage<TViewModel> : ContentPage where TViewModel : class, IViewModel
    {
        private DeviceOrientation _orientation;

        public ViewPage()
        {
            ViewModel = AppContainer.Container.Resolve<TViewModel>();
            BindingContext = ViewModel;
        }

        public TViewModel ViewModel { get; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.OnDisappearing();
        }

        /// <summary>
        /// The first size only records the orientation; a later one that turns the page reports it.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            var orientation = width > height ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
            if (_orientation != DeviceOrientation.Undefined && orientation != _orientation)
            {
                ViewModel.OnOrientationChanged(orientation);
            }

            _orientation = orientation;
        }
    }
}
