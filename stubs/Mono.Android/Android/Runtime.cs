// Stand-in for Android.Runtime of Mono.Android: the binding's attributes and helpers.

using System;

namespace Android.Runtime
{
    /// <summary>
    /// Implemented by every bound Java object.
    /// </summary>
    public interface IJavaObject
    {
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name, string signature, string connector)
        {
        }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Library resource ids need no update here: the app's Resource class is final.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Casts a Java object to a bound type or interface it implements.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            return (TResult)instance;
        }
    }
}

namespace Android.Annotation
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TargetApiAttribute : Attribute
    {
        public int Value { get; set; }
    }
}

namespace AndroidX.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class RequiresApiAttribute : Attribute
    {
        public int Value { get; set; }
    }
}
