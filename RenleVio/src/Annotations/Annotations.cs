using System;

// ReSharper disable InheritdocConsiderUsage

// ReSharper disable CheckNamespace

namespace RenleVio.Annotations {
    /// <summary>
    /// Marks an element whose value may be null, so callers check it before use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class CanBeNullAttribute : Attribute { }

    /// <summary>
    /// Marks an element whose value is never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class NotNullAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. If applied to a parameter, indicates that the parameter 
    /// is an HTML attribute name. Use this attribute for custom wrappers similar to
    /// <c>System.Web.Mvc.Html.InputExtensions.TextBox(HtmlHelper, String, String, Object)</c>
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HtmlElementAttributesAttribute : Attribute {
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [CanBeNull]
        public string Name { get; private set; }
        
        /// <summary>
        /// Leaves Name null, which the CanBeNull marking on Name allows.
        /// </summary>
        public HtmlElementAttributesAttribute() {}

        public HtmlElementAttributesAttribute([NotNull] string name) {
            Name = name;
        }
    }

    /// <summary>
    /// Marks a parameter, field or property whose value is an HTML attribute value. Unlike
    /// HtmlElementAttributesAttribute, Name is always required here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HtmlAttributeValueAttribute : Attribute {
        [NotNull]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Name { get; private set; }
        
        public HtmlAttributeValueAttribute([NotNull] string name) {
            Name = name;
        }
    }

    // ReSharper disable once InconsistentNaming
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorImportNamespaceAttribute : Attribute {
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [NotNull]
        public string Name { get; private set; }

        /// <summary>
        /// AllowMultiple lets one assembly carry one of these per namespace to import.
        /// </summary>
        public RazorImportNamespaceAttribute([NotNull] string name) {
            Name = name;
        }
    }
}
