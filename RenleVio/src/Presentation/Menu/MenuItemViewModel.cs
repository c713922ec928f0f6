/*
 * Backs a single menu entry. Init copies the entry's name into Title and builds Url from three
 * values: the session's domain, the entry's link and the selected language code, all passed to the
 * web view service. Both setters raise PropertyChanged only when the value really changes, so
 * bound views refresh once per change. The lifecycle hooks do nothing.
 */
using System;
using System.ComponentModel;
using RenleVio.Data;
using RenleVio.Data.Services;
using RenleVio.Domain.Models;
using RenleVio.Presentation.Base;

namespace RenleVio.Presentation.Menu
{
    public class MenuItemViewModel : IViewModel, INotifyPropertyChanged
    {
        private readonly WebViewService _webViewService;
        private readonly INavigator _navigator;
        private readonly UserSession _session;
        private string _title;
        private string _url;

        public MenuItemViewModel(WebViewService webViewService, INavigator navigator, UserSession session)
        {
            _webViewService = webViewService;
            _navigator = navigator;
            _session = session;
        }

        public string Title
        {
            get => _title;
            set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and raises the event. Null replaced by null counts as equal.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        public string Url
        {
            get => _url;
            set
            {
                if (string.Equals(_url, value, StringComparison.Ordinal))
                {
                    return;
                }

                _url = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Url)));
            }
        }

        public void Init(MenuItem menuItem)
        {
            Title = menuItem.Name;
            // The URL uses the session's domain and language as they are when Init runs. Later
            // changes to the session do not rebuild it until Init is called again.
            Url = _webViewService.GetMenuItemUrl(_session.Domain, menuItem.Link, _session.SelectedLang.GetCode());
        }

        public void OnAppearing()
        {
        }

        public void OnDisappearing()
        {
        }

        public void OnOrientationChanged(DeviceOrientation newOrientation)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The null-conditional call makes raising the event a no-op when nothing is
            // subscribed.
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
