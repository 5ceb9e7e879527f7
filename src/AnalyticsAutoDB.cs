/*
 * Serializable analytics record for one user and device, holding events, sessions, dynamic-link
 * data, GIF statistics and a version history next to summary counters. Event and Session fill
 * their fields when constructed, and the private parameterless constructors leave those fields to
 * be set afterwards. __UpdateFieldsBeforeUploading copies identity, platform, locale and lifetime
 * usage from TechMgr.Stats, OGKey, OGPlatform and the geo-IP data into the public fields. Fields
 * marked [NonSerialized] carry runtime-only state, which binary serialization skips.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

[Serializable]
public class AnalyticsAutoDB {
    [NonSerialized]
    [XmlIgnore]
    public int AppDbSchemaVersion = 1;

    [Serializable]
    public class Event {
        [Serializable]
        public class Value {
            public string label;
            public int value;

            private Value() { }

            public Value(string label, int value) {
                this.label = label;
                this.value = value;
            }
        }

        /// <summary>
        /// The initializers below run on every construction, so createdAt, versionCode and
        /// appTimeInSeconds capture the moment and build in which the event was made.
        /// </summary>
        public int index;
        public string name;
        public string createdAt = DateTime.UtcNow.ToString("u");
        public string versionCode = OGKey.ProjectVersionCode;
        public int appTimeInSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
        public List<Value> values = new List<Value>();

        private Event() { }

        public Event(int number, string name, List<Value> values) {
            this.index = number;
            this.name = name;
            // The values are copied, so later changes to the caller's list do not reach the event,
            // and a null list throws ArgumentNullException.
            this.values.AddRange(values);
        }
    }

    [NonSerialized]
    public int dbSchemaVersion = 1;
    [NonSerialized]
    public List<string> uniqueEventNameLog = new List<string>();

    public string sku;
    public string userGuid;
    public string uniqueDeviceID;
    public string versionCode;
    public string mongoDbCollectionName;
    public bool hasOpenedBackdoor;
    public string platform; // Editor, Android or IOS
    public string country; // ISO 3166 country code
    public string language; // e.g. English
    public int totalAppTimeInSeconds; // entire life time
    public int numOfDaysInstalled;
    public int numOfDaysActive;
    public string firstActivityAt;
    public string lastActivityAt;
    public int numOfSessions;
    public int numOfEvents;
    public int numOfTimesDataUploaded;
    /// <summary>
    /// Holds -1 until a stage order is recorded.
    /// </summary>
    public int highestStageOrderPassed = -1;

    public List<string> versionHistory = new List<string>();
    public List<Event> events = new List<Event>();

    [Serializable]
    public class Session {
        public int index;
        public DateTime sessionStartsAtDT;
        public DateTime sessionEndsAtDT;
        public string sessionStartsAt;
        public string sessionEndsAt;
        public int sessionLengthInSecs;
        public int sessionGapInMinutes;

        private Session() { }

        /// <summary>
        /// Keeps each bound both as a DateTime and as a "u" string.
        /// </summary>
        public Session(int index, DateTime sessionStartsAtDT, DateTime sessionEndsAtDT, int sessionLengthInSecs, int sessionGapInMinutes) {
            this.index = index;
            this.sessionStartsAtDT = sessionStartsAtDT;
            this.sessionEndsAtDT = sessionEndsAtDT;
            // The "u" format does no time-zone conversion and always appends Z, so the string is
            // only correct UTC when the DateTime passed in is already UTC.
            this.sessionStartsAt = this.sessionStartsAtDT.ToString("u");
            this.sessionEndsAt = this.sessionEndsAtDT.ToString("u");
            this.sessionLengthInSecs = sessionLengthInSecs;
            this.sessionGapInMinutes = sessionGapInMinutes;
        }
    }

    public List<Session> sessions = new List<Session>();
    [NonSerialized]
    public int currentSessionTimeInSecs;
    [NonSerialized]
    public DateTime currentSessionStartAt = DateTime.UtcNow;
    [NonSerialized]
    public DateTime lastAppPausedAt = DateTime.UtcNow; // day, hour, minute, second

    // dynamic linkの情報
    [Serializable]
    public class DynamicLinkUrlData {
        public string utm_srouce = string.Empty;
        public string utm_campaign = string.Empty;
        public string utm_medium = string.Empty;
    }
    public List<DynamicLinkUrlData> DynamicLinkDataList = new List<DynamicLinkUrlData>();

    [Serializable]
    public class GIFData {
        public string fileName;
        public string url;
        public int RecordingTimeInSecond;
        public int savingTimeInSecond; // この gifをファイルに保存するのにかかった時間
        public int uploadTimeInSecond; // この gifをアップロードするのにかかった時間
        public float fileSizeInMB;
    }

    public List<GIFData> GIFDataList = new List<GIFData>();

    [NonSerialized]
    public bool imNotRobot;

    public void __UpdateFieldsBeforeUploading() {
        sku = OGKey.Sku;
        userGuid = TechMgr.Stats.db.userGuid;
        uniqueDeviceID = TechMgr.NativeHelper.GetUniqueDeviceID();
        versionCode = OGKey.ProjectVersionCode;
        // The name is built only once, from sku and versionCode joined with no separator, so later
        // calls keep the first value even after the version code changes.
        if (mongoDbCollectionName == null) {
            mongoDbCollectionName = sku + versionCode;
        }
        hasOpenedBackdoor = TechMgr.Stats.db.hasOpenedBackdoor;
        // Any platform other than Android or iOS is reported as "Editor".
        platform = "Editor";
        if (OGPlatform.IsAndroid) {
            platform = "Android";
        } else if (OGPlatform.IsIOS) {
            platform = "IOS";
        }
        // Without geo data or an ISO code, country keeps its earlier value, which may still be
        // null.
        if (TechMgr.Geoip.m_db != null && TechMgr.Geoip.m_db.country.iso_code != null) {
            country = TechMgr.Geoip.m_db.country.iso_code;
        }
        language = OGPlatform.LanguageName;
        // The cast drops the fractional part, so 95.9 seconds is stored as 95.
        totalAppTimeInSeconds = (int)TechMgr.Stats.db.appTimeInSeconds;
        numOfDaysInstalled = TechMgr.Stats.db.numOfDaysInstalled;
        numOfDaysActive = TechMgr.Stats.db.numOfDaysActive;
        firstActivityAt = TechMgr.Stats.db.dateTimeFirstActive.ToString("u");
        lastActivityAt = TechMgr.Stats.db.dateTimeLastActive.ToString("u");
        // Each distinct version code is added once, in the order the versions were first seen at
        // upload time.
        if (!versionHistory.Contains(OGKey.ProjectVersionCode)) {
            versionHistory.Add(OGKey.ProjectVersionCode);
        }
    }
}
