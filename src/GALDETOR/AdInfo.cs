/*
 * Reads the Google Play advertising ID on an AsyncTask worker thread and returns it as a string.
 * RunInBackground returns the Id, or an empty string if reading the Id throws, and OnPostExecute
 * then copies that result into asyncDID on the UI thread.
 */
using System;
using Android.Gms.Ads.Identifier;
using System.Threading.Tasks;
using Android.OS;


namespace GALDETOR.Droid
{
    internal class AdInfo: AsyncTask<string, string, string>
    {

        /// <summary>
        /// Stays null until OnPostExecute runs with a finished result.
        /// </summary>
        public string asyncDID;

        private AdvertisingIdClient.Info idInfo;



        public async Task<string> getAdDID() 
        {
            return "";
        }
        

        
        protected override string RunInBackground(params string[] @params) 
        {

            idInfo = AdvertisingIdClient.GetAdvertisingIdInfo(Android.App.Application.Context);
            Android.Util.Log.Debug("spotx", "AdInfo | idInfo = " + idInfo);

            string idString = "";
            try
            {

            idString = idInfo.Id;
            Android.Util.Log.Debug("spotx", "AdInfo | idString = " + idString);
                
            }
            catch(Exception e) {

            Android.Util.Log.Debug("spotx", "AdInfo | RunInBackground error " + e);
            }


            return idString;
        }

        protected override void OnPostExecute(string result)
        {
            Android.Util.Log.Debug("spotx", "AdInfo | reslut = "+result);


            asyncDID = result;
        }


    }

}
