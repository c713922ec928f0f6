/*
 * Keeps the Firebase device token in the user cache and turns incoming Firebase data messages into
 * local notifications. On token refresh, the new token is written to a UserCache resolved from a
 * short-lived Autofac scope. On each message, a payload holding both "title" and "message" becomes
 * a notification that reopens MainActivity. An optional "sound" value picks both the raw sound
 * resource and the notification channel.
 */
using System;
using Android.App;
using Autofac;
using Splat;
using RenleVio.Data;
using RenleVio.Data.Services;
using RenleVio.Diagnostic;
using Android.Content;
using System.Collections.Generic;
using Android.Media;
using Android.Graphics;
using RenleVio.Container;
using RenleVio.Data.Cache;
using Firebase.Iid;
using Firebase.Messaging;
using AndroidX.Core.App;
using Application = Android.App.Application;
using RenleVio.Droid.Helpers;

namespace RenleVio.Droid
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class AppMessagingService : FirebaseInstanceIdService
	{
		public override void OnTokenRefresh()
		{
			string token = FirebaseInstanceId.Instance.Token;
			SaveTokenAndSendToServer(token);			
		}

		void SaveTokenAndSendToServer(string token)
		{
			// A null token is ignored, so the cache keeps whatever token it already held.
			if (token != null)
			{
				using (var scope = AppContainer.Container.BeginLifetimeScope())
				{
					var userCache = scope.Resolve<UserCache>();
					userCache.DeviceToken = token;
				}
			}
		}
	}

	[Service]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class AppFirebaseMessagingService : Firebase.Messaging.FirebaseMessagingService
	{
		public override void OnMessageReceived(RemoteMessage message)
		{
			base.OnMessageReceived(message);
			SendLocalNotification(message);
		}

		void SendLocalNotification(RemoteMessage message)
		{
			if (message.Data != null)
			{
				IDictionary<string, string> data = message.Data;
				string title, body;
				// Both keys are required; a data message missing either one shows nothing.
				if (data.TryGetValue("title", out title) && data.TryGetValue("message", out body))
				{
					Intent intent = new Intent(this, typeof(MainActivity));
					// ClearTop with a OneShot pending intent means the tap works once and clears
					// any activities above MainActivity.
					intent.AddFlags(ActivityFlags.ClearTop);
					PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);
					var defaultSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

					string soundName = "";
					string sound;
					if (data.TryGetValue("sound", out sound) && !string.IsNullOrEmpty(sound))
					{
						try
						{
							// The extension is cut off, e.g. "neworder.mp3" gives "neworder". With
							// no '.', IndexOf is -1 and Substring throws; the catch then leaves
							// soundName empty and the default sound in place.
							soundName = sound.Substring(0, sound.IndexOf('.'));
							Android.Net.Uri uri = AndroidUtils.GetRawResourceUriByName(ApplicationContext, soundName);
							if (uri != null)
							{
								defaultSoundUri = uri;
							}
						}
						catch (Exception ex)
						{
						}
					}

					Color whiteColor = Color.ParseColor("#ffffff");

					// The channel comes from soundName, so "neworder.mp3" goes to the neworder
					// channel and an empty or unknown name goes to the default channel.
					NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(this, GetNotificationChannelIdBySoundName(this.ApplicationContext, soundName))
						.SetContentTitle(title)
						.SetContentText(body)
						.SetAutoCancel(true)
						.SetSound(defaultSoundUri)
						.SetSmallIcon(Resource.Drawable.app_icon)
						.SetColor((int)whiteColor)
						.SetLargeIcon(BitmapFactory.DecodeResource(this.ApplicationContext.Resources, Resource.Mipmap.ic_app))
						.SetDefaults((int)(NotificationDefaults.Vibrate | NotificationDefaults.Lights))
						.SetContentIntent(pendingIntent);
					NotificationManager notificationManager =
						NotificationManager.FromContext(this);

					// The id is the millisecond part of the current time, 0 to 999, and a new
					// notification with the same id replaces the one shown.
					notificationManager.Notify(DateTime.Now.ToUniversalTime().Millisecond, notificationBuilder.Build());
				}
			}
		}

		string GetNotificationChannelIdBySoundName(Context context, string soundName)
		{
			string channelId = context.GetString(Resource.String.default_notification_channel_id);
			switch (soundName)
			{
				case "neworder":
					channelId = context.GetString(Resource.String.neworder_notification_channel_id);
					break;
				case "cancel":
					channelId = context.GetString(Resource.String.cancel_notification_channel_id);
					break;
				case "ready":
					channelId = context.GetString(Resource.String.ready_notification_channel_id);
					break;
			}
			return channelId;
		}
	}
}
