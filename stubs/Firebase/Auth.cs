// Stand-in for Firebase Authentication (Firebase.Auth). Not the maker's code.
// Signing in with a Facebook credential signs in a user whose id is made from the credential's
// token (the same token, the same user) and raises StateChanged.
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
        // The display name a signed-in user gets (Facebook's profile name on a device): a setting.
        public static string DisplayName = "Player";

        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public event EventHandler StateChanged;

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (string.IsNullOrEmpty(credential.token))
            {
                return Task.FromException<FirebaseUser>(new Exception("The credential has no access token."));
            }
            string id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(credential.token))).Substring(0, 28);
            CurrentUser = new FirebaseUser { UserId = id, DisplayName = DisplayName };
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
