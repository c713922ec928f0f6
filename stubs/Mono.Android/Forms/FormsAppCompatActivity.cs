// Stand-in for Xamarin.Forms' Android activity and platform: shows the application's pages on the
// device's screen, creates the exported renderers for what is on it, sends the app's and pages'
// lifecycle events and answers alerts from the driver's taps.

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application _application;
        private bool _started;

        public int TabLayoutResource { get; set; }

        public int ToolbarResource { get; set; }

        internal Platform Platform { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            _application = application;
            Platform = new Platform(this, application);
        }

        /// <summary>
        /// The first start starts the application, later ones resume it; stopping puts it to sleep.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Platform.IsVisible = true;
            if (_started)
            {
                _application.SendResume();
            }
            else
            {
                _started = true;
                _application.SendStart();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            Platform.IsVisible = false;
            _application.SendSleep();
        }

        protected override void OnDestroy()
        {
            Platform.Dispose();
            base.OnDestroy();
        }

        /// <summary>
        /// The pages handle Back first; when none does, the activity closes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!_application.MainPage.SendBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }
    }

    /// <summary>
    /// Keeps the renderers, layout and appearing of the application's pages in step with the
    /// screen whenever the main thread goes idle.
    /// </summary>
    internal class Platform
    {
        private readonly global::Android.Content.Context _context;
        private readonly Application _application;
        private readonly Dictionary<VisualElement, IVisualElementRenderer> _renderers = new Dictionary<VisualElement, IVisualElementRenderer>();
        private readonly HashSet<Cell> _cells = new HashSet<Cell>();
        private readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        private readonly List<TaskCompletionSource<bool>> _transitions = new List<TaskCompletionSource<bool>>();
        private HashSet<VisualElement> _laidOut = new HashSet<VisualElement>();
        private Page _shownPage;
        private bool _appeared;

        public Platform(global::Android.Content.Context context, Application application)
        {
            _context = context;
            _application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => ShowAlert(alert));
            global::Android.OS.Looper.MainLooper.Idle += Sync;
            if (application.MainPage is INavigationPageController navigation)
            {
                navigation.PushRequested += OnNavigationRequested;
                navigation.PopRequested += OnNavigationRequested;
                navigation.PopToRootRequested += OnNavigationRequested;
            }
        }

        public bool IsVisible { get; set; }

        private static DeviceHost.Device Device => DeviceHost.Device.Current;

        private Page TopPage
        {
            get
            {
                var page = _application.MainPage;
                while (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }

                return page;
            }
        }

        public void Dispose()
        {
            global::Android.OS.Looper.MainLooper.Idle -= Sync;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            foreach (var renderer in _renderers.Values)
            {
                renderer.Dispose();
            }

            _renderers.Clear();
        }

        /// <summary>
        /// The page in front and what it shows, in reading order.
        /// </summary>
        public string Describe()
        {
            var page = TopPage;
            return page == null ? null : page.GetType().Name + " |" + string.Concat(Describe(page).Select(text => " " + text));
        }

        /// <summary>
        /// Taps what shows the label: an alert's button, else a button's text or image, an
        /// element's AutomationId or a list row's text.
        /// </summary>
        public void Tap(string label)
        {
            if (_alerts.Count > 0)
            {
                var alert = _alerts[0];
                if (label != alert.Accept && label != alert.Cancel)
                {
                    Device.Print("device", "the dialog has no " + label);
                    return;
                }

                _alerts.RemoveAt(0);
                if (_alerts.Count > 0)
                {
                    PrintAlert(_alerts[0]);
                }

                alert.SetResult(label == alert.Accept);
                return;
            }

            foreach (var element in Visible(TopPage))
            {
                if (element is ListView list)
                {
                    var cells = GetCells(list).ToList();
                    var row = cells.FindIndex(cell => Visible(cell).OfType<Label>().Any(text => text.Text == label));
                    if (row >= 0)
                    {
                        list.NotifyRowTapped(row, cells[row]);
                        return;
                    }
                }

                // An image takes no taps itself: the button laid over it gets them.
                var button = element as Button;
                if (button != null && (button.Text == label || GetImageName(button.ImageSource) == label)
                    || element.AutomationId == label
                    || element is Image image && GetImageName(image.Source) == label)
                {
                    button = button ?? Visible(element is Image ? element.Parent : element).OfType<Button>().FirstOrDefault();
                    if (button?.IsEnabled == false)
                    {
                        Device.Print("device", label + " is disabled");
                    }
                    else
                    {
                        button?.SendClicked();
                    }

                    return;
                }
            }

            Device.Print("device", "nothing shows " + label);
        }

        /// <summary>
        /// The native web view of the page in front.
        /// </summary>
        public global::Android.Webkit.WebView FindWebView()
        {
            return Visible(TopPage).OfType<VisualElement>()
                .Select(element => _renderers.TryGetValue(element, out var renderer) ? renderer.NativeView : null)
                .OfType<global::Android.Webkit.WebView>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Gives new elements their renderers, lays the pages out at the screen size, drops the
        /// renderers of removed elements and sends appearing when another page comes to the front.
        /// </summary>
        private void Sync()
        {
            var root = _application.MainPage;
            if (root == null)
            {
                return;
            }

            var live = new List<VisualElement>();
            Attach(root, live);
            var settings = Device.Settings;
            var screen = new Rectangle(0, 0, settings.WidthDp, settings.HeightDp);
            root.Layout(screen);
            foreach (var page in live.OfType<Page>().Where(page => page.Bounds != screen))
            {
                page.Layout(screen);
            }

            foreach (var list in live.OfType<ListView>())
            {
                foreach (var cell in GetCells(list).OfType<ViewCell>())
                {
                    cell.View?.Layout(new Rectangle(0, 0, list.Width, list.RowHeight > 0 ? list.RowHeight : 48));
                }
            }

            // Elements measure only once the platform is enabled for them, so new ones are laid
            // out again from the outside in, before their page can appear; so is a page that has
            // just appeared, before it is shown.
            if (_appeared || live.Any(element => !_laidOut.Contains(element)))
            {
                foreach (var element in live)
                {
                    (element as Page)?.ForceLayout();
                    (element as Layout)?.ForceLayout();
                }
            }

            _laidOut = new HashSet<VisualElement>(live);

            foreach (var gone in _renderers.Keys.Where(element => !_laidOut.Contains(element)).ToList())
            {
                _renderers[gone].Dispose();
                _renderers.Remove(gone);
            }

            // A page that just appeared is shown once its appearing has been laid out, unless
            // another page has come over it meanwhile.
            if (_appeared && TopPage == _shownPage)
            {
                Device.ShowScreen(Describe());
            }

            _appeared = false;

            var top = TopPage;
            if (IsVisible && top != _shownPage)
            {
                var previous = _shownPage;
                _shownPage = top;
                if (previous == null)
                {
                    root.SendAppearing();
                }
                else
                {
                    previous.SendDisappearing();
                    top.SendAppearing();
                }

                _appeared = true;
            }

            foreach (var transition in _transitions)
            {
                transition.SetResult(true);
            }

            _transitions.Clear();
        }

        /// <summary>
        /// A push or pop ends once the page in front has appeared, as Android's transition does.
        /// </summary>
        private void OnNavigationRequested(object sender, NavigationRequestedEventArgs e)
        {
            var transition = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _transitions.Add(transition);
            e.Task = transition.Task;
        }

        private void Attach(Element element, List<VisualElement> live)
        {
            if (element is VisualElement visual)
            {
                live.Add(visual);
                visual.IsPlatformEnabled = true;
                if (!_renderers.ContainsKey(visual))
                {
                    var type = Registrar.Registered.GetHandlerType(visual.GetType());
                    if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                    {
                        var renderer = (IVisualElementRenderer)System.Activator.CreateInstance(type, _context);
                        _renderers[visual] = renderer;
                        renderer.SetElement(visual);
                    }
                }
            }

            if (element is ListView list)
            {
                var native = _renderers.TryGetValue(list, out var listRenderer) ? listRenderer.NativeView as global::Android.Views.ViewGroup : null;
                foreach (var cell in GetCells(list))
                {
                    if (_cells.Add(cell))
                    {
                        var type = Registrar.Registered.GetHandlerType(cell.GetType()) ?? typeof(ViewCellRenderer);
                        ((CellRenderer)System.Activator.CreateInstance(type)).GetCell(cell, null, native, _context);
                    }

                    if (cell is ViewCell viewCell && viewCell.View != null)
                    {
                        Attach(viewCell.View, live);
                    }
                }
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Attach(child, live);
            }
        }

        private static IEnumerable<Cell> GetCells(ListView list)
        {
            return ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        }

        /// <summary>
        /// The element and its visible descendants, list rows included, in reading order.
        /// </summary>
        private static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }

            yield return element;
            var children = element is ListView list
                ? GetCells(list).OfType<ViewCell>().Select(cell => (Element)cell.View).Where(view => view != null)
                : ((IElementController)element).LogicalChildren;
            foreach (var descendant in children.SelectMany(Visible))
            {
                yield return descendant;
            }
        }

        private IEnumerable<string> Describe(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }

            switch (element)
            {
                case Label label:
                    yield return "\"" + label.Text + "\"";
                    yield break;
                case Button button:
                    yield return "[" + (string.IsNullOrEmpty(button.Text) ? GetImageName(button.ImageSource) : button.Text) + "]"
                        + (button.IsEnabled ? string.Empty : "(disabled)");
                    yield break;
                case Image image:
                    yield return "<" + GetImageName(image.Source) + ">";
                    yield break;
                case ActivityIndicator indicator:
                    yield return indicator.IsRunning ? "(spinner)" : "(stopped spinner)";
                    yield break;
                case ProgressBar progress:
                    yield return "progress " + progress.Progress;
                    yield break;
                case ListView list:
                    yield return "list:";
                    foreach (var cell in GetCells(list).OfType<ViewCell>())
                    {
                        yield return "{" + string.Join(" ", Describe(cell.View)) + "}";
                    }

                    yield break;
            }

            if (element is VisualElement shown && _renderers.TryGetValue(shown, out var renderer)
                && renderer.NativeView is global::Android.Webkit.WebView webView)
            {
                yield return "web " + webView.Url + " \"" + webView.Title + "\" zoom " + webView.Settings.TextZoom
                    + " height " + shown.Height;
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var text in Describe(child))
                {
                    yield return text;
                }
            }
        }

        private static string GetImageName(ImageSource source)
        {
            return (source as FileImageSource)?.File;
        }

        private void ShowAlert(AlertArguments alert)
        {
            _alerts.Add(alert);
            if (_alerts.Count == 1)
            {
                PrintAlert(alert);
            }
        }

        private static void PrintAlert(AlertArguments alert)
        {
            Device.Print("dialog", (string.IsNullOrEmpty(alert.Title) ? string.Empty : "\"" + alert.Title + "\" ")
                + "\"" + alert.Message + "\"" + string.Concat(new[] { alert.Accept, alert.Cancel }.Where(button => button != null)
                    .Select(button => " [" + button + "]")));
        }
    }
}
