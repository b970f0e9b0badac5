// Stand-in for Firebase (Firebase, Firebase.Analytics): the dependency check answers Available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
    }
}
