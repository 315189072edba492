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
                var adInfo = AdvertisingIdClient.GetAdvertisingIdInfo(Android.App.Application.Context);

                return adInfo;

            }).ConfigureAwait(false);
        }


        public string getDeviceID() {

            AdInfo y = new AdInfo();


            
            string temp = y.Execute(new[] { "" }).GetResult();


            return temp;
        }

    }

}
