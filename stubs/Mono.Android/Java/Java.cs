// Stand-in for the Java types of Mono.Android (Xamarin.Android's binding of the Android
// platform), which can't be had here: plain .NET objects with the members the app calls.

using System;
using System.Globalization;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Base of every bound Java type.
    /// </summary>
    public class Object : IJavaObject, IDisposable
    {
        /// <summary>
        /// A Java array of objects, as the binding marshals .NET arrays.
        /// </summary>
        public static implicit operator Object(Object[] value)
        {
            return value == null ? null : new JavaArray(value);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// The Java array behind a converted .NET array.
    /// </summary>
    public class JavaArray : Object
    {
        public JavaArray(Object[] items)
        {
            Items = items;
        }

        public Object[] Items { get; }

        public override string ToString()
        {
            return "[" + string.Join(", ", Items.Select(item => item?.ToString())) + "]";
        }
    }

    public sealed class Boolean : Object
    {
        public Boolean(bool value)
        {
        }
    }

    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public sealed class String : Object
    {
    }

    public class Thread : Object
    {
        public string Name { get; private set; }

        public static Thread CurrentThread()
        {
            return new Thread { Name = System.Threading.Thread.CurrentThread.Name };
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = path;
        }

        public string AbsolutePath { get; }

        /// <summary>
        /// Creates a new empty file with a unique name in the folder.
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            System.IO.Directory.CreateDirectory(directory.AbsolutePath);
            var path = System.IO.Path.Combine(directory.AbsolutePath, prefix + DateTime.Now.Ticks + suffix);
            System.IO.File.WriteAllBytes(path, new byte[0]);
            return new File(path);
        }
    }
}

namespace Java.Interop
{
    /// <summary>
    /// Exposes a method to Java under the given name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        private readonly string _pattern;

        public SimpleDateFormat(string pattern)
        {
            _pattern = pattern;
        }

        /// <summary>
        /// Java's letters used here (yyyy MM dd HH mm ss) mean the same in .NET.
        /// </summary>
        public string Format(Java.Util.Date date)
        {
            return date.Value.ToString(_pattern, CultureInfo.InvariantCulture);
        }
    }
}

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        public DateTime Value { get; } = DateTime.Now;
    }

    public class Locale : Java.Lang.Object
    {
        private readonly CultureInfo _culture;

        private Locale(CultureInfo culture)
        {
            _culture = culture;
        }

        public static Locale Default => new Locale(CultureInfo.CurrentCulture);

        public string Language => _culture.TwoLetterISOLanguageName;

        /// <summary>
        /// Java's form, for example "ru_RU".
        /// </summary>
        public override string ToString()
        {
            return _culture.Name.Replace("-", "_");
        }
    }
}
