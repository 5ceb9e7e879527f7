/*
 * Records app usage into two persisted models and uploads them as one merged JSON document. It
 * also records timed method calls on scene objects and replays them later. Init loads the models
 * and, only when both OGKey switches are on, subscribes to a per-second tick and sets m_isInit.
 * The pause handler relies on that flag to close a session after a long pause, save, and post. The
 * logging methods append to the auto-collected model and save it, and they refuse once sessions
 * plus events exceed 2000. Action recording stamps actions in milliseconds of app time in
 * actionDB, and playback replays them with the same spacing through SendMessage, either directly
 * or from the static rp console command.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OGAnalytics : BasePlugin , IOGAnalytics
{
	/// <summary>
	/// Backed by m_logEnabled, which gates most of the diagnostic Debug.Log calls here; the
	/// playback refusal and lookup errors log regardless.
	/// </summary>
	override public bool LogEnabled { get { return m_logEnabled; } set { m_logEnabled = value; } }

	/// <summary>
	/// An upload counts as successful only when the response body equals this text exactly.
	/// </summary>
	const string updateSuccessRespondMsg = "success";
	/// <summary>
	/// A resume starts a new session only when the pause lasted more than this many whole minutes;
	/// 31 closes the session, 30 does not.
	/// </summary>
	const int minSessionGapInMinutes = 30;

	/// <summary>
	/// Auto-collected model with sessions, events and counters, saved to disk after most changes;
	/// m_db holds custom fields placed in front of it on upload.
	/// </summary>
	AnalyticsAutoDB m_autoDb;
	AnalyticsDB m_db;
	/// <summary>
	/// Set only when Init passes the OGKey check; _OnApplicationPause does nothing until then.
	/// </summary>
	bool m_isInit = false;

	bool isAppPaused = false;
	/// <summary>
	/// True from PostDataToServer until the PostData coroutine reaches its end, so a second upload
	/// cannot start while one is in flight.
	/// </summary>
	bool isPostingData = false;

	/// <summary>
	/// Requires the remote switch on and the current Android app version absent from the disabled
	/// list; only PostDataToServer checks this.
	/// </summary>
	bool remoteEnable { get { return TechMgr.Remote.Config.OGAnalyticsServerEnable && 
			(! TechMgr.Remote.Config.OGAnalyticsServerAndroidDisabledVersion.Contains (OGKey.AndroidAppVersion)); } }

	public OGAnalytics() : base() {}

	public override void Init()
	{
		// The models are fetched before the OGKey check, so they exist for the other methods even
		// when analytics is switched off.
		m_autoDb = TechMgr.Datastore.GetModel<AnalyticsAutoDB>();
		m_db = TechMgr.Datastore.GetModel<AnalyticsDB>();
		actionDB = TechMgr.Datastore.GetModel<ActionRecordingDB> ();

		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].Init(): failed, please check the following settings:\nOGKey.EnableAllTech = true " + 
				"\nOGKey.EnableOGAnalyticsServer = true");
			return;
		}

		TechMgr.Stats.onEverySecondDelegate += OnEverySecondDelegate;
		m_isInit = true;
	}

	/// <summary>
	/// Counts seconds of the current session; the count is copied into the session record and reset
	/// to zero when a session closes.
	/// </summary>
	void OnEverySecondDelegate(int appTimeInSecond)
	{
		m_autoDb.currentSessionTimeInSecs ++;
	}

	public override void _OnApplicationPause(bool pauseStatus)
	{
		if (! m_isInit)
			return;

		isAppPaused = pauseStatus;
		if (! isAppPaused)
		{
			// Whole minutes, truncated by the cast: a pause of 30 min 59 s gives 30, which does
			// not exceed the limit.
			int gapInMinutes = (int) (DateTime.UtcNow - m_autoDb.lastAppPausedAt).TotalMinutes;

			if (gapInMinutes > minSessionGapInMinutes)
			{
				// Gap between the current session's start and the previous session's end; stays 0
				// for the first session because there is no earlier record.
				int sessionGapInMinutes = 0;
				if (m_autoDb.numOfSessions >= 1)
				{
					DateTime prevSessionEndAtDT = m_autoDb.sessions[m_autoDb.sessions.Count-1].sessionEndsAtDT;
					sessionGapInMinutes = (int) (m_autoDb.currentSessionStartAt - prevSessionEndAtDT).TotalMinutes;
				}

				// The closing session is numbered numOfSessions+1 and ends when the app was
				// paused, not now; with 2 sessions stored, this record gets number 3.
				m_autoDb.sessions.Add(new AnalyticsAutoDB.Session(m_autoDb.numOfSessions+1,
					m_autoDb.currentSessionStartAt,
					m_autoDb.lastAppPausedAt,
					m_autoDb.currentSessionTimeInSecs,
					sessionGapInMinutes)
				);

				// Reset after the record is built so the next session counts from zero starting at
				// this resume.
				m_autoDb.currentSessionTimeInSecs = 0;
				m_autoDb.currentSessionStartAt = DateTime.UtcNow;
				m_autoDb.numOfSessions++;

				// Saved before posting, so the closed session is kept on disk whatever the upload
				// result.
				TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();

				PostDataToServer();
			}
		}
		else
		{
			// Stamped in UTC so the resume-side subtraction compares UTC with UTC.
			m_autoDb.lastAppPausedAt = DateTime.UtcNow;
		}
	}

	/// <summary>
	/// True when sessions plus events exceed 2000, e.g. 1500 sessions and 501 events; while true,
	/// logging and posting are refused. A missing model counts as not oversized.
	/// </summary>
	private bool isOverSize(){
		if (m_autoDb == null){
			return false;
		}

		if (this.m_autoDb.numOfSessions + this.m_autoDb.numOfEvents > 2000) {
			return true;
		}


		return false;
	}

	/// <summary>
	/// Stored on the auto model and saved at once, so it travels with every later upload.
	/// </summary>
	public void SetCustomMongoDbCollectionName(string mongoDbCollectionName)
	{
		m_autoDb.mongoDbCollectionName = mongoDbCollectionName;
		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
	}

	/// <summary>
	/// Refreshes derived fields on both models just before serialization; only the auto model is
	/// saved to disk here.
	/// </summary>
	void UpdateFieldsBeforeUploading()
	{
		m_autoDb.__UpdateFieldsBeforeUploading();
		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();

		m_db.__UpdateCustomFieldsBeforeUploading();
	}

	/// <summary>
	/// Each event is numbered numOfEvents+1 and saved immediately; the third event gets number 3.
	/// Unlike posting, this ignores the remote config switch.
	/// </summary>
	public void LogEvent(string eventName, List<AnalyticsAutoDB.Event.Value> values)
	{
		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogEvent: OGKey or Remote not enable");
			return;
		}


		if (this.isOverSize ()) {
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogEvent: isOverSize");
			return;
		}

		if (m_logEnabled) Debug.Log ("[OGAnalytics].LogEvent: called.");
		m_autoDb.events.Add(new AnalyticsAutoDB.Event(m_autoDb.numOfEvents+1, eventName, values));
		m_autoDb.numOfEvents++;

		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
	}

	/// <summary>
	/// The name goes into uniqueEventNameLog, compared case-sensitively, before LogEvent runs, so
	/// later calls with the same name are skipped; LogEvent's save also persists the log because
	/// both live on the same model.
	/// </summary>
	public void LogEventOnce(string uniqueEventName, List<AnalyticsAutoDB.Event.Value> values)
	{
		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogEventOnce: OGKey or Remote not enable");
			return;
		}

		if (this.isOverSize ()) {
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogEventOnce: isOverSize");
			return;
		}

		if (! m_autoDb.uniqueEventNameLog.Exists( x=>x.Equals(uniqueEventName) )){
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogEventOnce: called.");
			m_autoDb.uniqueEventNameLog.Add (uniqueEventName);
			// Let LogEvent() do the job
			this.LogEvent (uniqueEventName, values);
		}
		else{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogEventOnce: Event exist.");
		}
	}

	/// <summary>
	/// Keeps only the maximum: a lower or equal stage order leaves the value unchanged. No save
	/// happens here, so the value reaches disk with the model's next save.
	/// </summary>
	public void LogHighestStageOrderPassed(int stageOrder){
		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogHighestStageOrderPass: OGKey or Remote not enable");
			return;
		}

		if (this.isOverSize ()) {
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogHighestStageOrderPass: isOverSize");
			return;
		}

		if (m_logEnabled) Debug.Log ("[OGAnalytics].LogHighestStageOrderPass: called.");
		// log highest stage order passed
		if (m_autoDb.highestStageOrderPassed < stageOrder) {
			m_autoDb.highestStageOrderPassed = stageOrder;
		}

	}

	/// <summary>
	/// Sets the flag and saves; unlike the logging methods this ignores the size cap.
	/// </summary>
	public void ConfirmImNotRobot()
	{ 
		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].LogEvent: OGKey or Remote not enable");
			return;
		}

		m_autoDb.imNotRobot = true;
		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
	}

	/// <summary>
	/// Joins two JSON objects as text by dropping m_db's closing brace and auto's opening brace:
	/// {"a":1} and {"b":2} give {"a":1,"b":2}. When m_db serializes to "{}", only the auto text is
	/// returned, which avoids "{,". Returns null if either side is null or empty.
	/// </summary>
	string MergeDbs(bool prettyPrint = false)
	{
		string dbString = JsonUtility.ToJson(m_db, prettyPrint);
		string autoDbString = JsonUtility.ToJson(m_autoDb, prettyPrint);
		if (dbString != null && autoDbString != null && dbString.Length > 0 && autoDbString.Length > 0)
		{
			string dbReturn = autoDbString;
			if (dbString.Length > 2)
			{
				dbReturn = dbString.Substring(0, dbString.Length-1) + "," + autoDbString.Substring(1);
			}
			else
			{
				dbReturn = autoDbString;
			}
			return dbReturn;
		}
		else
		{
			return null;
		}
	}

	public void PostDataToServer()
	{
		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer && remoteEnable))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].PostDataToServer: failed, please check the following " + 
				"settings:\nOGKey.EnableAllTech = true " + 
				"\nOGKey.EnableOGAnalyticsServer = true " + 
				"\nRemoteConfig.OGAnalyticsServerIOSEnableVersion = \"{\"+OGKey.IOSAppVersion+\"}\" OR " + 
				"\nRemoteConfig.OGAnalyticsServerAndroidEnableVersion = \"{\"+OGKey.AndroidAppVersion+\"}\" " +
				"\nRemoteConfig.OGAnalyticsServerEnable = true");
			return;
		}

		if (this.isOverSize ()) {
			if (m_logEnabled) Debug.Log ("[OGAnalytics].PostDataToServer: failed, isOverSize");
			return;
		}

		if (isPostingData)
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].PostDataToServer: failed, We are currently posting data. Cannot post data simultaneously.");
			return;
		}
		// Set before the coroutine starts and cleared at its end whatever the server answered.
		isPostingData = true;

		// Fields are refreshed and saved before the coroutine serializes the models.
		UpdateFieldsBeforeUploading();
		StartCoroutine("PostData");
	}

	IEnumerator PostData()
	{
		WWWForm form = new WWWForm();
		// The post carries three fields: a key joining SKU and user guid, the SKU, and the merged
		// JSON.
		form.AddField("key", OGKey.Sku + "_" + TechMgr.Stats.db.userGuid);
		form.AddField("sku", OGKey.Sku);
		form.AddField("jsonData", MergeDbs(false));

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("X-Rentelor-API-Key", OGKey.OGAnalyticsServerApiKey);
		string url = OGKey.OGAnalyticsServerUrl + "/1/api/buffer/put";

		// The models are merged a second time, pretty-printed, only for this log line.
		if (m_logEnabled) Debug.Log ("[OGAnalytics].PostDataToServer: Posting data to [" + url + "], Json Document:\n" + MergeDbs(true));
		WWW www = new WWW(url, form.data, headers);

		// Yielding the WWW object suspends the coroutine until the request completes.
		yield return www;

		// In neither case is stored data cleared here; a failure is only logged.
		if (www.text == updateSuccessRespondMsg)
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].PostDataToServer: Posting data now ... successful. Server responds: " + www.text);
			m_autoDb.numOfTimesDataUploaded ++;
		}
		else
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].PostData: error = " + www.error + ", text = " + www.text);
		}
		// Disposed before the flag is cleared, so the next post starts with no request still held.
		www.Dispose();
		isPostingData = false;
	}

	/// <summary>
	/// Adds debug-menu buttons only when both OGKey switches are on; each button calls the public
	/// methods, so their own checks still apply.
	/// </summary>
	public override void _RegisterBackdoor()
	{
		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
			return;
		
		TechMgr.Backdoor.AddTitle ("[ OGAnalytics ]");
		TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate () {
			LogEnabled = ! LogEnabled;
			TechMgr.Backdoor.SetStatus ("OGAnalyticsServer Log Enabled = " + LogEnabled);
		});

		TechMgr.Backdoor.AddButton("Print Data (XML)", delegate () {
			TechMgr.Datastore._PrintModelFromCache<AnalyticsAutoDB>();
		});

		TechMgr.Backdoor.AddButton("Print Data (Json)", delegate () {
			Debug.Log (MergeDbs(true));
		});

		TechMgr.Backdoor.AddButton("Log Event", delegate () {
			List<AnalyticsAutoDB.Event.Value> values = new List<AnalyticsAutoDB.Event.Value>();
			values.Add(new AnalyticsAutoDB.Event.Value("accumAppTimeInSeconds", (int) TechMgr.Stats.db.appTimeInSeconds));
			values.Add(new AnalyticsAutoDB.Event.Value("numOfSessions", TechMgr.Stats.db.numOfSessions));

			this.LogEvent ("OGBackdoor_test", values);
		});

		TechMgr.Backdoor.AddButton("Log Event Once", delegate () {
			List<AnalyticsAutoDB.Event.Value> values = new List<AnalyticsAutoDB.Event.Value>();
			values.Add(new AnalyticsAutoDB.Event.Value("accumAppTimeInSeconds", (int) TechMgr.Stats.db.appTimeInSeconds));
			values.Add(new AnalyticsAutoDB.Event.Value("numOfSessions", TechMgr.Stats.db.numOfSessions));

			this.LogEventOnce ("OGBackdoor_once", values);
		});

		TechMgr.Backdoor.AddButton("Update Data", delegate () {
			UpdateFieldsBeforeUploading();
		});

		TechMgr.Backdoor.AddButton("I'm defnitely not Robot!", delegate () {
			ConfirmImNotRobot();
			Debug.Log ("Cool, I'm sure you are not, so isn't me.");
		});

		TechMgr.Backdoor.AddButton("Post Data to GAE Buffer", delegate () {
			PostDataToServer();
		});


		TechMgr.Backdoor.AddSpacing();

		TechMgr.Backdoor.AddButton("Start Recording", delegate () {
			this.StartActionRecording ("Home Scene");
		});


		TechMgr.Backdoor.AddButton("Add Dummy Event", delegate () {
			// Calls through TechMgr.AnalyticsServer and records __DummyMethodForBackdoorPlayback
			// on this object's GameObject, giving playback something visible to call.
			TechMgr.AnalyticsServer.AddAction (this, "__DummyMethodForBackdoorPlayback");
		});


		TechMgr.Backdoor.AddButton("End Recording", delegate () {
			this.EndActionRecording ();
		});

		TechMgr.Backdoor.AddButton("Print Recording JSON (Pretty)", delegate () {
			Debug.Log ("Recording Ended. Pretty JSON = \n\n" + this.GetActionRecordingJSONPretty ());
		});

		TechMgr.Backdoor.AddButton("Print Recording JSON (Command)", delegate () {
			Debug.Log ("Recording Ended. JSON Command = \n\n" + this.GetActionRecordingJSONCommand () + "\n\n");
		});


		TechMgr.Backdoor.AddButton("Instant Playback (for testing)", delegate () {
			this.__InstantPlayback();
		});



	}

	#region actionRecording


	/// <summary>
	/// An unfinished recording (started, end still -1) is kept and the new id ignored; otherwise a
	/// fresh model overwrites the stored one on disk.
	/// </summary>
	public void StartActionRecording(string recordingID)
	{
		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].StartActionRecording: OGKey not enabled. Set:\nOGKey.EnableAllTech = true " + 
				"\nOGKey.EnableOGAnalyticsServer = true \n");
			return;
		}

		if (actionDB != null && actionDB.st > -1 && actionDB.et == -1) {
			if (m_logEnabled) Debug.Log("[OGAnalytics].StartActionRecording() ::  Previous Recording found! Resuming previous Recording [ " + actionDB.id + " ]");
			return;
		}

		actionDB = new ActionRecordingDB ();
		actionDB.id = recordingID;
		// Milliseconds of app time: 12.5 s becomes 12500.
		actionDB.st = (long)(TechMgr.Stats.AppTimeInSeconds * 1000);
		TechMgr.Datastore.OverwriteModelToDisk<ActionRecordingDB> (actionDB);
		if (m_logEnabled) Debug.Log("[OGAnalytics].StartEventRecording() ::  Recording Started successfully.");
	}


	/// <summary>
	/// Stamps the end time, saves the recording, and returns the rp console line that replays it.
	/// </summary>
	public string EndActionRecording()
	{
		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].EndActionRecording: OGKey not enable. Set:\nOGKey.EnableAllTech = true " + 
				"\nOGKey.EnableOGAnalyticsServer = true \n");
			return null;
		}

		actionDB.et = (long)(TechMgr.Stats.AppTimeInSeconds * 1000);
		TechMgr.Datastore.SaveModelToDisk<ActionRecordingDB>();

		if (m_logEnabled) Debug.Log ("[OGAnalytics].EndActionRecording() ::  Recording Ended successfully.");

		return GetActionRecordingJSONCommand ();
	}

	public string GetActionRecordingJSONCommand()
	{
		return ActionRecordingDBToJSONCommand ();
	}


	public string GetActionRecordingJSONPretty()
	{
		return ActionRecordingDBToJSONString (true);
	}

	/// <summary>
	/// Replays the current recording at normal speed without going through the console.
	/// </summary>
	public void __InstantPlayback()
	{
		ActionRecordingPlayback (ActionRecordingDBToJSONString(), 1.0f);
	}

	int dummyClicks = 1;
	/// <summary>
	/// Increments on each call, so repeated playbacks show how often the recorded action arrived.
	/// </summary>
	public void __DummyMethodForBackdoorPlayback()
	{
		Debug.LogFormat("Dummy method called {0} times.", dummyClicks++);
	}

	public ActionRecordingDB CreateActionRecordingDBFromJSON(string jsonString)
	{
		return JsonUtility.FromJson<ActionRecordingDB> (jsonString);
	}

	public string ActionRecordingDBToJSONString (bool isPrettyPrint = false)
	{
		return JsonUtility.ToJson (actionDB, isPrettyPrint);
	}

	/// <summary>
	/// Produces rp "&lt;json&gt;" 1.0, with every double quote in the JSON replaced by a backtick
	/// so the whole JSON stays one quoted console argument; ReplayRecordedActions reverses the
	/// substitution.
	/// </summary>
	public string ActionRecordingDBToJSONCommand()
	{
		return "rp \"" + JsonUtility.ToJson(actionDB).Replace("\"", OGAnalytics.doubleQuoteReplaceChar) + "\" 1.0";
	}

	/// <summary>
	/// Refuses recordings whose start or end is still -1, meaning never started or never ended.
	/// </summary>
	public void ActionRecordingPlayback(string jsonString, float playbackSpeed = 1.0f)
	{
		ActionRecordingDB db = CreateActionRecordingDBFromJSON (jsonString);
		if (db.st == -1)
		{
			Debug.Log ("[OGAnalytics].ActionRecordingPlayback() :: Playback failed to play. StartEventRecording() is not yet called.");
			return;
		}

		if (db.et == -1)
		{
			Debug.Log ("[OGAnalytics].ActionRecordingPlayback() :: Playback failed to play. EndEventRecording() is not yet called.");
			return;
		}

		IEnumerator playbackCoroutine = PlaybackCoroutine (db, playbackSpeed);
		StartCoroutine (playbackCoroutine);

	}

	public delegate void OnReplayBeginDelegate (string recordingID);
	public OnReplayBeginDelegate onReplayBeginDelegate {
		get;
		set;
	}

	public delegate void OnReplayEventDelegate (string gameObjectName, string method, object parameter);
	public OnReplayEventDelegate onReplayEventDelegate {
		get;
		set;
	}

	public delegate void OnReplayEndDelegate (string recordingID);
	public OnReplayEndDelegate onReplayEndDelegate {
		get;
		set;
	}

	bool isPlayingBack = false;
	/// <summary>
	/// While isPlayingBack is true, AddAction ignores calls, so replayed calls are not recorded
	/// again.
	/// </summary>
	IEnumerator PlaybackCoroutine(ActionRecordingDB db, float playbackSpeed = 1.0f)
	{
		if (m_logEnabled) Debug.Log ("[OGAnalytics].PlaybackCoroutine() :: Playback started.");


		isPlayingBack = true;

		if (this.onReplayBeginDelegate != null) {
			this.onReplayBeginDelegate (db.id);
		}

		long lastEventAppTimeInMs = db.st;

		foreach (ActionRecordingDB.Action action in db.a) {
			// The delay is the gap since the previous stamp divided by speed: st=1000 and t=4000
			// at speed 2.0 waits 1.5 s.
			float waitTimeInSeconds = (action.t - lastEventAppTimeInMs) / 1000.0f;
			yield return new WaitForSeconds (waitTimeInSeconds / playbackSpeed);
			lastEventAppTimeInMs = action.t;

			try {
				// Actions store only the object name; GameObject.Find matches active objects only,
				// and a missing object skips the action.
				GameObject go = GameObject.Find(action.o);

				// GameObject cannot be found or is INACTIVE.
				if (go == null)
				{
					Debug.Log("ERROR: [OGAnalytics].PlaybackCoroutine() :: GameObject=[ " + action.o + " ], Method=[ " + action.m + " ], Fail to find game object. Please check.");
					continue;
				}

				bool isConversionFailed = false;
				// y selects how v is parsed: i int, l long, d double, f float, b bool. Null or
				// empty sends with no argument, and any other tag sends v as a string. A parse
				// failure skips the send and is only reported when logging is on.
				switch(action.y)
				{
				case null:
				case "":
					if (this.onReplayEventDelegate != null) {
						this.onReplayEventDelegate (action.o, action.m, null);
					}
					go.SendMessage (action.m, null);
					break;

				case "i":
					int intValue;
					if (int.TryParse (action.v, out intValue)) {
						if (this.onReplayEventDelegate != null) {
							this.onReplayEventDelegate (action.o, action.m, intValue);
						}
						go.SendMessage (action.m, intValue, SendMessageOptions.RequireReceiver);
					} else {
						isConversionFailed = true;
					}
					break;

				case "l":
					long longValue;
					if (long.TryParse (action.v, out longValue)) {
						if (this.onReplayEventDelegate != null) {
							this.onReplayEventDelegate (action.o, action.m, longValue);
						}
						go.SendMessage (action.m, longValue, SendMessageOptions.RequireReceiver);
					} else {
						isConversionFailed = true;
					}
					break;

				// double.TryParse and float.TryParse use the current culture when reading v.
				case "d":
					double doubleValue;
					if (double.TryParse (action.v, out doubleValue)) {
						if (this.onReplayEventDelegate != null) {
							this.onReplayEventDelegate (action.o, action.m, doubleValue);
						}
						go.SendMessage (action.m, doubleValue, SendMessageOptions.RequireReceiver);
					} else {
						isConversionFailed = true;
					}
					break;

				case "f":
					float floatValue;
					if (float.TryParse (action.v, out floatValue)) {
						if (this.onReplayEventDelegate != null) {
							this.onReplayEventDelegate (action.o, action.m, floatValue);
						}
						go.SendMessage (action.m, floatValue, SendMessageOptions.RequireReceiver);
					} else {
						isConversionFailed = true;
					}
					break;

				case "b":
					bool boolValue;
					if (bool.TryParse (action.v, out boolValue)) {
						if (this.onReplayEventDelegate != null) {
							this.onReplayEventDelegate (action.o, action.m, boolValue);
						}
						go.SendMessage (action.m, boolValue, SendMessageOptions.RequireReceiver);
					} else {
						isConversionFailed = true;
					}
					break;

				default:
					if (this.onReplayEventDelegate != null) {
						this.onReplayEventDelegate (action.o, action.m, action.v);
					}
					go.SendMessage (action.m, action.v, SendMessageOptions.RequireReceiver);
					break;
				}
				if (m_logEnabled) {
					if (!isConversionFailed)
						Debug.Log ("[OGAnalytics].PlaybackCoroutine() :: Executed event: GameObject=[ " + action.o + " ], Method=[ " + action.m + " ], value [ " + (action.v == null ? "null" : action.v) + " ], type [ " + (action.y == null ? "null" : action.y) + " ].");
					else
						Debug.Log ("ERROR: [OGAnalytics].PlaybackCoroutine() :: Executed event: GameObject=[ " + action.o + " ], Method=[ " + action.m + " ], Fail to convert value [ " + (action.v == null ? "null" : action.v) + " ] to type [ " + (action.y == null ? "null" : action.y) + " ]. Please check.");
				}
			}
			catch (Exception ex)
			{
				// An exception while dispatching one action is logged and playback continues with
				// the next action.
				Debug.LogError ("exception:" + ex.Message);
			}
		}

		// wait for the designated time to simulate in game.
		// waitTime = db.et - lastEventTime.
		float endWaitTimeInSeconds = (db.et - lastEventAppTimeInMs) / 1000.0f;
		// Waits out the time from the last action to the recorded end, so the whole replay lasts
		// (et - st) / speed.
		yield return new WaitForSeconds (endWaitTimeInSeconds / playbackSpeed);

		if (this.onReplayEndDelegate != null) {
			this.onReplayEndDelegate (db.id);
		}

		if (m_logEnabled) Debug.Log ("[OGAnalytics].PlaybackCoroutine() :: Playback ended.");
		isPlayingBack = false;
	}


	/// <summary>
	/// Stores the name of the script's GameObject, the method name and the parameter in memory;
	/// EndActionRecording is what saves them. It needs a recording already started.
	/// </summary>
	public void AddAction(MonoBehaviour scriptObject, string methodName, object parameterValue = null)
	{
		if (isPlayingBack) {
			return;
		}

		if (! (OGKey.EnableAllTech && OGKey.EnableOGAnalyticsServer))
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].AddEventRecording() :: OGKey or Remote not enable. Set:\nOGKey.EnableAllTech = true " + 
				"\nOGKey.EnableOGAnalyticsServer = true \n");
			return;
		}

		if (actionDB.st == -1) {
			if (m_logEnabled) Debug.Log ("[OGAnalytics].AddEventRecording() :: Failed to add event. Recording is not started yet. Call StartEventRecording() first.");
			return;
		}

		GameObject go = scriptObject.GetComponent<Transform> ().gameObject;
		// GameObject cannot be found or is INACTIVE.
		if (go == null)
		{
			if (m_logEnabled) Debug.Log ("[OGAnalytics].AddEventRecording() :: Failed to add event. GameObject cannot be found or is INACTIVE. Please check <your_scriptObject>.GetComponent<Transform> ().gameObject points to an ACTIVE game object.");
			return;
		}

		actionDB.a.Add (new ActionRecordingDB.Action (go.name, methodName, parameterValue));
		if (m_logEnabled) Debug.Log ("[OGAnalytics].AddEventRecording() :: Added successfully. GameObject=[ " + go.name + " ], Method=[ " + methodName + " ], Parameter=[ " + parameterValue + " ]");
	}

	/// <summary>
	/// Registered as the console command rp, run on the main thread by the third argument.
	/// </summary>
	[CUDLR.Command ("rp", "Replays the Recorded Actions", true)]
	public static void ReplayRecordedActions(string[] args)
	{
		if (args.Length < 1)
		{
			CUDLR.Console.Log("expected : json string as argument. Enclose json string with \" \".");
			return;
		}

		// Turns the backticks back into double quotes to restore the JSON.
		string jsonString = args [0].Replace (OGAnalytics.doubleQuoteReplaceChar, "\"");
		float playbackSpeed = 1.0f;

		// A second argument, when present, sets the speed, e.g. 2.0 replays twice as fast; without
		// one, the speed stays 1.0.
		if (args.Length >= 2 && float.TryParse (args[1], out playbackSpeed))
		{
		}
		CUDLR.Console.Log("Replaying at speed [ " + playbackSpeed.ToString("F1") + " ]");
		// The static command reaches the running instance through TechMgr.AnalyticsServer.
		TechMgr.AnalyticsServer.ActionRecordingPlayback (jsonString, playbackSpeed);
	}

	/// <summary>
	/// Current recording: loaded in Init, replaced by StartActionRecording, stamped by
	/// EndActionRecording.
	/// </summary>
	ActionRecordingDB actionDB;
	/// <summary>
	/// Stands in for double quotes inside the rp console command.
	/// </summary>
	public const string doubleQuoteReplaceChar = "`";
	#endregion
}
