using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Web requests of the game: GET with a query, POST with a form or a JSON body. The callback runs
/// on the main thread with (true, body) on success and (false, error) otherwise.
/// </summary>
public class HttpRequest : MonoBehaviour
{
    private static HttpRequest Inst;
    public static HttpRequest Instance
    {
        get
        {
            return Inst;
        }
    }

    /// <summary>
    /// Progress of the running request, 0 to 1.
    /// </summary>
    [HideInInspector]
    public float progress;

    private void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// The values go into the query for GET and into a form for any other method.
    /// </summary>
    public void StartGet(string url, Dictionary<string, string> values, string method, Action<bool, string> callBack)
    {
        string query = "";
        if (values != null)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
            {
                pairs.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            }
            query = string.Join("&", pairs);
        }
        if (method == UnityWebRequest.kHttpVerbGET)
        {
            if (query != "")
            {
                url += (url.Contains("?") ? "&" : "?") + query;
            }
            StartCoroutine(Send(url, method, null, null, callBack));
        }
        else
        {
            StartCoroutine(Send(url, method, Encoding.UTF8.GetBytes(query), "application/x-www-form-urlencoded", callBack));
        }
    }

    /// <summary>
    /// body is sent as JSON.
    /// </summary>
    public void HttpPost<T>(string url, T body, string method, Action<bool, string> callBack)
    {
        StartCoroutine(Send(url, method, Encoding.UTF8.GetBytes(JsonMapper.ToJson(body)), "application/json", callBack));
    }

    private IEnumerator Send(string url, string method, byte[] body, string contentType, Action<bool, string> callBack)
    {
        progress = 0;
        using (UnityWebRequest request = new UnityWebRequest(url, method))
        {
            request.downloadHandler = new DownloadHandlerBuffer();
            if (body != null)
            {
                request.uploadHandler = new UploadHandlerRaw(body);
                request.SetRequestHeader("Content-Type", contentType);
            }
            yield return request.SendWebRequest();
            progress = 1;
            if (request.result == UnityWebRequest.Result.Success)
            {
                callBack(true, request.downloadHandler.text);
            }
            else
            {
                callBack(false, request.error);
            }
        }
    }
}
