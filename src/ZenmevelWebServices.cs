/*
 * Sends named requests as form posts to a single endpoint chosen at compile time. Each call runs
 * as one coroutine on MainCameraLogic's instance. A successful response body goes to the caller's
 * delegate. Failures are counted, and exceptions are logged to an error file; every failure is
 * shown to the player in a localized popup. Static counters track totals, and
 * Game.Instance.inProgressWWWCount tracks requests still pending.
 */
using UnityEngine;
using System;

using System.Collections.Generic;


public class ZenmevelWebServices
{
    //use inside ZenmevelWebServices's code
    const string LOCAL_WEBSERVICE_TARGET = "http://localhost:53231/MainTarget.aspx";
    const string DEPLOYED_WEBSERVICE_TARGET = "http://master.webhost.example/ServiceHost/MainTarget.aspx";
    // On: the service runs on this machine (the stand-in in stubs/WebServices); off: the deployed host.
    const bool USE_LOCAL_WEBSERVICE_TARGET = true;
    /// <summary>
    /// The endpoint is fixed at compile time by the flag above; changing it requires rebuilding.
    /// </summary>
    const string ACTUAL_WEBSERVICE_TARGET = USE_LOCAL_WEBSERVICE_TARGET ? LOCAL_WEBSERVICE_TARGET : DEPLOYED_WEBSERVICE_TARGET;

	private ZenmevelWebServices()
    {

    }

    /// <summary>
    /// The private constructor leaves this as the only instance.
    /// </summary>
    public static ZenmevelWebServices Instance = new ZenmevelWebServices();
    
    public static int LoadedWebServiceWWWs = 0;
    public static int LoadedWebServiceWWWErrors = 0;
    public void InvokeWebService(string ServiceName, List<Pair<string, string>> FormData, ZenmevelHandleWebServiceResultDelegate ResultHandlingDelegate)
    {
        // After a PThread error the call returns silently, and the delegate is never invoked.
        if (Game.HasHadPThreadError) return;

        // We wrap this in an async coroutine call, so that the expensive .text thing doesn't flood the frame
        MainCameraLogic.Instance.StartCoroutine(InvokeWebServiceResultInner(ServiceName, FormData,ResultHandlingDelegate));
    }
    private System.Collections.IEnumerator InvokeWebServiceResultInner(string ServiceName, List<Pair<string, string>> FormData,ZenmevelHandleWebServiceResultDelegate ResultHandlingDelegate)
    {
        WWWForm form = new WWWForm();

        // ServiceName and GameVersion are always added first. FormData pairs follow, so reusing
        // one of those keys adds a second field rather than replacing it.
        form.AddField("ServiceName",ServiceName);
        form.AddField("GameVersion", Game._GameVersion.ToString());

        if (FormData != null)
        {
            foreach (Pair<string, string> formDataEntry in FormData)
            {
                form.AddField(formDataEntry.LeftItem, formDataEntry.RightItem);
            }
        }

        using (WWW wwwInstance = new WWW(ACTUAL_WEBSERVICE_TARGET, form))
        {
            LoadedWebServiceWWWs++;
            Game.Instance.inProgressWWWCount++;
            // The coroutine resumes here once the request has finished, whether it succeeded or
            // failed.
            yield return wwwInstance;

            bool operationSuccessful = true;
            string errorMessage = null;
            try
            {
                // With no delegate, the response is not examined, even for errors, so no popup
                // appears and no error is counted.
                if (ResultHandlingDelegate != null)
                {
                    // A null or empty error string counts as success, and only then is the
                    // response text passed to the delegate.
                    if (wwwInstance.error != null && !string.Equals(wwwInstance.error, string.Empty))
                    {
                        operationSuccessful = false;
                        errorMessage = wwwInstance.error;
                        LoadedWebServiceWWWErrors++;
                    }
                    else
                        ResultHandlingDelegate.Invoke(wwwInstance.text);
                }
            }
            catch (Exception e)
            {
                LoadedWebServiceWWWErrors++;
                operationSuccessful = false;
                errorMessage = e.ToString();
                // Only exceptions, such as those thrown inside the delegate, go to the error file.
                // Transport errors produce just the popup.
                Configuration.WriteToErrorFile("WebServiceErrors.txt", "Web Service Error", errorMessage);
            }
            if (!operationSuccessful)
            {
                Game.Instance.ShowInternalPopup(
                    Language.Current.GetValue("GenericInternetWebServiceErrorHeader"),
                    Language.Current.GetValue("GenericInternetWebServiceErrorText") + "\n\n" + errorMessage
                );
            }
            // This undoes the increment made when the request started, and it runs after handling
            // on both paths.
            Game.Instance.inProgressWWWCount--;
        }
    }
}
