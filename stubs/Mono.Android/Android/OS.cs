// Stand-in for Android.OS of Mono.Android. The main looper is real: one thread runs the app's
// code, posted work, timers and awaited continuations, as on a phone.

using System;
using System.Collections.Generic;
using System.Threading;
using DeviceHost;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    public enum BuildVersionCodes
    {
        JellyBean = 16,
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        O = 26,
        Q = 29,
        R = 30
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Device.Current.Settings.SdkInt;
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
    }

    /// <summary>
    /// A thread that runs queued work in time order; idle handlers run whenever the queue has
    /// nothing due.
    /// </summary>
    public class Looper : Java.Lang.Object
    {
        private readonly object _locker = new object();
        private readonly List<(long Due, long Order, Action Action)> _queue = new List<(long, long, Action)>();
        private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        private long _order;
        private bool _busy;
        private bool _quit;

        public static Looper MainLooper { get; private set; }

        internal Thread Thread { get; private set; }

        internal event Action Idle;

        /// <summary>
        /// True while nothing is running and nothing is due within the given time.
        /// </summary>
        internal bool IsQuiet(long withinMs)
        {
            lock (_locker)
            {
                return !_busy && (_queue.Count == 0 || _queue[0].Due > _clock.ElapsedMilliseconds + withinMs);
            }
        }

        internal static Looper StartMain()
        {
            var looper = new Looper();
            looper.Thread = new Thread(looper.Loop) { Name = "main", IsBackground = true };
            MainLooper = looper;
            looper.Thread.Start();
            return looper;
        }

        internal void Post(Action action, long delayMs = 0)
        {
            lock (_locker)
            {
                var item = (_clock.ElapsedMilliseconds + Math.Max(0, delayMs), _order++, action);
                var index = _queue.FindIndex(queued => queued.Due > item.Item1);
                _queue.Insert(index < 0 ? _queue.Count : index, item);
                Monitor.PulseAll(_locker);
            }
        }

        internal void Quit()
        {
            lock (_locker)
            {
                _quit = true;
                Monitor.PulseAll(_locker);
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            var ranSinceIdle = true;
            while (true)
            {
                Action action = null;
                lock (_locker)
                {
                    if (_quit)
                    {
                        return;
                    }

                    if (_queue.Count > 0 && _queue[0].Due <= _clock.ElapsedMilliseconds)
                    {
                        action = _queue[0].Action;
                        _queue.RemoveAt(0);
                        _busy = true;
                    }
                    else if (!ranSinceIdle)
                    {
                        var wait = _queue.Count > 0 ? _queue[0].Due - _clock.ElapsedMilliseconds : Timeout.Infinite;
                        Monitor.Wait(_locker, (int)Math.Max(wait, Timeout.Infinite));
                        continue;
                    }
                }

                if (action == null)
                {
                    ranSinceIdle = false;
                    action = () => Idle?.Invoke();
                }
                else
                {
                    ranSinceIdle = true;
                }

                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Device.Current.Print("app", "crashed on the main thread: " + e);
                }

                lock (_locker)
                {
                    _busy = false;
                }
            }
        }

        private class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == _looper.Thread)
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    _looper.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            _looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            _looper.Post(action, delayMillis);
            return true;
        }
    }
}
