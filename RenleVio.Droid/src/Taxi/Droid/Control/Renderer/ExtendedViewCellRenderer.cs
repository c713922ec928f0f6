using Android.Graphics;
using RenleVio.Presentation.Base.Controls;
using Android.Widget;
using Android.Views;
using Android.Content;
using Taxi.Droid.Control.Renderer;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ExtendedViewCell), typeof(ExtendedViewCellRenderer))]
namespace Taxi.Droid.Control.Renderer
{
    public class ExtendedViewCellRenderer : Xamarin.Forms.Platform.Android.ViewCellRenderer
    {
        protected override View GetCellCore(Xamarin.Forms.Cell item, View convertView, ViewGroup parent, Context context) {
            var cell = (ExtendedViewCell)item;

            var listView = parent as ListView;
            if (listView != null)
            {
                if (!cell.SelectionEnabled)
                {
                    listView.SetSelector(Android.Resource.Color.Transparent);
                    listView.CacheColorHint = Color.Transparent;
                }
            }


            return base.GetCellCore(item, convertView, parent, context);
        }
    }
}
