/*
 * Init starts one coroutine that requests OGKey.OGGeoipUrl with HTTP Basic authorization, waits
 * for the WWW to finish, then parses the JSON body into m_db with JsonUtility. A request error or
 * a body that does not parse is logged and ends the coroutine, leaving m_db as it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Looks up the device's country once, in Init. m_db stays null until the answer arrives, and when
/// the lookup fails.
/// </summary>
public class OGGeoip : BasePlugin
{
    public OGGeoipDb m_db = null;

    public override void Init()
    {
        StartCoroutine(RequestCountry());
    }

    IEnumerator RequestCountry()
    {
        string credentials = OGKey.OGGeoipUserId + ":" + OGKey.OGGeoipLicenseKey;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        // The Basic scheme: the text "userId:licenseKey" is encoded as UTF-8 bytes, then as
        // Base64.
        headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));

        if (m_logEnabled) Debug.Log("[OGGeoip].RequestCountry: requesting " + OGKey.OGGeoipUrl);
        WWW www = new WWW(OGKey.OGGeoipUrl, null, headers);

        yield return www;

        if (www.error != null)
        {
            Debug.Log("[OGGeoip].RequestCountry: failed, error = " + www.error + ", text = " + www.text);
            yield break;
        }

        try
        {
            // m_db is assigned only when FromJson returns, so a throwing parse leaves it null.
            m_db = JsonUtility.FromJson<OGGeoipDb>(www.text);
        }
        catch (Exception e)
        {
            Debug.Log("[OGGeoip].RequestCountry: failed, cannot parse the answer: " + www.text + " (" + e.Message + ")");
            yield break;
        }

        if (m_logEnabled) Debug.Log("[OGGeoip].RequestCountry: country = " + (m_db.country == null ? null : m_db.country.iso_code));
    }
}
