/*
 * Shares an image through Facebook and uploads the local image file to cloud storage only after
 * the share succeeds and is not cancelled. The post already points at the image's storage download
 * address when it is shared, so the upload fills that address afterwards. The two static fields
 * act as a lock held from the start of a share until its result callback, or the upload callback,
 * clears them. While either field is non-empty, any new share request is refused.
 */
using System;
using UnityEngine;
using Facebook.Unity;

public static class TechExtension
{

    /// <summary>
    /// Object path in storage for the pending share; non-empty means a share is in progress.
    /// </summary>
    static string serverImageFileName = string.Empty;
    /// <summary>
    /// Local image path for the pending share; it is read only in the result callback, so it must
    /// not change until the lock clears.
    /// </summary>
    static string localImageFilePath = string.Empty;

    #region OGFacebook

    /// <summary>
    /// ShareCustomImage
    /// </summary>
    /// <param name="ogfb"></param>
    /// <param name="toFriendId"></param>
    /// <param name="title"></param>
    /// <param name="description"></param>
    /// <param name="shareUrl"></param>
    /// <param name="filePath"></param>
    public static void ShareCustomImage(this OGFacebook ogfb,
                                        string toFriendId = "",
                                        string title = "",
                                        string description = "",
                                        string shareUrl = "",
                                        string filePath = "")
    {
        // Every one of these switches must be on, because the share needs both the Facebook and
        // the storage plugins.
        if (!OGKey.EnableAllTech
            || !OGKey.EnableOGFacebook
            || !OGKey.EnableOGGoogleStorage)
        {
            return;
        }

        if (!string.IsNullOrEmpty(serverImageFileName)
            || !string.IsNullOrEmpty(localImageFilePath))
        {
            if (TechMgr.Facebook.LogEnabled)
                Debug.Log("[TechExtension-FB].ShareCustomImage: failed, last share not complete yet.");

            return;
        }

        // The share URL is read before the lock is taken, so a URL that is not absolute throws with
        // the lock still free. An empty one shares no link.
        var shareUri = string.IsNullOrEmpty(shareUrl) ? null : new Uri(shareUrl);

        localImageFilePath = filePath;
        // Places the file in a folder named after the user's GUID, with a UTC timestamp to the
        // second, such as "<guid>/yyyy_MM_dd_HH_mm_ss.png".
        serverImageFileName = $"{TechMgr.Stats.db.userGuid}/{DateTime.UtcNow.ToString("yyyy_MM_dd_HH_mm_ss")}.png";

        var imageDownloadUrl = TechMgr.GoogleStorage.DownloadFileUrl("ogfacebook", serverImageFileName);

        // An empty friend id shares a plain link. Otherwise it posts to that friend's feed,
        // passing empty strings for the link name and media source.
        if (string.IsNullOrEmpty(toFriendId))
        {
            FB.ShareLink(
                shareUri,
                title,
                description,
                string.IsNullOrEmpty(imageDownloadUrl) ? null : new Uri(imageDownloadUrl),
                OnShareCustomImageResult
            );
        }
        else
        {
            FB.FeedShare(
                toFriendId,
                shareUri,
                string.Empty,
                title,
                description,
                string.IsNullOrEmpty(imageDownloadUrl) ? null : new Uri(imageDownloadUrl),
                string.Empty,
                OnShareCustomImageResult
            );
        }
    }

    /// <summary>
    /// Runs once per share. Every path either starts the upload, whose callback clears the lock, or
    /// clears the lock right away.
    /// </summary>
    static void OnShareCustomImageResult(IResult result)
    {
        if(TechMgr.Facebook.IsFBResultGetError(result,"[TechExtension-FB].ShareCustomImage"))
        {
            serverImageFileName = string.Empty;
            localImageFilePath = string.Empty;
            return;
        }

        if(TechMgr.Facebook.LogEnabled)
            Debug.Log($"[TechExtension-FB].ShareCustomImage: result.Text = {result.RawResult}");

        var resultDict = SimpleJSON.JSONNode.Parse(result.RawResult);

        // Only a share that was not cancelled uploads the image, so a cancelled post leaves
        // nothing in storage.
        if(!resultDict["cancelled"].AsBool)
        {

            TechMgr.GoogleStorage.PostFileToServer(localImageFilePath,
                                                   "image/png",
                                                   serverImageFileName.Replace("/","%2F"), 
                                                   "ogfacebook",
                                                   true,
                                                   (isSuccess, url) =>
                                                   {
                                                       // Clears the lock whether or not the upload
                                                       // succeeded, so a failed upload doesn't block later
                                                       // shares.
                                                       serverImageFileName = string.Empty;
                                                       localImageFilePath = string.Empty;
                                                   });
        }
        else
        {
            serverImageFileName = string.Empty;
            localImageFilePath = string.Empty;
        }
    }
    #endregion
}
