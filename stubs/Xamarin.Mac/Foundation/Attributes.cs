// Stand-in of Xamarin.Mac's Foundation attributes: the Objective-C names of classes, members, outlets and actions.
using System;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public string Name { get; }

        public RegisterAttribute(string name)
        {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
    public class ExportAttribute : Attribute
    {
        public string Selector { get; }

        /// <summary>
        /// Only this constructor exists here; Xamarin.Mac's Export also takes no selector, or a
        /// selector with an argument semantic.
        /// </summary>
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class OutletAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public string Selector { get; }

        public ActionAttribute(string selector)
        {
            Selector = selector;
        }
    }
}
