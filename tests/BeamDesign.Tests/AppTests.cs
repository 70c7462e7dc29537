/*
 * Runs whole designs the way the launcher does. Design puts the code choice first, then the SI
 * base case, then any overrides, and Phone.Run types them into MainActivity and taps Design;
 * Report reads the report text back. Parallel runs are turned off because one test swaps the
 * process-wide Console.Out to catch the ad line, and another test writing to the console at the
 * same time would land in its capture.
 */
using System;
using System.IO;
using Android.App;
using Android.Widget;
using BeamDesign;
using Launcher;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeamDesign.Tests
{
    /// <summary>each job, through MainActivity as the launcher drives it</summary>
    public class AppTests
    {
        /// <summary>
        /// Spinner entries are item positions and the rest are typed text; every test starts from
        /// this beam.
        /// </summary>
        static readonly string[] SI = { "spnUnits=0", "txtWidth=300", "txtDepth=500", "txtCover=40", "txtClearSpacing=25",
            "spnMainBar=3", "spnTieBar=0", "txtFc=28", "txtFy=420", "txtFyTie=420", "txtMu=150", "txtVu=100", "txtLegs=2", "txtLayers=3" };

        internal static Activity Design(int code, params string[] changes)
        {
            // There is one slot more than SI and the changes, for spnCode at the front. Phone.Run
            // applies inputs in order, so a change to a field already in SI overwrites it:
            // txtDepth= after txtDepth=500 leaves the depth empty.
            var inputs = new string[SI.Length + changes.Length + 1];
            inputs[0] = "spnCode=" + code;
            SI.CopyTo(inputs, 1);
            changes.CopyTo(inputs, SI.Length + 1);
            return Phone.Run(inputs);
        }

        internal static string Report(Activity activity)
        {
            return activity.FindViewById<TextView>(Resource.Id.txtReport).Text;
        }

        [Theory]
        [InlineData(0, "Design code: ACI 318-08", "Moment capacity, φMn = 191.448kNm")]
        [InlineData(1, "Design code: AS3600-09", "Moment capacity, φMn = 170.176kNm")]
        [InlineData(2, "Design code: EUROCODE 2", "Moment capacity, φMn = 179.811kNm")]
        public void EachCodeDesignsTheBeam(int code, string title, string capacity)
        {
            var report = Report(Design(code));
            Assert.Contains(title, report);
            // The layer 0 line running straight into Depth means a single layer of four bars.
            Assert.Contains("Main bar diameter = 20mm\nnumber of bars in each layer:\n  layer 0 = 4\nDepth", report);
            Assert.Contains(capacity, report);
            Assert.Contains("Shear tie size = 10mm", report);
            Assert.DoesNotContain("ERROR", report);
        }

        [Fact]
        public void ImperialInputsGiveAReportInInches()
        {
            // Only the fields that carry units are replaced; txtLegs, txtLayers and the spinners
            // keep their SI values.
            var report = Report(Design(0, "spnUnits=1", "txtWidth=12", "txtDepth=20", "txtCover=1.5", "txtClearSpacing=1",
                "txtFc=4", "txtFy=60", "txtFyTie=60", "txtMu=110", "txtVu=22"));
            Assert.Contains("Beam width = 12in", report);
            Assert.Contains("Minimum area of main bar = 0.71in^2", report);
            Assert.Contains("Main bar diameter = 0.75in", report);
            Assert.Contains("Moment capacity, φMn = 130.818kipft", report);
            Assert.Contains("Design Shear, Vu = 22kip", report);
        }

        [Fact]
        public void TheSectionIsShownOnlyForADesignWithoutErrors()
        {
            Assert.NotNull(Design(0).FindViewById<ImageView>(Resource.Id.imgSection).ImageBitmap);
            // Zero tie legs is one of the error cases, so no picture is expected.
            Assert.Null(Design(0, "txtLegs=0").FindViewById<ImageView>(Resource.Id.imgSection).ImageBitmap);
        }

        [Fact]
        public void TheInterstitialAdIsShown()
        {
            var output = new StringWriter();
            var console = Console.Out;
            // The console is restored in finally so that a failing run does not leave later tests
            // writing into this buffer.
            Console.SetOut(output);
            try
            {
                Design(1);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal("Interstitial ad ca-app-pub-3940256099942544/1033173712 shown (test devices: TEST_DEVICE_ID_1, TEST_DEVICE_ID_2)\n", output.ToString());
        }

        [Fact]
        public void AnEmptyFieldIsNamedAndNoDesignIsMade()
        {
            var activity = Design(2, "txtDepth=");
            Assert.Equal("Beam depth: enter a number\n", Report(activity));
            Assert.Null(activity.FindViewById<ImageView>(Resource.Id.imgSection).ImageBitmap);
        }
    }
}
