/*
 * Loads ad images keyed by a bundle id and an image type, preferring a PNG cached in the app's
 * persistent data folder and falling back to an HTTP download. A cached file counts only when
 * PlayerPrefs, under the same file-name key, still holds the exact URL being requested, so a
 * changed URL forces a new download. After a download the texture is written as PNG before the URL
 * is stored, so the pref is only updated once the write has returned. Results go either to the two
 * delegate fields or straight into a given UI Image.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using ALLATRO.Sdk.Utils;
using System.IO;

namespace ALLATRO.Sdk.Services.Ads
{
    public class ImageLoader : MonoBehaviour
    {
        // Private variable
        private const string extendNameMoreGameBackground = "_background";
        private const string extendNameMoreGameIcon = "_icon";
        private const string extendNamePopup = "_popup";
        private const string extendNameBubble = "_bubble";

        /// <summary>
        /// URLs with a request in flight for the Image overload. An entry is removed in the
        /// response callback or when request setup throws, so the same URL can be requested again
        /// once it finishes.
        /// </summary>
        private List<string> listUrlDownloading = new List<string>();

        // Public variable
        public OnImageLoaded onImageLoaded;
        public OnImageFailedToLoad onImageFailedToLoad;

        /// <summary>
        /// On a cache hit the listener is raised synchronously inside this call. On a miss it is
        /// raised later from the request callback. A cached file that cannot become a sprite raises
        /// the failure listener instead.
        /// </summary>
        public void GetImage(string bundleId, string url, AdEnums.ImageType imageType)
        {
            string fileName = GetFileName(bundleId, imageType);

            // kiem tra da download
            if (IsDownLoaded(fileName, url, imageType))
            {
                // da co
                Sprite image = GetImageFromDevice(fileName);
                if (image != null)
                {
                    if (onImageLoaded != null)
                        onImageLoaded.Invoke(bundleId, image);
                }
                else
                {
                    if (onImageFailedToLoad != null)
                        onImageFailedToLoad.Invoke(bundleId);
                }
            }
            else
            {
                // k co thi down tu net
                LoadImageFromUrl(bundleId, fileName, url);
            }
        }

        /// <summary>
        /// On a cache hit this assigns whatever GetImageFromDevice returns, null included. On a
        /// miss the image is filled when the download ends. Neither path raises a listener.
        /// </summary>
        public void GetImage(string bundleId,string url, AdEnums.ImageType imageType, Image image)
        {
            string fileName = GetFileName(bundleId,imageType);

            // kiem tra da download
            if (IsDownLoaded(fileName, url,imageType))
            {
                // da co
                image.sprite = GetImageFromDevice(fileName);
            }
            else
            {
                // k co thi down tu net
                LoadImageFromUrl(fileName, url, image);
            }

        }

        /// <summary>
        /// Two checks must both pass: the URL stored under the file-name key must compare equal to
        /// url, and the PNG must exist on disk. An empty pref means the file was never cached by
        /// this class.
        /// </summary>
        private bool IsDownLoaded(string fileName, string url, AdEnums.ImageType imageType)
        {
            string prefUrl = PlayerPrefs.GetString(fileName, string.Empty);
            if (!string.IsNullOrEmpty(prefUrl) && prefUrl.CompareTo(url) == 0)
            {
                string localFile = Path.Combine(Application.persistentDataPath, fileName + ".png");

                if (File.Exists(localFile))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// For example, bundle "abc" with POPUP gives "abc_popup", which is both the PNG name and
        /// the PlayerPrefs key. Any type not listed uses the bare bundle id.
        /// </summary>
        private string GetFileName(string bundleId, AdEnums.ImageType imageType)
        {
            switch (imageType)
            {
                case AdEnums.ImageType.MORE_GAME_BACKGROUND:
                    return bundleId + extendNameMoreGameBackground;
                case AdEnums.ImageType.MORE_GAME_ICON:
                    return bundleId + extendNameMoreGameIcon;
                case AdEnums.ImageType.POPUP:
                    return bundleId + extendNamePopup;
                case AdEnums.ImageType.BUBBLE:
                    return bundleId + extendNameBubble;
                default:
                    return bundleId;
            }
        }

        /// <summary>
        /// Repeated calls for a URL already downloading return at once, and their Image is not
        /// filled. Only the first caller's image receives the sprite.
        /// </summary>
        private void LoadImageFromUrl(string fileName, string url, Image image)
        {
            // contains
            if (listUrlDownloading.Contains(url))
                return;

            listUrlDownloading.Add(url);

            // The outer catch covers setup errors such as an unparsable URL, and frees the URL so
            // a later call can retry.
            try
            {
                // A null response or an error status throws inside the inner try and is only logged.
                HTTPRequest request = new HTTPRequest(new Uri(url), (request1, response) =>
                {
                    try
                    {
                        if (!response.IsSuccess)
                            throw new Exception("Image request failed: " + response.StatusCode + " " + response.Message);
                        Texture2D texture = response.DataAsTexture2D;

                        image.sprite = Sprite.Create(
                             texture,
                             new Rect(0, 0, texture.width, texture.height), Vector2.zero);

                        // Caching runs after the sprite is assigned, so a write error is only
                        // logged while the image still shows.
                        CacheImageToDevice(fileName, url, texture);
                    }
                    catch (Exception e)
                    {
                        G2Logger.Log(e.ToString());
                    }

                    // This sits after the inner try/catch so the URL is freed on both success and
                    // failure.
                    listUrlDownloading.Remove(url);
                });
                request.Send();
            }
            catch (Exception e)
            {
                listUrlDownloading.Remove(url);
                G2Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Unlike the Image overload, this one does not skip duplicate URLs. Errors thrown before
        /// Send are logged and reach the failure listener too.
        /// </summary>
        private void LoadImageFromUrl(string bundleId, string fileName, string url)
        {
            try
            {
                HTTPRequest request = new HTTPRequest(new Uri(url), (request1, response) =>
                {
                    try
                    {
                        if (!response.IsSuccess)
                            throw new Exception("Image request failed: " + response.StatusCode + " " + response.Message);
                        Texture2D texture = response.DataAsTexture2D;

                        Sprite image = Sprite.Create(
                             texture,
                             new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                        // The sprite is handed over before the file is written, and an exception
                        // from caching still lands in the catch below.
                        if (onImageLoaded != null)
                            onImageLoaded.Invoke(bundleId, image);
                        CacheImageToDevice(fileName, url, texture);
                    }
                    catch (Exception e)
                    {
                        if (onImageFailedToLoad != null)
                            onImageFailedToLoad.Invoke(bundleId);

                        G2Logger.Log(e.ToString());
                    }
                });
                request.Send();
            }
            catch (Exception e)
            {
                if (onImageFailedToLoad != null)
                    onImageFailedToLoad.Invoke(bundleId);

                G2Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Texture2D(2, 2) is only a starting size; LoadImage replaces it with the decoded image's
        /// dimensions. The method returns null when the file is missing or when Sprite.Create
        /// throws.
        /// </summary>
        private Sprite GetImageFromDevice(string fileName)
        {
            string localFile = Path.Combine(Application.persistentDataPath, fileName + ".png");

            if (File.Exists(localFile))
            {
                byte[] data = File.ReadAllBytes(localFile);
                Texture2D texture = new Texture2D(2, 2);

                texture.LoadImage(data);

                try
                {
                    return Sprite.Create(
                        texture,
                        new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                }
                catch (Exception e)
                {
                    G2Logger.Log(e.ToString());
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the PNG first and stores the URL under the file-name key only after the write
        /// returns. That stored URL is what IsDownLoaded compares on the next request.
        /// </summary>
        private void CacheImageToDevice(string filename, string url, Texture2D image)
        {
            string savePath = Path.Combine(Application.persistentDataPath, filename + ".png");
            byte[] bytes = image.EncodeToPNG();

            File.WriteAllBytes(savePath, bytes);

            PlayerPrefs.SetString(filename, url);
        }
    }
}
