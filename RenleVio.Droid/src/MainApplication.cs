/*
 * Keeps app-wide Android state for the process: on startup it registers itself for activity
 * lifecycle callbacks, sets up cookie syncing on KitKat and older, and creates notification
 * channels on Android O and newer. Each created, resumed or started activity is recorded as the
 * shared current activity, and start and stop events set a background flag that other code reads
 * through IsBackgrounded.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Android.Content;
using Android.Media;
using Android.Annotation;

using RenleVio.Droid.Helpers;

namespace RenleVio.Droid
{
    [Application(Label = "@string/app_name", Theme = "@style/MyTheme", AllowBackup = true, UsesCleartextTraffic = true)]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Volatile because lifecycle callbacks write it and readers may be on other threads; it
        /// holds whichever of start or stop happened last.
        /// </summary>
        private volatile bool _isBackgrounded;
        public bool IsBackgrounded => _isBackgrounded;

        /// <summary>
        /// Xamarin.Android needs this handle constructor to wrap the Java-side Application object.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Registering here, before any activity runs, is what lets the callbacks below see the
            // first activity.
            RegisterActivityLifecycleCallbacks(this);
            // On API 19 and below, the CookieSyncManager singleton has to exist before cookies can
            // be synced.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.Kitkat)
                CookieSyncManager.CreateInstance(this);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                CreateNotificationChannels();
        }

        public override void OnTerminate()
        {
            base.OnTerminate();

            UnregisterActivityLifecycleCallbacks(this);
        }

        #region Application.IActivityLifecycleCallbacks
        
        /// <summary>
        /// The created, resumed and started callbacks all record the activity, so the shared
        /// current activity follows whichever screen moved forward most recently.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
            => global::Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;

        public void OnActivityDestroyed(Activity activity)
        { }

        public void OnActivityPaused(Activity activity)
        { }

        public void OnActivityResumed(Activity activity)
            => global::Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        { }

        public void OnActivityStarted(Activity activity)
        {
            global::Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
            _isBackgrounded = false;
        }

        /// <summary>
        /// A stop after a start sets the flag, even when another activity of the app has just
        /// started.
        /// </summary>
        public void OnActivityStopped(Activity activity)
        { _isBackgrounded = true; }
        #endregion

        /// <summary>
        /// Notification channels exist only from API 26; OnCreate calls this only on O or newer.
        /// </summary>
        [TargetApi(Value = (int)BuildVersionCodes.O)]
        private void CreateNotificationChannels()
        {
            var notificationManager = NotificationManager.FromContext(this);

            var alarmChannel = new NotificationChannel(GetString(Resource.String.channelId_alarm), GetString(Resource.String.channelName_alarm), NotificationImportance.High);
            // These attributes apply to the three channels that get a custom raw sound; the alarm
            // channel gets no sound call.
            var alarmAudioAttributes = new AudioAttributes.Builder().SetContentType(AudioContentType.Sonification).SetUsage(AudioUsageKind.Notification).Build();

            var alarmScheduleDeactivatedChannel = new NotificationChannel(GetString(Resource.String.channelId_alarmScheduleDeactivated), GetString(Resource.String.channelName_alarmScheduleDeactivated), NotificationImportance.High);
            alarmScheduleDeactivatedChannel.SetSound(AndroidUtils.GetRawResourceUriById(this, Resource.Raw.alarm_schedule_off), alarmAudioAttributes);

            var alarmScheduleActivatedChannel = new NotificationChannel(GetString(Resource.String.channelId_alarmScheduleActivated), GetString(Resource.String.channelName_alarmScheduleActivated), NotificationImportance.High);
            alarmScheduleActivatedChannel.SetSound(AndroidUtils.GetRawResourceUriById(this, Resource.Raw.alarm_schedule_on), alarmAudioAttributes);

            var geoPingChannel = new NotificationChannel(GetString(Resource.String.channelId_geoPing), GetString(Resource.String.channelName_geoPing), NotificationImportance.High);
            geoPingChannel.SetSound(AndroidUtils.GetRawResourceUriById(this, Resource.Raw.alarm_schedule_geo), alarmAudioAttributes);

            // Creating a channel whose ID already exists does not replace its importance or sound
            // on Android, so changes to these values need a new channel ID.
            notificationManager.CreateNotificationChannel(alarmChannel);
            notificationManager.CreateNotificationChannel(alarmScheduleDeactivatedChannel);
            notificationManager.CreateNotificationChannel(alarmScheduleActivatedChannel);
            notificationManager.CreateNotificationChannel(geoPingChannel);

        }
    }
}
