// Stand-in for Firebase Authentication (Firebase.Auth). Not the maker's code.
// Signing in with a Facebook credential signs in a user whose id is made from the credential's
// token (the same token, the same user), named "Player" (on a device, the Facebook profile's name), and
// raises StateChanged.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class Credential
    {
        internal string token;
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential { token = accessToken };
        }
    }

    public class FirebaseUser
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public event EventHandler StateChanged;

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            string id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(credential.token))).Substring(0, 28);
            CurrentUser = new FirebaseUser { UserId = id, DisplayName = "Player" };
            StateChanged?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(CurrentUser);
        }

        public void SignOut()
        {
            CurrentUser = null;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
