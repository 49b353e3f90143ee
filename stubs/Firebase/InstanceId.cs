// Stand-in for Firebase Instance ID (Firebase.InstanceId). Not the maker's code.
using System.Threading.Tasks;

namespace Firebase.InstanceId
{
    public class FirebaseInstanceId
    {
        // The token this install gets: a setting.
        public static string Token = "stand-in-instance-id-token";

        public static FirebaseInstanceId DefaultInstance { get; } = new FirebaseInstanceId();

        public Task<string> GetTokenAsync()
        {
            return Task.FromResult(Token);
        }
    }
}
