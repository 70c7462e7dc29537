/*
 * Checks the pieces the whole designs rest on: the error text each code gives for a bad input, a
 * few intermediate report lines, MyDouble's conversions and rounding, and the pixels Cbeambitmap
 * draws. The error and report cases go through AppTests.Design and Report, brought in by the
 * static using, so each one varies a single field of the SI base beam. The remaining tests build
 * AS3600_09, MyDouble and Cbeambitmap directly.
 */
using Android.Graphics;
using Xunit;
using static BeamDesign.Tests.AppTests;

namespace BeamDesign.Tests
{
    /// <summary>the rules, error paths, conversions and drawing that the jobs rest on</summary>
    public class RuleTests
    {
        /// <summary>
        /// The moment and shear limits differ per code. Mu=350 fails under code 0, while the ACI
        /// layout test below designs Mu=300 without error. Vu=450 fails under code 0 yet gives a
        /// tie spacing under code 2.
        /// </summary>
        [Theory]
        [InlineData(0, "txtLayers=0", "maximum number of layers cannot be zero")]
        [InlineData(1, "txtLayers=0", "maximum number of layers cannot be zero")]
        [InlineData(2, "txtLayers=0", "maximum number of layers cannot be zero")]
        [InlineData(0, "txtLegs=0", "number of tie legs crossing\nthe shear plane cannot be zero")]
        [InlineData(1, "txtLegs=0", "number of tie legs crossing\nthe shear plane cannot be zero")]
        [InlineData(2, "txtLegs=0", "number of tie legs crossing\nthe shear plane cannot be zero")]
        [InlineData(0, "txtWidth=100", "Minimum of 2 rebar required. Increase beam width")]
        [InlineData(1, "txtWidth=100", "Minimum of 2 rebar required. Increase beam width")]
        [InlineData(2, "txtWidth=100", "Minimum of 2 rebar required. Increase beam width")]
        [InlineData(0, "txtMu=5000", "inadequate for bending moment")]
        [InlineData(1, "txtMu=5000", "inadequate for bending moment")]
        [InlineData(2, "txtMu=5000", "inadequate for bending moment")]
        [InlineData(0, "txtMu=350", "inadequate for bending moment")]
        [InlineData(1, "txtMu=300", "inadequate for bending moment")]
        [InlineData(0, "txtVu=2000", "inadequate for shear (web crushing), clause 11.4.7.9")]
        [InlineData(1, "txtVu=2000", "in adequate for shear (web crushing), clause 8.2.6")]
        [InlineData(2, "txtVu=2000", "Section inadequate for shear (web crushing)")]
        [InlineData(0, "txtVu=450", "inadequate for shear (web crushing), clause 11.4.7.9")]
        [InlineData(1, "txtVu=600", "in adequate for shear (web crushing), clause 8.2.6")]
        public void EachCodeReportsItsMistakesWithItsParameters(int code, string mistake, string message)
        {
            var report = Report(Design(code, mistake));
            // Even on error the report keeps its parameter block, with fc taken from the SI case,
            // ahead of the error section.
            Assert.Contains("DESIGN PARAMETERS\nBeam width = ", report);
            Assert.Contains("Concrete cylinder strength = 28MPa", report);
            Assert.Contains("\nERROR MESSAGE\n", report);
            Assert.Contains(message, report);
        }

        [Theory]
        [InlineData(1, "txtFc=60", "Depth of compression block = 35.758mm")]
        [InlineData(2, "txtFc=28", "Concrete capacity, φVRdc = 79.219kN")]
        [InlineData(2, "txtVu=450", "Maximum shear tie spacing = 109.217mm")]
        public void EachCodeTakesItsBlockAndShearFromItsOwnFactors(int code, string change, string line)
        {
            Assert.Contains(line, Report(Design(code, change)));
        }

        [Fact]
        public void ImperialReportGivesTheMinimumAreaInSquareInches()
        {
            // Local shorthand for a length in millimetres.
            MyDouble mm(double v) => new MyDouble(v, Unit.mm);
            var bars = new[] { mm(10), mm(12), mm(16), mm(20), mm(24), mm(28), mm(32), mm(36), mm(40) };
            var beam = new AS3600_09(3, mm(300), mm(500), mm(40), mm(25), bars, mm(20), mm(10), new MyDouble(32, Unit.MPa),
                new MyDouble(500, Unit.MPa), new MyDouble(500, Unit.MPa), new MyDouble(150, Unit.kNm), new MyDouble(100, Unit.kN), 2);

            // Both reports give the same area in different units: 231.417 mm^2 / 645.16 mm^2 per
            // in^2 = 0.359 in^2.
            Assert.Contains("Minimum area of main bar = 0.359in^2\n", beam.GetDesignReport(Unit.@in, Unit.kip, Unit.kipft, "φ", bars));
            Assert.Contains("Minimum area of main bar = 231.417mm^2\n", beam.GetDesignReport(Unit.mm, Unit.kN, Unit.kNm, "φ", bars));
        }

        [Fact]
        public void ACI318TakesBeta1FromTheStrengthInKsi()
        {
            // At Mu=300 the bottom layer holds five bars and a second layer holds two, against
            // four bars in one layer at the base Mu=150.
            Assert.Contains("  layer 0 = 5\n  layer 1 = 2\nDepth", Report(Design(0, "txtMu=300")));
        }

        [Fact]
        public void MyDoubleConvertsBetweenSIAndImperial()
        {
            // 12 in × 25.4 = 304.8 mm, so v holds the value in millimetres whatever unit it was
            // given in.
            Assert.Equal(304.8, new MyDouble(12, Unit.@in).v, 9);
            Assert.True(new MyDouble(1, Unit.@in).isEqual(new MyDouble(25.4, Unit.mm)));
            // 110 kipft × 1.3558 = 149.14 kNm, 4 ksi × 6.8948 = 27.579 MPa and 22 kip × 4.4482 =
            // 97.861 kN, each printed with at most three decimals.
            Assert.Equal("149.14kNm", new MyDouble(110, Unit.kipft).toUnit(Unit.kNm).ToString());
            Assert.Equal("27.579MPa", new MyDouble(4, Unit.ksi).toUnit(Unit.MPa).ToString());
            Assert.Equal("97.861kN", new MyDouble(22, Unit.kip).toUnit(Unit.kN).ToString());
            Assert.Equal("1in^2", new MyDouble(645.16, Unit.mm2).toUnit(Unit.in2).ToString());
            // dblUnit gives the bare number in the requested unit: 28 MPa / 6.8948 = 4.061 ksi.
            Assert.Equal(4.061, new MyDouble(28, Unit.MPa).dblUnit(Unit.ksi), 3);
            Assert.Equal(2, new MyDouble(2, Unit.kPa_per_mm).dblUnit(Unit.kPa_per_mm), 9);
        }

        [Fact]
        public void MyDoubleWritesItsValueRoundedWithoutTrailingZeros()
        {
            // The default output keeps three decimals and RoundTo keeps the given count; neither
            // pads with trailing zeros.
            Assert.Equal("433.363mm^2", new MyDouble(433.36349, Unit.mm2).ToString());
            Assert.Equal("0.004mm", new MyDouble(0.004, Unit.mm).RoundTo(6));
            Assert.Equal("300mm", new MyDouble(300, Unit.mm).ToString());
        }

        [Fact]
        public void SectionDrawingShowsTheOutlineAndTheBottomLayerOfBars()
        {
            // Pixels that are never drawn stay 0, fully transparent, and the background checks
            // rely on that.
            var bitmap = Bitmap.CreateBitmap(600, 600, Bitmap.Config.Argb8888);
            new Cbeambitmap(bitmap, 20, new MyDouble(300, Unit.mm), new MyDouble(500, Unit.mm), new MyDouble(20, Unit.mm),
                new MyDouble(10, Unit.mm), new[] { 4, 2 }, new MyDouble(40, Unit.mm)).getBitmap();
            // white is 0xFFFFFFFF read as a signed int. beam is an opaque colour compared exactly,
            // so each checked point must lie fully inside a filled bar and not on a blended edge.
            const int white = -1, beam = unchecked((int)0xFF007AC1);

            //288 x 480 px section centred on (300, 300)
            Assert.Equal(0, bitmap.GetPixel(100, 300));
            Assert.Equal(white, bitmap.GetPixel(300, 100));
            //the outline's hairline, blended with the white fill on one side and the background on the other
            Assert.NotEqual(white, bitmap.GetPixel(156, 300));
            // 300 mm maps to 288 px (0.96 px/mm), so the left edge falls at 300 − 144 = 156 and
            // the bottom edge at 300 + 240 = 540.
            Assert.NotEqual(0, bitmap.GetPixel(156, 300));
            Assert.NotEqual(white, bitmap.GetPixel(300, 540));
            Assert.NotEqual(0, bitmap.GetPixel(300, 540));
            //bottom layer: 4 bars, 57.6 px from the bottom and the sides; the layer above: 2 bars
            Assert.Equal(beam, bitmap.GetPixel(214, 482));
            Assert.Equal(beam, bitmap.GetPixel(386, 482));
            // Four bars spread over 172.8 px are 57.6 px apart, at about 214, 271, 329 and 386, so
            // x = 300 falls between two of them.
            Assert.Equal(white, bitmap.GetPixel(300, 482));
            // The upper row, about 43 px higher, has a bar at x = 271 but none above the outer
            // right bar.
            Assert.Equal(beam, bitmap.GetPixel(271, 439));
            Assert.Equal(white, bitmap.GetPixel(386, 439));
        }
    }
}
