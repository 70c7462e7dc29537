// Stand-in for Android.App, Android.Content and Android.OS (Mono.Android):
// the members BeamDesign calls. SetContentView inflates the layout file that the app ships.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// OnCreate does nothing in this stub; on Android an override that skips base.OnCreate fails
    /// with SuperNotCalledException.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        readonly Dictionary<int, View> mViews = new Dictionary<int, View>();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// inflates Resources/layout/NAME.axml, NAME being the Resource.Layout field of that id:
        /// one view for each element with android:id, of the Android.Widget class the element names
        /// </summary>
        public void SetContentView(int layoutResID)
        {
            var resource = GetType().Namespace + ".Resource+";
            var layout = GetType().Assembly.GetType(resource + "Layout").GetFields().First(f => (int)f.GetValue(null) == layoutResID);
            var ids = GetType().Assembly.GetType(resource + "Id");
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var xml = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", layout.Name + ".axml"));
            foreach (var element in xml.Descendants())
            {
                var id = (string)element.Attribute(android + "id");
                if (id == null)
                    continue;
                var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName, true));
                mViews[(int)ids.GetField(id.Substring(id.IndexOf('/') + 1)).GetValue(null)] = view;
            }
        }

        public T FindViewById<T>(int id) where T : View
        {
            View view;
            return mViews.TryGetValue(id, out view) ? (T)view : null;
        }
    }
}

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}
