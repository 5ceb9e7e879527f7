/*
 * Creates each plugin as a component on its own child GameObject and keeps one static reference
 * per plugin for the static accessors. Init must run before any accessor returns a non-null value.
 * Core plugins are always initialized, and the other plugins only when the master switch and their
 * own switch are both on. Pause events and backdoor authorization are forwarded to every plugin in
 * the list, including ones that were never initialized.
 */
#pragma warning disable 0618

using System;
using UnityEngine;
using System.Collections.Generic;

public class TechMgr : Singleton<TechMgr>
{
	public readonly static string EngineVersion = "10.2.2";
    /// <summary>
    /// Gives "OGEngine-v10.2.2" for the version above.
    /// </summary>
    public readonly static string EngineVersionString = string.Format("{0}-v{1}", "OGEngine", EngineVersion);
    public readonly static string EngineTestedOnUnityVersion = "5.6.2f1";
    #region Plugins

    private static OGNativeHelper _nativeHelper = null;

    private static OGBackdoor _backdoor = null;

    private static OGDatastore _datastore = null;

    private static OGRemote _remote = null;

    private static OGAd _ad = null;

    private static OGStats _stats = null;

    private static NOGCloudData.OGCloudData _cloudData = null;

    private static OGCrossSell _crossSell = null;

    private static OGFacebook _facebook = null;

    private static OGFirebase _firebase = null;

    private static OGGeoip _geoip = null;

    private static OGGIF _GIF = null;

    private static OGGoogleStorage _googleStorage = null;

    private static OGIap _iap = null;

    private static OGPromotion _promotion = null;

	private static OGAnalytics _analyticsServer = null;

	private static OGRateUs _rateUs = null;

    private static OGUpgrade _upgrade = null;

    /// <summary>
    /// Created in Init and filled in the order of the AddPlugin calls. Every loop over the plugins
    /// runs in that order.
    /// </summary>
    private List<BasePlugin> Plugins;
    #endregion

    #region Static API

    /// <summary>
    /// This and every accessor below simply return the field, which stays null until Init creates
    /// the plugin.
    /// </summary>
    public static OGNativeHelper NativeHelper
    {
        get
        {
            return _nativeHelper;
        }
    }

    public static OGBackdoor Backdoor
    {
        get
        {
 
            return _backdoor;
        }
    }

	public static OGDatastore Datastore
	{
		get
		{

			return _datastore;
		}
	}

	public static OGRemote Remote{
		get
		{
			
			return _remote;
		}
	}

    public static OGAd Ad
    {
        get
        {
            
            return _ad;
        }
    }

	public static OGStats Stats{
		get
		{
			
			return _stats;
		}
	}

    public static NOGCloudData.OGCloudData CloudData
    {
        get
        {
            
            return _cloudData;
        }
    }

	public static OGCrossSell CrossSell{
		get
		{
			
			return _crossSell;
		}
	}

	public static OGFacebook Facebook{
		get
		{
			
			return _facebook;
		}
	}

    public static OGFirebase Firebase{
        get
        {

            return _firebase;
        }
    }

	public static OGGeoip Geoip{
		get
		{
			
			return _geoip;
		}
	}

	public static OGGIF GIF{
		get
		{
			
			return _GIF;
		}
	}

    public static OGGoogleStorage GoogleStorage{
        get
        {

            return _googleStorage;
        }
    }

    public static OGIap Iap{
        get
        {

            return _iap;
        }
    }

	public static OGPromotion Promotion{
		get
		{

			return _promotion;
		}
	}

	public static OGAnalytics AnalyticsServer{
		get
		{

			return _analyticsServer;
		}
	}

	public static OGRateUs RateUs{
		get
		{

			return _rateUs;
		}
	}

	public static OGUpgrade Upgrade{
	get
	{

		return _upgrade;
	}
	}

    #endregion

    private TechMgr() { }

    public void Init()
    {

        CheckUnityVersion();

        // Runs before any plugin is created and before any OGKey switch is read below.
        OGKey.SetPlatformValues();

        Plugins = new List<BasePlugin>();

        // Plugins flagged true here are core plugins, which the loop below initializes without
        // checking any switch.
        _nativeHelper = AddPlugin<OGNativeHelper>(true);
        _datastore = AddPlugin<OGDatastore>(true);
        _backdoor = AddPlugin<OGBackdoor>(true);
        _remote = AddPlugin<OGRemote>(true);

        _stats = AddPlugin<OGStats>(true);
        // Optional plugins are created and added to the list even when their switch is off, so
        // they still get the pause and backdoor calls.
        _ad = AddPlugin<OGAd>();
		_cloudData = AddPlugin<NOGCloudData.OGCloudData>();
        _crossSell = AddPlugin<OGCrossSell>();
		_geoip = AddPlugin<OGGeoip>();
        _GIF = AddPlugin<OGGIF>();
        _googleStorage = AddPlugin<OGGoogleStorage>();
		_iap = AddPlugin<OGIap>();
        _promotion = AddPlugin<OGPromotion>();
        _analyticsServer = AddPlugin<OGAnalytics>();
        _rateUs = AddPlugin<OGRateUs>();
        _upgrade = AddPlugin<OGUpgrade>();
        _facebook = AddPlugin<OGFacebook>();
        _firebase = AddPlugin<OGFirebase>();

        // The log flag is set on every plugin, but only core plugins are initialized here, in the
        // order they were added.
        foreach(var iter in Plugins)
        {
            iter.LogEnabled = OGKey.EnableTechLogs;

            if (iter.IsCorePlugin)
            {
                InitPlugin(iter);
            }
        }

        // With the master switch off, no optional plugin is initialized and Fabric is not started,
        // whatever their own switches say.
        if (OGKey.EnableAllTech)
        {
			if (OGKey.EnableOGAd){InitPlugin(_ad);}
            if (OGKey.EnableOGCloudData){InitPlugin(_cloudData);}
            if (OGKey.EnableOGCrossSell){InitPlugin(_crossSell);}
			if (OGKey.EnableOGGeoip){InitPlugin(_geoip);}
			if (OGKey.EnableOGGIF){InitPlugin(_GIF);}
			if (OGKey.EnableOGIap){InitPlugin(_iap);}
			if (OGKey.EnableOGPromotion){InitPlugin(_promotion);}
			if (OGKey.EnableOGAnalyticsServer){InitPlugin(_analyticsServer);}
			if (OGKey.EnableOGRateUs){ InitPlugin(_rateUs);}
            if (OGKey.EnableOGUpgrade) {InitPlugin(_upgrade); }
            if (OGKey.EnableOGFacebook) {InitPlugin(_facebook); }
            if (OGKey.EnableOGFirebase) {InitPlugin(_firebase); }

            FabricInit();
        }
            
        // The backdoor is a core plugin, so it is already initialized when it is configured here.
        _backdoor.SetKnobPosition(BackdoorKnobPosition.TopRight);
        _backdoor.SetKnobTextColor(Color.black);
        // Registration is deferred, so plugins add their backdoor buttons only once the backdoor
        // is authorized.
        _backdoor.onBackdoorAuthorizedDelegate += OGBackdoor_PopulateBackdoorButtons;
    }

    private void FabricInit()
    {
        // Loads the Fabric prefab from Resources as a child of this object. It is then renamed to
        // "~Fabric", matching the "~" prefix of the plugin objects.
        var ogfabric = Instantiate(Resources.Load<GameObject>("Fabric"), gameObject.transform);
        ogfabric.name = "~"+ogfabric.name.Replace("(Clone)", string.Empty);

        Fabric.Runtime.Fabric.Initialize();
    }

    private void CheckUnityVersion()
    {
    }

    #region Private Method

    private void OGBackdoor_PopulateBackdoorButtons()
    {
        // Runs for every plugin in the list, including optional ones that were never initialized.
        foreach(var iter in Plugins)
        {
            iter._RegisterBackdoor();
        }
    }

    /// <summary>
    /// OnApplicationPause
    /// </summary>
    /// <param name="pauseStatus"></param>
    void OnApplicationPause(bool pauseStatus)
    {
        // Unity sends this message to this component, and it is forwarded to each plugin in list
        // order.
        foreach(var iter in Plugins)
        {
            iter._OnApplicationPause(pauseStatus);
        }
    }

    #endregion

    #region PluginMgr

    private void InitPlugin(BasePlugin plugin)
    {
        try
        {
            // The exception is caught and logged, so one failing plugin doesn't stop the plugins
            // after it from initializing.
            plugin.Init(); 
        }
        catch(Exception e)
        {
            Debug.LogErrorFormat("Exception caught({0}): {1}", plugin.GetType().Name, e.ToString() );
        }
    }

    /// <summary>
    /// Adds a child object named after the type, such as "~OGAd". The plugin is listed in Plugins
    /// but not initialized here.
    /// </summary>
    private T AddPlugin<T>(bool isCorePlugin = false) where T : BasePlugin
    {
        GameObject go = new GameObject();
        go.name = string.Format("~{0}", typeof(T).Name);
        go.transform.SetParent(gameObject.transform);

        T plugin = go.AddComponent<T>();

        plugin.IsCorePlugin = isCorePlugin;

        Plugins.Add(plugin);

        return plugin;
    }

    #endregion
}
