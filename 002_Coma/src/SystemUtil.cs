/*
 * Queues texture downloads and wraps calls into a static class on the Android side, for clipboard
 * access, locale lookup and web views. A texture request goes out through RequestWebTexture; the
 * result comes back as JSON to OnDownloadTextureResult, which loads the local file with a
 * coroutine and hands the texture, or null, to CompleteWebTexture. CompleteWebTexture broadcasts
 * DownloadTextureFinish and then starts the next queued URL. Only one download is in flight at a
 * time: currentWebTextureRequest marks it, and waitingWebTextureRequests holds the rest in FIFO
 * order. The static helpers fall back to empty strings or OpenURL when the Java call throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;
using Coma.OutGame.Event;

namespace Coma
{

    /// <summary>
    /// System 관련 유틸리티 함수 정의
    /// </summary>
    public class SystemUtil : Singleton<SystemUtil>
    {
        private const string JavaClassName = "com.bratabex.cmm.SystemUtil";

        /// <summary>
        /// Non-null while a download is in flight; every new request waits behind it.
        /// </summary>
        private string currentWebTextureRequest;

        /// <summary>
        /// FIFO queue of pending URLs. The same URL may appear more than once.
        /// </summary>
        private LinkedList<string> waitingWebTextureRequests = new LinkedList<string>();


        public void RequestWebTexture(string imageUrl)
        {
            if (string.IsNullOrEmpty(imageUrl)) return;

            if (currentWebTextureRequest == null)
            {
                currentWebTextureRequest = imageUrl;
                RequestWebTextureImpl(currentWebTextureRequest);
            }
            else
            {
                // Another request is running, so this URL waits its turn.
                waitingWebTextureRequests.AddLast(imageUrl);
            }
        }

        public void CancelWebTexture(string imageUrl)
        {
            if (string.IsNullOrEmpty(imageUrl)) return;

            // Find returns the first match only, so one call removes one queued duplicate. The
            // in-flight URL is not in this list and cannot be cancelled here.
            LinkedListNode<string> aFind = waitingWebTextureRequests.Find(imageUrl);
            if (aFind != null)
            {
                waitingWebTextureRequests.Remove(aFind);
            }
        }

        private void CompleteWebTexture(string imageUrl, Texture2D texture)
        {
            EventManager.Send(new DownloadTextureFinish() { url = imageUrl, texture = texture });

            // Cleared before the queue is checked, so an empty queue leaves the loader idle and
            // the next RequestWebTexture starts at once.
            currentWebTextureRequest = null;

            if (waitingWebTextureRequests.Count > 0)
            {
                currentWebTextureRequest = waitingWebTextureRequests.First.Value;
                waitingWebTextureRequests.RemoveFirst();
                // Only the head is started; later entries wait for their own completion.
                RequestWebTextureImpl(currentWebTextureRequest);
            }
        }

        private void RequestWebTextureImpl(string imageUrl)
        {
            try
            {
                using (var classObj = new AndroidJavaClass(JavaClassName))
                {
                    // Any exception from the Java call is swallowed here, and no completion is
                    // sent from this method.
                    classObj.CallStatic("DownloadTexture", imageUrl);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Download a given texture with WWW.
        /// </summary>
        /// <param name="imageUrl">A texture url which have been requested.</param>
        /// <param name="downloadUrl">An URL of the image file in local device</param>
        private IEnumerator DownloadTexture(string imageUrl, string downloadUrl)
        {
            WWW www = new WWW(downloadUrl);

            // Download texture
            float duration = 0f;
            const float requestTimeout = 10f;
            // Polls once per frame until the load finishes, errors, or has run 10 s of summed
            // frame time, about 600 frames at 60 fps.
            while (!www.isDone && duration < requestTimeout && string.IsNullOrEmpty(www.error))
            {
                duration += Time.deltaTime;
                yield return null;
            }

            // An error or a timeout both report a null texture, so listeners get one finish event
            // either way.
            if (!string.IsNullOrEmpty(www.error) || duration >= requestTimeout)
            {
                CompleteWebTexture(imageUrl, null);
            }
            else
            {
                CompleteWebTexture(imageUrl, www.textureNonReadable);
            }
        }

        private void OnDownloadTextureResult(string paramJson)
        {
            // Expects JSON with "url" (the requested URL) and "filePath" (the local file to load).
            JObject obj = JObject.Parse(paramJson);

            var url = (string)obj["url"];
            var filePath = (string)obj["filePath"];

            if (!string.IsNullOrEmpty(filePath))
            {
                // "%" is escaped first so the file URL decodes back to the real path: "a%20b.png"
                // becomes "a%2520b.png", which decodes to "a%20b.png" and not "a b.png".
                StartCoroutine(DownloadTexture(url, "file://" + filePath.Replace("%", "%25")));
            }
            else
            {
                // An empty path means the download failed, so the queue advances with a null
                // texture.
                CompleteWebTexture(url, null);
            }
        }

        /// <summary>
        /// 로컬 ID 가져오기
        /// </summary>
        /// <returns></returns>
        static public string GetLocaleId()
        {
            try
            {
                using (var classObj = new AndroidJavaClass(JavaClassName))
                {
                    return classObj.CallStatic<string>("GetLocaleId");
                }
            }
            catch
            {
                // Any failure gives an empty id, which IsLocaleSimplifiedChinese treats as not
                // simplified Chinese.
                return string.Empty;
            }
        }

        static public bool IsLocaleSimplifiedChinese()
        {
            // Exact match only, so any other Chinese locale or an empty id gives "tw".
            return GetLocaleId() == "zh_CN";
        }

        /// <summary>
        /// Copies text into clipboard.
        /// </summary>
        /// <param name="text"></param>
        static public void SetClipboardText(string text)
        {
            try
            {
                using (var classObj = new AndroidJavaClass(JavaClassName))
                {
                    classObj.CallStatic("SetClipboardText", text);
                }
            }
            catch
            {
            }
        }

        static public string GetDefaultLanguage()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    return "kr";
                case SystemLanguage.Chinese:
                    return IsLocaleSimplifiedChinese() ? "cn" : "tw";
                case SystemLanguage.Japanese:
                    return "jp";
                case SystemLanguage.English:
                    return "en";
                case SystemLanguage.Thai:
                    return "th";
                case SystemLanguage.Indonesian:
                    return "id";
                default:
                    // Any language not listed above falls back to English.
                    return "en";
            }
        }

        /// <summary>
        /// 클립보드에 복사되어있는 텍스트 가져오기
        /// </summary>
        /// <returns>클팁보드 내용</returns>
        static public string GetClipboardText()
        {
            try
            {
                using (var classObj = new AndroidJavaClass(JavaClassName))
                {
                    return classObj.CallStatic<string>("GetClipboardText");
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 웹 뷰 띄우기
        /// </summary>
        /// <param name="url">Request 주소</param>
        static public void ShowWebView(string title, string url)
        {
            try
            {
                using (var classObj = new AndroidJavaClass(JavaClassName))
                {
                    classObj.CallStatic("ShowWebView", title, url);
                }
            }
            catch
            {
                // If the Java call throws, the URL opens through the platform's default handler
                // and the title is ignored.
                Application.OpenURL(url);
            }
        }
    }
}
