/*
 * Serializable log of one recording: each Action stores a millisecond timestamp from the app
 * clock, an object name, a method name and one argument as text with a one-letter tag for its
 * type.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class ActionRecordingDB {
    [Serializable]
    public class Action {
        public long t;
        public string o;
        public string m;
        public string v;
        public string y;

        public Action() {
            
        }

        public Action(string gameObjectName, string methodName, object parameterValue) {
            // Seconds are scaled to milliseconds and truncated, so 12.3456 s becomes 12345.
            t = (long)(TechMgr.Stats.AppTimeInSeconds * 1000.0f);
            o = gameObjectName;
            m = methodName;

            // With a null argument, v and y both stay null.
            if (parameterValue != null) {
                v = Convert.ToString(parameterValue);
                var type = parameterValue.GetType();
                if (type.Equals(typeof(int))) {
                    y = "i";
                } else if (type.Equals(typeof(long))) {
                    y = "l";
                } else if (type.Equals(typeof(float))) {
                    y = "f";
                } else if (type.Equals(typeof(double))) {
                    y = "d";
                } else if (type.Equals(typeof(bool))) {
                    y = "b";
                } else {
                    y = "s";
                }
            }
        }
    }

    public string id;
    /// <summary>
    /// Both times hold -1 until set.
    /// </summary>
    public long st = -1; // startTime
    public long et = -1; // endTime
    public List<Action> a = new List<Action>();

    public ActionRecordingDB() {

    }
}
