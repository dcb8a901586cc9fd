// Stand-in for the Android platform: Firebase Cloud Messaging and the Google Play services task API.
// Push delivery is a service that can't be had here: the device's token is made once per install and
// kept; a message reaches the app's messaging service when a run hands it to DeliverPush.
using Task = Android.Gms.Tasks.Task;

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        private static readonly Lazy<FirebaseMessaging> Default = new(() => new FirebaseMessaging());
        private string _token;
        public static FirebaseMessaging Instance => Default.Value;
        public bool AutoInitEnabled { get; set; } = true;

        public Task GetToken()
        {
            var prefs = Android.App.Application.Context.GetSharedPreferences("firebase_messaging", Android.Content.FileCreationMode.Private);
            _token ??= prefs.GetString("token", null);
            if (_token == null)
            {
                _token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                prefs.Edit().PutString("token", _token).Apply();
            }
            return Task.FromResult(new Java.Lang.String(_token));
        }

        public Task DeleteToken()
        {
            _token = null;
            Android.App.Application.Context.GetSharedPreferences("firebase_messaging", Android.Content.FileCreationMode.Private).Edit().Remove("token").Apply();
            return Task.FromResult(null);
        }

        /// <summary>
        /// A push arrives: it is handed to the app's messaging service (the subclass of
        /// FirebaseMessagingService that the app declares), as Firebase does on a device.
        /// </summary>
        public static void DeliverPush(IDictionary<string, string> data)
        {
            var serviceType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException) { return Type.EmptyTypes; } })
                .First(t => t.IsSubclassOf(typeof(FirebaseMessagingService)) && !t.IsAbstract);
            var service = (FirebaseMessagingService)Activator.CreateInstance(serviceType);
            service.OnCreate();
            service.OnMessageReceived(new RemoteMessage(data));
        }

        public Task SubscribeToTopic(string topic) => Task.FromResult(null);
        public Task UnsubscribeFromTopic(string topic) => Task.FromResult(null);
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) { Data = data; }
        public IDictionary<string, string> Data { get; }
        public string MessageId { get; set; }
        public Notification GetNotification() => null;
        public class Notification : Java.Lang.Object
        {
            public string Title { get; set; }
            public string Body { get; set; }
        }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }
}

namespace Android.Gms.Tasks
{
    /// <summary>A Play services task: here always one that already holds its result.</summary>
    public class Task : Java.Lang.Object
    {
        private Task(Java.Lang.Object result) { Result = result; }
        public Java.Lang.Object Result { get; }
        public bool IsComplete => true;
        public bool IsSuccessful => true;
        internal static Task FromResult(Java.Lang.Object result) => new Task(result);
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static System.Runtime.CompilerServices.TaskAwaiter<Java.Lang.Object> GetAwaiter(this Android.Gms.Tasks.Task task) =>
            System.Threading.Tasks.Task.FromResult(task.Result).GetAwaiter();
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    /// <summary>Google Play services on the device: the stand-in device has them, as the push stand-in needs.</summary>
    public class GoogleApiAvailability : Java.Lang.Object
    {
        private static readonly Lazy<GoogleApiAvailability> Default = new(() => new GoogleApiAvailability());
        public static GoogleApiAvailability Instance => Default.Value;
        public int IsGooglePlayServicesAvailable(Android.Content.Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => errorCode != ConnectionResult.Success;
        public Android.App.Dialog GetErrorDialog(Android.App.Activity activity, int errorCode, int requestCode) => null;
    }
}
