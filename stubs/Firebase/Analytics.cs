// Stand-in for Firebase Analytics (Firebase.Analytics). Not the maker's code.
// Nothing is sent anywhere: each logged event is kept in Logged, where a test can read it (its name and
// its parameters' values).
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public object Value;

        public Parameter(string parameterName, string parameterValue)
        {
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        // Every logged event: its name and its parameters, in order.
        public static List<KeyValuePair<string, Parameter[]>> Logged = new List<KeyValuePair<string, Parameter[]>>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Logged.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
        }
    }
}
