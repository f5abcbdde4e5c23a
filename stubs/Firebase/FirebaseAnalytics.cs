// Stand-in for Firebase Analytics: each event or user property is one Debug.Log line and nothing else.
using UnityEngine;

namespace Firebase.Analytics {
    public class Parameter {
        readonly string text;

        public Parameter (string name, string value) {
            text = name + "=" + value;
        }

        public Parameter (string name, long value) {
            text = name + "=" + value;
        }

        public Parameter (string name, double value) {
            text = name + "=" + value;
        }

        public override string ToString () {
            return text;
        }
    }

    public static class FirebaseAnalytics {
        public const string EventLevelUp = "level_up";
        public const string ParameterLevel = "level";

        public static void LogEvent (string name, params Parameter[] parameters) {
            Debug.Log("Analytics: " + name + " " + string.Join(", ", (object[])parameters));
        }

        public static void SetUserProperty (string name, string property) {
            Debug.Log("Analytics: user " + name + "=" + property);
        }
    }
}
