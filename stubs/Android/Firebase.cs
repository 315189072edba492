// Stand-in for Firebase instance IDs (Firebase.Iid): the token is the environment's FIREBASE_TOKEN.
using System;

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService
    {
        public virtual void OnTokenRefresh()
        {
        }
    }

    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token => Environment.GetEnvironmentVariable("FIREBASE_TOKEN");
    }
}
