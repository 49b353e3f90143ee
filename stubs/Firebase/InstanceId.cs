// Stand-in for Firebase Instance ID (Firebase.InstanceId). Not the maker's code.
// This install's token is a fixed stand-in string.
using System.Threading.Tasks;

namespace Firebase.InstanceId
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId DefaultInstance { get; } = new FirebaseInstanceId();

        public Task<string> GetTokenAsync()
        {
            return Task.FromResult("stand-in-instance-id-token");
        }
    }
}
