/*
 * Helpers for Google Mobile Ads interstitials. ConstructInterstitial creates an ad bound to an ad
 * unit ID, and the CustomBuild extension then loads a request into it, so construction comes
 * first.
 */
using Android.Content;
using Android.Gms.Ads;

namespace BeamDesign
{
    public static class  AdWrapper
    {
        const string tag = "Ads";

        /// <summary>
        /// Loads a request registered with two test devices and returns the same ad so the calls
        /// can be chained.
        /// </summary>
        public static InterstitialAd CustomBuild(this InterstitialAd ad)
        {
            var builder = new AdRequest.Builder();
            builder.AddTestDevice("TEST_DEVICE_ID_1");
            builder.AddTestDevice("TEST_DEVICE_ID_2");

            ad.LoadAd(builder.Build());
            return ad;
        }

        public static InterstitialAd ConstructInterstitial(Context ctx, string strAdUnitId)
        {
            return new InterstitialAd(ctx) { AdUnitId = strAdUnitId };
        }
    }
}
