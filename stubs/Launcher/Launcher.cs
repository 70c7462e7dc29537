// Stand-in for the phone: starts the MainLauncher activity as Android does, types each id=value argument into
// the view with that id (an EditText takes the text, a Spinner selects that item number), taps btnDesign,
// prints txtReport's text and saves imgSection's picture as section.png in the current folder when there is one.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Views;
using Android.Widget;
using BeamDesign;

namespace Launcher
{
    public static class Phone
    {
        /// <summary>starts the app, types the inputs and taps Design; gives the activity</summary>
        public static Activity Run(params string[] inputs)
        {
            var type = typeof(Resource).Assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            type.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });

            foreach (var input in inputs)
            {
                var pair = input.Split('=', 2);
                var view = activity.FindViewById<View>((int)typeof(Resource.Id).GetField(pair[0]).GetValue(null));
                if (view is Spinner)
                    ((Spinner)view).SetSelection(int.Parse(pair[1]));
                else
                    ((EditText)view).Text = pair[1];
            }
            activity.FindViewById<Button>(Resource.Id.btnDesign).PerformClick();
            return activity;
        }

        static void Main(string[] args)
        {
            var activity = Run(args);
            Console.WriteLine(activity.FindViewById<TextView>(Resource.Id.txtReport).Text);

            var section = activity.FindViewById<ImageView>(Resource.Id.imgSection).ImageBitmap;
            if (section == null)
                return;
            using (var png = File.Create("section.png"))
                section.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, png);
            Console.WriteLine("section drawing saved as section.png");
        }
    }
}
