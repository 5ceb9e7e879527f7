/*
 * PostFileToServer answers done(false, null) until Init has set m_isInit; otherwise it starts the
 * PostFile coroutine. PostFile reads the whole file and sends it in one POST to the media upload
 * endpoint with the given Content-Type, asking for a publicRead ACL when isPublic. done gets false
 * and null when the file cannot be read; otherwise it gets whether the request reported no error,
 * plus the object's download URL, which is passed even when the upload failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Uploads files to Google Cloud Storage and names their public download URLs.
/// </summary>
public class OGGoogleStorage : BasePlugin
{
    const string DownloadBaseUrl = "https://storage.googleapis.com/";
    const string UploadBaseUrl = "https://www.googleapis.com/upload/storage/v1/b/";

    bool m_isInit = false;

    public override void Init()
    {
        m_isInit = true;
    }

    /// <summary>
    /// The object's public download URL.
    /// </summary>
    public string DownloadFileUrl(string bucket, string objectName)
    {
        return DownloadBaseUrl + bucket + "/" + objectName;
    }

    /// <summary>
    /// Uploads the file at localPath as objectName (already URL-escaped) into bucket, then calls
    /// done(success, downloadUrl).
    /// </summary>
    public void PostFileToServer(string localPath, string contentType, string objectName, string bucket, bool isPublic, Action<bool, string> done)
    {
        if (!m_isInit)
        {
            if (m_logEnabled) Debug.Log("[OGGoogleStorage].PostFileToServer: failed, the plugin is not initialized.");
            done(false, null);
            return;
        }

        StartCoroutine(PostFile(localPath, contentType, objectName, bucket, isPublic, done));
    }

    IEnumerator PostFile(string localPath, string contentType, string objectName, string bucket, bool isPublic, Action<bool, string> done)
    {
        // bytes stays null when ReadAllBytes throws, and that null is how the read failure reaches
        // the check below.
        byte[] bytes = null;
        try
        {
            bytes = File.ReadAllBytes(localPath);
        }
        catch (Exception e)
        {
            Debug.Log("[OGGoogleStorage].PostFileToServer: failed, cannot read " + localPath + ": " + e.Message);
        }

        if (bytes == null)
        {
            done(false, null);
            yield break;
        }

        // For example, bucket "b" and objectName "a%20c" give
        // ".../upload/storage/v1/b/b/o?uploadType=media&name=a%20c". objectName is inserted as
        // given, which is why it must already be escaped.
        string url = UploadBaseUrl + bucket + "/o?uploadType=media&name=" + objectName;
        if (isPublic)
        {
            url += "&predefinedAcl=publicRead";
        }

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", contentType);

        if (m_logEnabled) Debug.Log("[OGGoogleStorage].PostFileToServer: posting " + bytes.Length + " bytes to " + url);
        WWW www = new WWW(url, bytes, headers);

        yield return www;

        // Success only means that WWW reported no error; the response body is not inspected.
        bool isSuccess = www.error == null;
        if (!isSuccess)
        {
            Debug.Log("[OGGoogleStorage].PostFileToServer: failed, error = " + www.error + ", text = " + www.text);
        }

        // The download URL names the object unescaped, as DownloadFileUrl's callers do.
        done(isSuccess, DownloadFileUrl(bucket, Uri.UnescapeDataString(objectName)));
    }
}
