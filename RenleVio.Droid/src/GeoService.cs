using System;
using System.Threading.Tasks;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using RenleVio.Container;
using RenleVio.Data;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Interactors;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Android.Hardware;
using Android.Runtime;
using Autofac;
using Java.Interop;

namespace RenleVio.Droid
{
    [Service(ForegroundServiceType = Android.Content.PM.ForegroundService.TypeLocation)]
    public class GeoService : Service, ISensorEventListener
    {
        private const int ForegroundNotificationId = 23;

        private UserSession _userSession;

        private SendPositionUseCase _sendPositionUseCase;
        private ICookieService _cookieService;

        private IGeolocator _geolocator;
        private Handler _handler;

        private CancellationTokenSource _cts;

        private String _domain;

        private readonly float[] _accelerometerReading = new float[3];
        private readonly float[] _magnetometerReading = new float[3];

        private readonly float[] _rotationMatrix = new float[9];

        private volatile Position _position;

        private SensorManager _sensorManager;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            using (var scope = AppContainer.Container.BeginLifetimeScope())
            {
                _userSession = scope.Resolve<UserSession>();
                _cookieService = scope.Resolve<ICookieService>();
                _sendPositionUseCase = scope.Resolve<SendPositionUseCase>();

                _domain = _userSession.Domain;
            }

            _handler = new Handler(MainLooper);


            StartForeground(ForegroundNotificationId, BuildNotification());

            try
            {
                _sensorManager = GetSystemService("sensor").JavaCast<SensorManager>();

                var accelerometer = _sensorManager.GetDefaultSensor(SensorType.Gravity);
                _sensorManager.RegisterListener(this, accelerometer, SensorDelay.Game);

                var magnetometer = _sensorManager.GetDefaultSensor(SensorType.MagneticField);
                _sensorManager.RegisterListener(this, magnetometer, SensorDelay.Game);
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                _geolocator = CrossGeolocator.Current;

                _geolocator.DesiredAccuracy = 20;

                _cts = new CancellationTokenSource();
                StartLocationUpdates(_cts.Token);
            }
            catch (Exception)
            {
                // ignored
            }
        }

      public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            StartForeground(ForegroundNotificationId, BuildNotification());

            return StartCommandResult.Sticky;
        }

        private Notification BuildNotification(bool isWorking = false, bool isPositionPresent = false, bool isCookiePresent = false)
        {
            var resultIntent = new Intent(this, typeof(MainActivity));
            resultIntent.AddFlags(ActivityFlags.ClearTop);

            var resultPendingIntent = PendingIntent.GetActivity(this, 0, resultIntent, PendingIntentFlags.OneShot);

            var notificationBuilder = new NotificationCompat.Builder(this, GetString(Resource.String.default_channel_id))
                .SetContentTitle("\"Водитель\"")
                .SetContentText($"Статус - {(isWorking ? "Работа" : "Отдых")}. Геопозиция - {(isPositionPresent ? "Да" : "Нет")}. Авторизован - {(isCookiePresent ? "Да" : "Нет")}.")
                .SetPriority((int)NotificationPriority.Default)
                .SetSmallIcon(Resource.Mipmap.ic_launcher_round)
                .SetAutoCancel(true)
                .SetOnlyAlertOnce(true)
                .SetContentIntent(resultPendingIntent);

            var notificationManager = NotificationManager.FromContext(this);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                var channel = new NotificationChannel(GetString(Resource.String.default_channel_id),
                    GetString(Resource.String.default_notification_channel_name),
                    NotificationImportance.Default);

                channel.SetSound(null, null);

                notificationManager.CreateNotificationChannel(channel);
            }

            return notificationBuilder.Build();
        }

        public override void OnTaskRemoved(Intent rootIntent)
        {
            StopSelf();
            base.OnTaskRemoved(rootIntent);
        }

        public override void OnDestroy()
        {
            _sensorManager.UnregisterListener(this);

            StopLocationUpdates();

            base.OnDestroy();
        }

        private void StartLocationUpdates(CancellationToken cancellationToken)
        {
            Task.Run(async () =>
            {
                await StartListening();

                string cookie = string.Empty;
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        cookie = _cookieService.GetCookie(_domain);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    var position = _position;

                    if (!_geolocator.IsGeolocationEnabled)
                        position = null;

                    var isPositionPresent = position != null;
                    var isCookiePresent = !string.IsNullOrEmpty(cookie);

                    var lastVisitedUrl = _userSession.LastVisitedUrl;
                    var isWorking = lastVisitedUrl != null && !lastVisitedUrl.Contains("/mainapp/") && !lastVisitedUrl.Contains("/e/");
                    StartForeground(ForegroundNotificationId, BuildNotification(isWorking, isPositionPresent, isCookiePresent));

                    if (isPositionPresent && isCookiePresent)
                    {
                        if ((int)position.Heading == 0)
                            position.Heading = Math.Round(GetHeading());

                        var request = new SendPositionRequestMessage(_domain, position, cookie, cancellationToken);

                        Task.Run(async () =>
                        {
                           var response = await _sendPositionUseCase.Handle(request);

                            if (response.ValidationResult.IsValid &&
                                !string.IsNullOrEmpty(response.Order))
                            {
                                if ((ApplicationContext as MainApplication)?.IsBackgrounded ?? false)
                                {
                                    ShowNotification(response.Order);
                                }

                                if (_userSession.SelectedNewOrderNotificationType == NewOrderNotificationType.OpenApp)
                                {
                                    _handler.Post(BringAppToFront);
                                }
                            }
                        });
                    }

                    try
                    {
                        await Task.Delay(TimeSpan.FromSeconds(3),
                            cancellationToken);
                    }
                    catch (TaskCanceledException)
                    {
                    }
                }

                await StopListening();
            });
        }

        private void StopLocationUpdates()
        {
            _cts?.Cancel();
        }

        async Task StartListening()
        {
            if (_geolocator.IsListening)
                return;

            await _geolocator.StartListeningAsync(TimeSpan.FromSeconds(2), 7, true);
            _geolocator.PositionChanged += PositionChanged;
            _geolocator.PositionError += PositionError;
        }

        void PositionChanged(object sender, PositionEventArgs e)
        {
            var position = e.Position;

            if (position.Accuracy < _userSession.DesiredAccuracy)
            {
                _position = position;
            }
            else
            {
                _position = null;
            }
        }

        void PositionError(object sender, PositionErrorEventArgs e)
        {
            _position = null;
        }

        async Task StopListening()
        {
            if (!_geolocator.IsListening)
                return;

            await _geolocator.StopListeningAsync();
            _geolocator.PositionChanged -= PositionChanged;
            _geolocator.PositionError -= PositionError;
        }

        private void ShowNotification(string message)
        {
            var resultIntent = new Intent(this, typeof(MainActivity));
            resultIntent.AddFlags(ActivityFlags.ClearTop);

            var resultPendingIntent = PendingIntent.GetActivity(this, 0, resultIntent, PendingIntentFlags.OneShot);

            var sound = Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification);

            var notificationBuilder = new NotificationCompat.Builder(this, GetString(Resource.String.default_warning_channel_id))
                .SetContentTitle("Новый заказ")
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetSound(sound)
                .SetSmallIcon(Resource.Mipmap.ic_launcher_round)
                .SetDefaults((int)(NotificationDefaults.Vibrate | NotificationDefaults.Lights))
                .SetOnlyAlertOnce(true)
                .SetContentIntent(resultPendingIntent);

            var notificationManager = NotificationManager.FromContext(this);

            notificationManager.Notify(message.GetHashCode(), notificationBuilder.Build());
        }

        private void BringAppToFront()
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            intent.SetAction(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryLauncher);
            StartActivity(intent);
        }

        private double GetHeading()
        {
            SensorManager.GetRotationMatrix(_rotationMatrix, null, _accelerometerReading, _magnetometerReading);

            var heading = (float)(Math.Atan2(-_rotationMatrix[2], -_rotationMatrix[5]) * 180 / Math.PI) + 27;

            if (heading < 0)
            {
                heading += 360;
            }

            return heading;
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
            
        }

        public void OnSensorChanged(SensorEvent e)
        {
            switch (e.Sensor.Type)
            {
                case SensorType.MagneticField:
                    {
                        e.Values.CopyTo(_magnetometerReading, 0);
                        break;
                    }
                case SensorType.Gravity:
                    {
                        e.Values.CopyTo(_accelerometerReading, 0);
                        break;
                    }
            }
        }
    }
}
