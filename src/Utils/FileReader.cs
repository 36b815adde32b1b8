/*
 * Queues file reads and serves them one at a time on a singleton. ReadText and ReadBytes add a
 * request to a static list. Update starts the Read coroutine for one request whenever none is
 * running. Read fetches paths containing "://" with WWW and all others with File. It hands the
 * result to the request's IFileReadResponse as a string or byte[], then removes the request. The
 * requesting flag is what keeps reads sequential.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TeltaNix.Utils
{
    public class FileReader : Singleton<FileReader>
    {
        /// <summary>
        /// Static, so requests added before any instance exists stay queued until an instance's
        /// Update runs.
        /// </summary>
        private static List<FileReadRequest> requests = new List<FileReadRequest>();

        private bool isReady;
        private int nextItem;
        private bool requesting;

        protected override void Awake()
        {
            base.Awake();
            // Set once the singleton has run Awake; nothing clears it.
            isReady = true;
        }

        void Update()
        {
            // requesting is set synchronously inside Read when the coroutine starts, so no second
            // read starts on the same frame.
            if(requests.Count > 0 && !requesting)
            {
                var request = FetchRequest();
                if(request != null)
                {
                    StartCoroutine(Read(request));
                }
            }
        }

        public bool IsReady()
        {
            return isReady;
        }

        public void ReadText(string parentPath, string fileName, IFileReadResponse response)
        {
            AddRequest(parentPath, fileName, response, typeof(string));
        }

        public void ReadBytes(string parentPath, string fileName, IFileReadResponse response)
        {
            AddRequest(parentPath, fileName, response, typeof(byte[]));
        }

        private void AddRequest(string parentPath, string fileName, IFileReadResponse response, System.Type type)
        {
            FileReadRequest fileReadRequest = new FileReadRequest();
            fileReadRequest.parentPath = parentPath;
            fileReadRequest.fileName = fileName;
            fileReadRequest.response = response;
            fileReadRequest.type = type;
            requests.Add(fileReadRequest);
        }

        private FileReadRequest FetchRequest()
        {
            // Takes the entry at nextItem, wrapping to 0 past the end of the list.
            for (int i = 0; i < requests.Count; i++)
            {
                if (nextItem >= requests.Count)
                {
                    nextItem = 0;
                }

                var item = requests[nextItem];
                if (item != null)
                {
                    nextItem = i + 1;
                    return item;
                }
            }
            return null;
        }

        private IEnumerator Read(FileReadRequest readRequest)
        {
            requesting = true;

            string filePath = Path.Combine(readRequest.parentPath, readRequest.fileName);

            // Removed after the response returns, or after a read or the response throws, so
            // the queue always moves on.
            try
            {
                if (filePath.Contains("://"))
                {
                    WWW w = new WWW(filePath);

                    // Suspends the coroutine until the download finishes or fails.
                    yield return w;

                    if (w.error != null)
                    {
                        // A failed download, like a missing file, logs an error and never calls the
                        // response.
                        Debug.LogError("Cannot find file [" + filePath + "] " + w.error);
                    }
                    else if(readRequest.response != null)
                    {
                        if(readRequest.type == typeof(string))
                        {
                            readRequest.response.OnFileRead(w.text);
                        }
                        else if(readRequest.type == typeof(byte[]))
                        {
                            readRequest.response.OnFileRead(w.bytes);
                        }
                    }
                    w.Dispose();
                }
                else if(File.Exists(filePath))
                {
                    // With no response object, a local file is not read at all.
                    if(readRequest.response != null)
                    {
                        if (readRequest.type == typeof(string))
                        {
                            readRequest.response.OnFileRead(File.ReadAllText(filePath));
                        }
                        else if (readRequest.type == typeof(byte[]))
                        {
                            readRequest.response.OnFileRead(File.ReadAllBytes(filePath));
                        }
                    }
                }
                else
                {
                    // A missing local file logs an error and never calls the response.
                    Debug.LogError("Cannot find file [" + filePath + "]");
                }
            }
            finally
            {
                RemoveRequest(readRequest);
                requesting = false;
            }
        }

        private void RemoveRequest(FileReadRequest readRequest)
        {
            requests.Remove(readRequest);
        }
    }

    /// <summary>
    /// type decides whether OnFileRead gets a string or a byte[]; any other type completes without
    /// a callback.
    /// </summary>
    public class FileReadRequest
    {
        public string parentPath;
        public string fileName;
        public IFileReadResponse response;
        public System.Type type;

    }
}
