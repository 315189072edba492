/*
 * Uses a string sequence only as a trigger: each OnNext ignores its value and fetches the
 * advertising ID through an AdInfo task, storing it in did, while OnCompleted and OnError only
 * log.
 */
using System;
using Android.Gms.Ads.Identifier;
using Android.OS;

namespace GALDETOR.Droid
{
    internal class MyObserver : IObserver<string>
    {
        public string did = "";

        public void OnCompleted()
        {
            Android.Util.Log.Debug("spotx", "MyObserver | OnComplete");

        }

        public void OnError(Exception error)
        {
            Android.Util.Log.Debug("spotx", "MyObserver | OnError");

        }

        public void OnNext(string value)
        {
            Android.Util.Log.Debug("spotx", "MyObserver | OnNext start");
            getDeviceID();

            Android.Util.Log.Debug("spotx", "MyObserver | OnNext start");


        }


        public string getDeviceID()
        {

            Android.Util.Log.Debug("spotx", "MyObserver | getDeviceID start");

            // GetResult blocks the calling thread until RunInBackground returns, so did then holds
            // the Id or an empty string.
            did = new AdInfo().Execute(new[] { "" }).GetResult();

            Android.Util.Log.Debug("spotx", "MyObserver | did = "+did);





            Android.Util.Log.Debug("spotx", "MyObserver | getDeviceID end");


            return did;
        }



    }
}
