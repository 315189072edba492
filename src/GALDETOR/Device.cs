/*
 * Wraps the blocking advertising-ID lookup in two ways: GetAdvertisingIdInfoAsync runs it on a
 * thread-pool task, while getDeviceID runs an AdInfo task and waits on its result synchronously.
 */
using Android.Gms.Ads.Identifier;
using Android.OS;
using System;
using System.Threading.Tasks;

namespace GALDETOR.Droid
{
    class Device
    {

        internal static async Task<AdvertisingIdClient.Info> GetAdvertisingIdInfoAsync()
        {
            return await Task.Run(() =>
            {
                return AdvertisingIdClient.GetAdvertisingIdInfo(Android.App.Application.Context);

            }).ConfigureAwait(false);
        }


        public string getDeviceID() {



            
            return new AdInfo().Execute(new[] { "" }).GetResult();

        }

    }

}
