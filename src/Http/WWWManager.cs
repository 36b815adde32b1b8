/*
 * Queues web requests and runs them one at a time, retrying a failed request until its try budget
 * runs out. AddRequest appends to a shared list. Each frame, while no download is in flight,
 * Update takes the next entry that still has tries in round-robin order, spends one try and starts
 * the coroutine. The coroutine hands the result, or null on failure, to the request's response
 * object and removes the request from the list only on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TeltaNix.Utils;

namespace TeltaNix.Http
{
    public class WWWManager : Singleton<WWWManager>
    {
        List<WWWRequest> requests;
        bool isReady;
        int nextItem;
        /// <summary>
        /// Set for the whole of a download, so at most one request is in flight at once.
        /// </summary>
        bool requesting;

        protected override void Awake()
        {
            base.Awake();

            requests = new List<WWWRequest>();
            isReady = true;
        }

        void Update()
        {
            if (requests.Count > 0 && requesting == false)
            {
                var request = FetchRequest();
                if (request != null)
                {
                    // The try is spent before the download starts, so a request created with 5
                    // tries is attempted at most 5 times.
                    request.requestTime -= 1;
                    StartCoroutine(WWWRequest(request));
                }
            }
        }

        public bool IsReady()
        {
            return isReady;
        }

        public void AddRequest(WWWRequest request)
        {
            if (request.url.Equals(String.Empty))
            {
                Debug.LogError("WWWManager.AddRequest, request url is empty. " + request.response);
                return;
            }

            requests.Add(request);
        }

        /// <summary>
        /// Scans at most Count entries starting at nextItem and wraps to 0. Example: with 3
        /// requests, nextItem 2, entry 2 at 0 tries and entry 0 at 3, it returns entry 0 and
        /// nextItem becomes 1. Entries with no tries left are skipped but stay in the list.
        /// </summary>
        WWWRequest FetchRequest()
        {
            for (int i = 0; i < requests.Count; i++)
            {
                if (nextItem >= requests.Count)
                {
                    nextItem = 0;
                }

                var request = requests[nextItem];
                if (request.requestTime > 0)
                {
                    nextItem += 1;
                    return request;
                }
                else
                {
                    nextItem += 1;
                }
            }
            return null;
        }

        IEnumerator WWWRequest(WWWRequest request)
        {
            requesting = true;
            var www = new WWW(request.url);
            yield return www;
            if (www.isDone && www.error == null)
            {
                if (request.response != null)
                {
                    request.response.OnWWWResponse(request, www);
                }
                // Only success removes the request; the failure branch leaves it queued, so Update
                // retries it while tries remain.
                RemoveRequest(request);
            }
            else
            {
                Debug.LogError("[WWWManager.WWWRequest] Error Request, " + request.url + ", " + www.isDone);
                if (request.response != null)
                {
                    request.response.OnWWWResponse(request, null);
                }
            }
            www.Dispose();
            requesting = false;
        }

        void RemoveRequest(WWWRequest request)
        {
            requests.Remove(request);
        }
    }

    public class WWWRequest
    {
        // 請求相應方式
        public WWWRequestContentType contentType;
        // 請求網址
        public string url;
        // 請求指示
        public IWWWResponse response;
        // 請求次數限制
        // 若要永遠執行，則給無限大數
        public int requestTime;

        public WWWRequest()
        {

        }

        /// <summary>
        /// Defaults to text content and 5 tries; the parameterless constructor leaves requestTime
        /// at 0, so FetchRequest never picks such a request until the field is set.
        /// </summary>
        public WWWRequest(string url, IWWWResponse response)
        {
            contentType = WWWRequestContentType.Text;
            this.url = url;
            this.response = response;
            this.requestTime = 5;
        }
    }
}
