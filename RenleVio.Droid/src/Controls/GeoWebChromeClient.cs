/*
 * Handles WebView chrome callbacks for HybridWebViewRenderer. Geolocation prompts and page
 * permission requests are granted outright, and load progress is forwarded to the renderer. Both
 * file-chooser entry points are answered by taking a photo with the camera. TryGetPhoto stores the
 * page's callback, asks for camera permission, creates a temp JPEG, exposes it through
 * FileProvider and starts the camera; OnActivityResult then returns the photo URI or an empty
 * value and clears the callback. _uploadMessage and _photoUri carry state between these steps, so
 * a new request replaces any callback still pending.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Webkit;
using AndroidX.Core.Content;
using Autofac;
using Plugin.Permissions;
using System;
using RenleVio.Container;
using RenleVio.Data;
using RenleVio.Presentation.Base.Controls;
using RenleVio.Utils;
using Java.Interop;
using Java.IO;
using Java.Lang;
using AppResources = RenleVio.Resx.AppResources;
using Microsoft.AppCenter.Crashes;

namespace RenleVio.Droid.Controls
{
    public class GeoWebChromeClient : WebChromeClient
    {
        /// <summary>
        /// This request code is passed to StartActivity and checked again in OnActivityResult
        /// before the photo is handed on.
        /// </summary>
        public const int FILECHOOSER_RESULTCODE = 102;

        private HybridWebViewRenderer _renderer;
        /// <summary>
        /// The page's pending upload callback; each answer path invokes it with either a result or
        /// an empty value.
        /// </summary>
        private IValueCallback _uploadMessage;
        /// <summary>
        /// Content URI of the file the camera writes into; it is set just before the camera starts.
        /// </summary>
        private Android.Net.Uri _photoUri;

        private readonly EasyPermissions _permissions;
        private readonly UserSession _userSession;

        protected GeoWebChromeClient(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        { }

        public GeoWebChromeClient()
        {
            using (var scope = AppContainer.Container.BeginLifetimeScope())
            {
                _permissions = scope.Resolve<EasyPermissions>();
                _userSession = scope.Resolve<UserSession>();
            }
        }

        /// <summary>
        /// Until this is called, _renderer is null and progress updates are silently skipped.
        /// </summary>
        public void SetRenderer(HybridWebViewRenderer renderer)
        {
            _renderer = renderer;
        }

        public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
            // Arguments are origin, allow = true, retain = false, so every origin gets location
            // access and the decision is not stored.
            callback.Invoke(origin, true, false);
        }

        public override void OnProgressChanged(WebView view, int newProgress)
        {
            _renderer?.OnProgressChanged(new WebViewProgressEventArgs { Progress = newProgress });
        }

        public override void OnPermissionRequest(PermissionRequest request)
        {
            // Grants every resource the page requests, such as camera or microphone capture, with
            // no prompt.
            request.Grant(request.GetResources());
        }

        /// <summary>
        /// Exported under its Java name so the WebView can call openFileChooser directly; it takes
        /// the same camera path and ignores the accept type and capture hints.
        /// </summary>
        [Export]
        public void OpenFileChooser(IValueCallback filePathCallback, Java.Lang.String acceptType, Java.Lang.String capture)
        {
            TryGetPhoto(filePathCallback);
        }

        [Android.Runtime.Register("onShowFileChooser", "(Landroid/webkit/WebView;Landroid/webkit/ValueCallback;Landroid/webkit/WebChromeClient$FileChooserParams;)Z", "GetOnShowFileChooser_Landroid_webkit_WebView_Landroid_webkit_ValueCallback_Landroid_webkit_WebChromeClient_FileChooserParams_Handler")]
        public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, WebChromeClient.FileChooserParams fileChooserParams)
        {
            TryGetPhoto(filePathCallback);

            // KeepAlive keeps the managed wrappers reachable until TryGetPhoto has been started
            // with them.
            GC.KeepAlive(webView);
            GC.KeepAlive(filePathCallback);
            GC.KeepAlive(fileChooserParams);

            // Returning true promises the WebView that the callback will be invoked. It is
            // answered on permission denial, on file-creation failure, or later from
            // OnActivityResult.
            return true;
        }

        private async void TryGetPhoto(IValueCallback filePathCallback)
        {
            _uploadMessage = filePathCallback;
            // The two messages are shown as the rationale before asking and as the notice after a
            // denial.
            if (await _permissions.CheckAndRequestPermission<CameraPermission>(
                Plugin.Permissions.Abstractions.Permission.Camera,
                AppResources.CameraPermissionRationalMessage,
                AppResources.CameraPermissionDeniedMessage))
            {
                // The current activity is cast to MainActivity because the three-argument
                // StartActivity, which reports back through a callback, is called on it below.
                var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as MainActivity;
                var takePictureIntent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
                File photoFile = null;
                try
                {
                    photoFile = CreateImageFile(activity);
                }
                catch (System.Exception ex)
                {
                    Crashes.TrackError(ex);
                    // When the image file cannot be created, the page still gets its empty answer,
                    // so the upload request does not hang.
                    _uploadMessage.OnReceiveValue(GetDefaultCallbackValue());
                }
                if (photoFile != null)
                {
                    // The authority is the package name followed by ".fileprovider"; with
                    // ExtraOutput, the camera app writes the full image through this content URI.
                    _photoUri = FileProvider.GetUriForFile(activity,
                        activity.PackageName + ".fileprovider", photoFile);
                    takePictureIntent.PutExtra(Android.Provider.MediaStore.ExtraOutput, _photoUri);
                    // IsNavigating stays true while the camera activity is in front;
                    // OnActivityResult sets it back to false.
                    _userSession.IsNavigating = true;
                    activity.StartActivity(takePictureIntent, FILECHOOSER_RESULTCODE, OnActivityResult);
                }
            }
            else
            {
                _uploadMessage.OnReceiveValue(GetDefaultCallbackValue());
            }
        }
        private void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // The default is the empty value, so an unknown request code, a missing photo URI or a
            // non-Ok result all give the page an empty selection.
            var results = GetDefaultCallbackValue();

            if (requestCode == FILECHOOSER_RESULTCODE)
            {
                if (_photoUri != null)
                {
                    _userSession.IsNavigating = false;
                    // Only a photo taken is handed on: a cancelled camera leaves the file empty.
                    if (resultCode == Android.App.Result.Ok)
                    {
                        // From Lollipop on, the callback expects an array of URIs, so the single
                        // photo is wrapped in a one-element array.
                        results = (Java.Lang.Object)new[] { _photoUri };
                        if (IsPreLollipop())
                        {
                            // Before Lollipop, the callback takes a single URI, so the bare URI
                            // replaces the array.
                            results = _photoUri;
                        }
                    }
                }
            }

            _uploadMessage.OnReceiveValue(results);
            // The callback is cleared after its single use so a stale one is never answered twice.
            _uploadMessage = null;
        }

        private File CreateImageFile(Context context)
        {
            // The name is "JPEG_", then a yyyyMMdd_HHmmss timestamp, then "_". CreateTempFile adds
            // a unique suffix and the .jpg extension.
            var timeStamp = new Java.Text.SimpleDateFormat("yyyyMMdd_HHmmss").Format(new Java.Util.Date());
            var imageFileName = "JPEG_" + timeStamp + "_";
            // The app-specific external Pictures directory holds the capture file.
            var storageDir = context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
            return File.CreateTempFile(imageFileName, ".jpg", storageDir);
        }

        private Java.Lang.Object GetDefaultCallbackValue()
        {
            // The empty answer matches the callback type: null for the single-URI callback before
            // Lollipop, and a zero-length URI array afterwards.
            var empty = IsPreLollipop() ? null : new Android.Net.Uri[0];
            return (Java.Lang.Object)empty;
        }

        private bool IsPreLollipop()
        {
            return Build.VERSION.SdkInt < BuildVersionCodes.Lollipop;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Dropping the renderer reference stops progress callbacks after disposal.
                _renderer = null;
            }
        }
    }
}
