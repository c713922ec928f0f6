using RenleVio.Data.Services;

namespace RenleVio.Presentation.Base
{
    /// <summary>
    /// Lifecycle callbacks a view model receives on appearing, disappearing and orientation
    /// changes.
    /// </summary>
    public interface IViewModel
    {
        void OnAppearing();
        void OnDisappearing();
        void OnOrientationChanged(DeviceOrientation newOrientation);
    }
}
