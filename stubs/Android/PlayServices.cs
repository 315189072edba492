// Stand-in for Google Play services (Android.Gms): the advertising ID that Play services holds is the
// environment's ADVERTISING_ID; with it unset, Play services is missing from the device.
using System;
using Android.Content;

namespace Android.Gms.Ads.Identifier
{
    public class AdvertisingIdClient
    {
        public static Info GetAdvertisingIdInfo(Context context)
        {
            string id = Environment.GetEnvironmentVariable("ADVERTISING_ID");
            if (id == null)
                throw new InvalidOperationException("Google Play services is not available on this device (ADVERTISING_ID is not set)");
            return new Info(id);
        }

        public class Info
        {
            public Info(string id)
            {
                Id = id;
            }

            public string Id { get; }
        }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return Environment.GetEnvironmentVariable("ADVERTISING_ID") == null ? ConnectionResult.ServiceMissing : ConnectionResult.Success;
        }
    }
}
