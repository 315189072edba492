/*
 * Listens for Firebase instance-ID refresh events; each refresh reads the current token, logs it
 * and passes it to SendRegistrationToServer.
 */
using Android.App;
using Android.Util;
using Firebase.Iid;

namespace GALDETOR.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";

        public override void OnTokenRefresh()
        {
            
            // The token is read from the shared instance when the refresh fires, not passed in by
            // the event.
            string refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);
            SendRegistrationToServer(refreshedToken);
        }

        void SendRegistrationToServer(string token)
        {
        }
    }
}
