// Stand-in for the Facebook SDK's settings (Facebook.Unity.Settings). Not the maker's code.
namespace Facebook.Unity.Settings
{
    public class FacebookSettings
    {
        // The Facebook app id the game is built with: a setting.
        public static string AppId = "0";
    }
}
