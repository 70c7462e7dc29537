// Stand-in for Google Play Services Ads (Android.Gms.Ads): a plain stand-in of the ad service, with no network.
// LoadAd marks the ad loaded; Show writes one line to standard output naming the ad unit and the test devices.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Ads
{
    public class AdRequest
    {
        readonly List<string> mTestDevices;

        AdRequest(List<string> testDevices)
        {
            mTestDevices = testDevices;
        }

        internal IEnumerable<string> TestDevices { get { return mTestDevices; } }

        public class Builder
        {
            readonly List<string> mTestDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                mTestDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new List<string>(mTestDevices));
            }
        }
    }

    public class InterstitialAd
    {
        AdRequest mRequest;

        public InterstitialAd(Context context)
        {
        }

        public string AdUnitId { get; set; }

        public bool IsLoaded { get { return mRequest != null; } }

        public void LoadAd(AdRequest request)
        {
            mRequest = request;
        }

        public void Show()
        {
            Console.WriteLine("Interstitial ad " + AdUnitId + " shown (test devices: " + string.Join(", ", mRequest.TestDevices) + ")");
        }
    }
}
