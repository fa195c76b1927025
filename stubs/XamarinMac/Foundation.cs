// Stand-in for Xamarin.Mac's Foundation namespace: only the members the app calls, in managed code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public string Name;
        public RegisterAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public string Selector;
        public ActionAttribute(string selector) { Selector = selector; }
    }

    public class NSObject : IDisposable
    {
        public NSObject() { }
        /// <summary>
        /// The handle is ignored here. Xamarin.Mac wraps the native object it points to.
        /// </summary>
        public NSObject(IntPtr handle) { }

        /// <summary>
        /// Empty here. Xamarin.Mac's Dispose releases the native object.
        /// </summary>
        public virtual void Dispose() { }

        /// <summary>Runs the action on the text front's loop thread, at once when called there.</summary>
        public void InvokeOnMainThread(Action action) { AppKit.MainLoop.Invoke(action); }

        public virtual void AwakeFromNib() { }
    }

    public class NSString : NSObject
    {
        private readonly string Value;
        public NSString(string value) { Value = value ?? ""; }
        public override string ToString() { return Value; }
        public static implicit operator string(NSString s) { return s?.Value; }
    }

    public class NSNotification : NSObject
    {
    }

    public class NSUrl : NSObject
    {
        public string Path { get; }
        public NSUrl(string path) { Path = path; }
    }

    public struct NSRange
    {
        public nint Location;
        public nint Length;
        public NSRange(nint location, nint length) { Location = location; Length = length; }
    }

    public enum NSCellStateValue : long
    {
        Mixed = -1,
        Off = 0,
        On = 1
    }

    public class NSDate : NSObject
    {
        public static readonly DateTime ReferenceDate = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public double SecondsSinceReferenceDate { get; private set; }

        public static NSDate FromTimeIntervalSinceReferenceDate(double seconds)
        {
            return new NSDate { SecondsSinceReferenceDate = seconds };
        }

        public static explicit operator DateTime(NSDate date)
        {
            return ReferenceDate.AddSeconds(date.SecondsSinceReferenceDate);
        }

        public static explicit operator NSDate(DateTime date)
        {
            // An Unspecified-kind DateTime is taken as local by ToUniversalTime here. Xamarin.Mac
            // throws ArgumentException for it.
            return FromTimeIntervalSinceReferenceDate((date.ToUniversalTime() - ReferenceDate).TotalSeconds);
        }
    }

    public class NSIndexSet : NSObject, IEnumerable<nuint>
    {
        private readonly List<nuint> Indexes;
        public NSIndexSet(IEnumerable<int> indexes) { Indexes = indexes.Distinct().OrderBy(i => i).Select(i => (nuint)i).ToList(); }
        public IEnumerator<nuint> GetEnumerator() { return Indexes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
