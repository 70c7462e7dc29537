// Stand-in for Android.Views and Android.Widget (Mono.Android): the views MainActivity looks up and the
// members it and the launcher call; no screen.
using System;
using Android.Graphics;
using Android.Views;

namespace Android.Views
{
    public class View
    {
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text { get; set; }
    }

    public class EditText : TextView
    {
    }

    public class Button : TextView
    {
        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }

    public class Spinner : View
    {
        public int SelectedItemPosition { get; private set; }

        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
        }
    }

    public class ImageView : View
    {
        /// <summary>the bitmap last set, for the launcher to read back (on Android, through its Drawable)</summary>
        public Bitmap ImageBitmap { get; private set; }

        public void SetImageBitmap(Bitmap bm)
        {
            ImageBitmap = bm;
        }
    }
}
