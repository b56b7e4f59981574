using System.Collections;
using UnityEngine;

public class HttpRequest : MonoBehaviour
{
    public WWW GET(string url)
    {
        WWW www = new WWW(url);
        StartCoroutine(WaitForRequest(www));

        while (!www.isDone)
        {
            System.Threading.Thread.Sleep(1000);
        }

        return www;
    }

    public WWW POST(string url, byte[] form)
    {
        // The form bytes are sent as the raw request body.
        WWW www = new WWW(url, form);
        StartCoroutine(WaitForRequest(www));

        while (!www.isDone)
        {
            System.Threading.Thread.Sleep(1000);
        }

        return www;
    }

    IEnumerator SleepSecs(float secs)
    {
        yield return new WaitForSeconds(secs);
    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }
}
