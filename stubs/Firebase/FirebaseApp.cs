// Stand-in for the Firebase app and its dependency check (Firebase). Not the maker's code.
// The stand-in services need nothing on the device, so the check answers Available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckDependenciesAsync()
        {
            return Task.FromResult(CheckDependencies());
        }

        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }
    }
}
