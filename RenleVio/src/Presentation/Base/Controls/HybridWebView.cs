/*
 * Describes a web view that does no work of its own: LoadUrl, Reload, ClearCache and
 * EvaluateJavaScript only raise matching events for a subscriber to carry out. Reports flow the
 * other way through OnLoadingStarted, OnLoadingFinished and OnProgressChanged, which raise them
 * again as events. InvokeAction passes page data to a registered callback and to ActionCommand.
 * Uri, TextZoom and ActionCommand are bindable so they can be set through bindings.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Controls
{
    public class HybridWebView : View
    {
        /// <summary>
        /// Both constants name the same function, so changing one of them means changing the other
        /// to match.
        /// </summary>
        public const string OpenSystemBrowserHandlerName = @"openSystemBrowserCSharp";
        public const string OpenSystemBrowserFunction    = @"function openSystemBrowserCSharp(data)";

        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(
                nameof( Uri ),
                typeof( string ),
                typeof( HybridWebView )
            );

        /// <summary>
        /// Defaults to 100 when it is never set.
        /// </summary>
        public static readonly BindableProperty TextZoomProperty =
            BindableProperty.Create(
                nameof( TextZoom ),
                typeof( int ),
                typeof( HybridWebView ),
                100
            );

        public static readonly BindableProperty ActionCommandProperty =
            BindableProperty.Create(
                nameof( ActionCommand ),
                typeof( ICommand ),
                typeof( HybridWebView )
            );

        public    string   Uri
        {
            get => (string) GetValue( UriProperty );
            set
            {
                if ( string.Equals( Uri, value, StringComparison.Ordinal ) )
                {
                    return;
                }

                SetValue( UriProperty, value );
                OnPropertyChanged();
            }
        }
        public    int      TextZoom
        {
            get => (int) GetValue( TextZoomProperty );
            set
            {
                if ( TextZoom == value )
                {
                    return;
                }

                SetValue( TextZoomProperty, value );
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// A single slot: RegisterAction replaces any earlier callback instead of adding to it, and
        /// Cleanup sets it back to null.
        /// </summary>
        private Action<string> _action;

        public void RegisterAction( Action<string> callback )
        {
            _action = callback;
        }


        public ICommand ActionCommand
        {
            get => (ICommand) GetValue( ActionCommandProperty );
            set
            {
                if ( Equals( ActionCommand, value ) )
                {
                    return;
                }

                SetValue( ActionCommandProperty, value );
                OnPropertyChanged();
            }
        }

        public event EventHandler<LoadUrlEventArgs>       LoadUrlEvent;
        public event EventHandler<EventArgs>              ReloadEvent;
        public event EventHandler<WebViewProgressEventArgs> ProgressChanged;
        public event EventHandler<EventArgs>              ClearCacheEvent;
        public event EventHandler<JavaScriptEventArgs>      EvaluateScriptEvent;
        public event EventHandler<WebViewNavigatedEventArgs> LoadingFinished; 
        public event EventHandler<WebViewNavigatedEventArgs> LoadingStarted; 

        /// <summary>
        /// With no subscriber to LoadUrlEvent the call has no effect; the same holds for the other
        /// methods that raise events.
        /// </summary>
        public void LoadUrl( string url )
        {
            LoadUrlEvent?.Invoke( this, new LoadUrlEventArgs
            {
                Url = url
            } );
        }

        public void Reload()
        {
            ReloadEvent?.Invoke( this, new EventArgs() );
        }

        public void ClearCache()
        {
            ClearCacheEvent?.Invoke( this, new EventArgs() );
        }

        /// <summary>
        /// Drops only the registered callback; ActionCommand and event subscribers stay attached,
        /// so InvokeAction can still run the command afterwards.
        /// </summary>
        public void Cleanup()
        {
            _action = null;
        }

        /// <summary>
        /// Null data is ignored entirely; otherwise the callback runs first, then ActionCommand
        /// receives the same string as its parameter.
        /// </summary>
        public void InvokeAction( string data )
        {
            if ( data == null )
            {
                return;
            }

            _action?.Invoke( data );
            ActionCommand?.Execute( data );
        }

        public void OnLoadingFinished( WebViewNavigatedEventArgs args )
        {
            LoadingFinished?.Invoke( this, args );
        }

        public void OnLoadingStarted( WebViewNavigatedEventArgs args )
        {
            LoadingStarted?.Invoke( this, args );
        }

        public void EvaluateJavaScript( string script )
        {
            EvaluateScriptEvent?.Invoke( this, new JavaScriptEventArgs
            {
                Script = script
            } );
        }

        public void OnProgressChanged(
            WebViewProgressEventArgs args
        )
        {
            ProgressChanged?.Invoke( this, args );
        }
    }
}
