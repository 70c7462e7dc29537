/*
 * Runs a one-screen reinforced concrete beam design form. Design reads every numeric field in the
 * unit system picked on a spinner and builds one of three code-specific beam classes, ACI318Beam,
 * AS3600_09 or EuroCode2, chosen by another spinner. It then prints that object's report and, when
 * the object reports no error, draws the cross section. An interstitial ad is built once in
 * OnCreate and shown after a design whenever it has loaded.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace BeamDesign
{
    [Activity(Label = "Beam Design", MainLauncher = true)]
    public class MainActivity : Activity
    {
        //Google's public test interstitial ad unit
        const string AdUnitId = "ca-app-pub-3940256099942544/1033173712";

        /// <summary>
        /// The bar spinners index these lists by SelectedItemPosition, so entry order must match
        /// the spinner items. Both lists have nine entries, so switching units keeps a chosen
        /// position valid.
        /// </summary>
        static readonly double[] mSIBars = { 10, 12, 16, 20, 24, 28, 32, 36, 40 };   //mm
        static readonly double[] mImperialBars = { 0.375, 0.5, 0.625, 0.75, 0.875, 1.0, 1.128, 1.27, 1.41 };   //in, #3 to #11

        InterstitialAd mInterstitialAd;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Main);

            // This is built once per activity. Design only shows it after checking IsLoaded.
            mInterstitialAd = AdWrapper.ConstructInterstitial(this, AdUnitId).CustomBuild();
            FindViewById<Button>(Resource.Id.btnDesign).Click += (sender, e) => Design();
        }

        /// <summary>
        /// the number typed in a field
        /// </summary>
        double Number(int id, string field)
        {
            double value;
            // The invariant culture means "25.5" parses on any device locale. Without
            // AllowThousands, "25,5" or an empty field fails and raises a FormatException naming
            // the field.
            if (!double.TryParse(FindViewById<EditText>(id).Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new FormatException(field + ": enter a number\n");
            return value;
        }

        MyDouble Input(int id, string field, Unit unit)
        {
            return new MyDouble(Number(id, field), unit);
        }

        void Design()
        {
            var txtReport = FindViewById<TextView>(Resource.Id.txtReport);
            var imgSection = FindViewById<ImageView>(Resource.Id.imgSection);
            // The old drawing is cleared first, so a failed input or a design error leaves no
            // stale section on screen.
            imgSection.SetImageBitmap(null);

            // Only the position that casts to UnitType.SI selects metric units; any other position
            // selects imperial.
            var si = (UnitType)FindViewById<Spinner>(Resource.Id.spnUnits).SelectedItemPosition == UnitType.SI;
            var usecdim = si ? Unit.mm : Unit.@in;
            var ustress = si ? Unit.MPa : Unit.ksi;
            var uforce = si ? Unit.kN : Unit.kip;
            var umoment = si ? Unit.kNm : Unit.kipft;
            // For example, spinner position 2 gives a 16 mm bar in SI and a 0.625 in bar in
            // imperial units.
            var barlist = Array.ConvertAll(si ? mSIBars : mImperialBars, dia => new MyDouble(dia, usecdim));
            var DB = barlist[FindViewById<Spinner>(Resource.Id.spnMainBar).SelectedItemPosition];
            var db = barlist[FindViewById<Spinner>(Resource.Id.spnTieBar).SelectedItemPosition];

            MyDouble b, h, cover;
            ConcreteBeam beam;
            try
            {
                b = Input(Resource.Id.txtWidth, "Beam width", usecdim);
                h = Input(Resource.Id.txtDepth, "Beam depth", usecdim);
                cover = Input(Resource.Id.txtCover, "Clear cover to tie bar", usecdim);
                var clrspacing = Input(Resource.Id.txtClearSpacing, "Clear spacing of main bar", usecdim);
                var fc = Input(Resource.Id.txtFc, "Concrete cylinder strength", ustress);
                var fy = Input(Resource.Id.txtFy, "Main bar yield stress", ustress);
                var fytie = Input(Resource.Id.txtFyTie, "Shear tie yield stress", ustress);
                var Mu = Input(Resource.Id.txtMu, "Ultimate design moment", umoment);
                var Vu = Input(Resource.Id.txtVu, "Design shear", uforce);
                // The value is truncated toward zero, so an entry of 2.7 becomes 2 legs.
                var legs = (int)Number(Resource.Id.txtLegs, "Number of shear tie legs");
                var layers = (int)Number(Resource.Id.txtLayers, "Maximum number of layers");

                // Position 0 selects ACI318Beam, 1 selects AS3600_09, and any other position falls
                // to EuroCode2.
                switch (FindViewById<Spinner>(Resource.Id.spnCode).SelectedItemPosition)
                {
                    case 0: beam = new ACI318Beam(layers, b, h, cover, clrspacing, barlist, DB, db, fc, fy, fytie, Mu, Vu, legs); break;
                    case 1: beam = new AS3600_09(layers, b, h, cover, clrspacing, barlist, DB, db, fc, fy, fytie, Mu, Vu, legs); break;
                    default: beam = new EuroCode2(layers, b, h, cover, clrspacing, barlist, DB, db, fc, fy, fytie, Mu, Vu, legs); break;
                }
            }
            catch (FormatException e)
            {
                // Only the first bad field is reported, because Number throws as soon as one field
                // fails to parse.
                txtReport.Text = e.Message;
                // Returning here is required, since beam, b, h and cover are unassigned once an
                // exception has been caught.
                return;
            }

            txtReport.Text = beam.GetDesignReport(usecdim, uforce, umoment, "φ", barlist);

            if (beam.GetErrorMsg == null)
            {
                // The section is drawn with beam.MainBar rather than the DB picked on the spinner,
                // while the tie bar stays as db.
                var section = new Cbeambitmap(Bitmap.CreateBitmap(600, 600, Bitmap.Config.Argb8888), 20, b, h, beam.MainBar, db, beam.NumBarsPerLayer, cover);
                section.getBitmap();
                //width below the section, depth beside it
                section.drawDim(b, 40, section.mx0 - section.mfB / 2, section.my0 + section.mfH / 2, 0, 1);
                section.drawDim(h, 40, section.mx0 + section.mfB / 2, section.my0 + section.mfH / 2, 270, 1);
                imgSection.SetImageBitmap(section.mbitmap_final);
            }

            // When the ad has not loaded yet, nothing is shown and no further attempt is made in
            // this design.
            if (mInterstitialAd.IsLoaded)
                mInterstitialAd.Show();
        }
    }
}
