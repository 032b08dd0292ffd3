using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Timers;
using AppKit;
using Foundation;
using WebKit;

namespace LrSuperKeys
{
    /// <summary>
    /// Brings the notification panel forward on each navigation, and sends web links to the default
    /// browser.
    /// </summary>
    public class MyWebViewRenderer : WebKit.WKNavigationDelegate
    {
        private NSPanel NotificationWindow;
        public MyWebViewRenderer(NSPanel window)
        {
            NotificationWindow = window;
        }
        [Export("webView:decidePolicyForNavigationAction:decisionHandler:")]
        public override void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, System.Action<WKNavigationActionPolicy> decisionHandler)
        {
            
            System.Diagnostics.Debug.Print("Headers : " + navigationAction.Request.Headers.ToString());
            System.Diagnostics.Debug.Print("Data : " + navigationAction.Request.Body);
            System.Diagnostics.Debug.Print("URL : " + navigationAction.Request.Url);
            // Runs for every navigation, including the initial HTML load.
            NotificationWindow.MakeKeyAndOrderFront(this);

            // Any URL containing "http" opens in the user's browser and is cancelled in the web
            // view. Other loads, such as the HTML string itself, are allowed.
            if (navigationAction.Request.Url.AbsoluteString.Contains(("http")))
            {
                AppKit.NSWorkspace.SharedWorkspace.OpenUrl(new Foundation.NSUrl (navigationAction.Request.Url.AbsoluteString));
                decisionHandler(WKNavigationActionPolicy.Cancel);
                return;
            }

                decisionHandler(WKNavigationActionPolicy.Allow);
                
        }

        [Export("webView:didFinishNavigation:")]
        public override void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
        {
            NotificationWindow.MakeKeyAndOrderFront(this);
        }
    }

    static class NewsAndUpdates
    {
        static string UpdateURL;
        static string NewsURL;
        /// <summary>
        /// Splits on spaces and dots and joins the 2nd and 3rd tokens. Example: "Rev 1.5" gives "1
        /// 5". The string needs at least three tokens or indexing throws.
        /// </summary>
        private static void FormatVersionString()
        {
            //version should be 1.n P.N CAUTION - internal version may include newer alpha code not reflected in the official release versions!
            string[] revParts;
            string[] latestParts;
            char[] splitChars = new char[] { ' ', '.' };
            revParts = Globals.LrKCControl_Rev.Split(splitChars);
            if (Globals.LrKC_LatestVersion==null)  //no news has been loaded so grab the version from the stored strings
            {
                Globals.UpdateVersion = string.Concat(revParts[1], " ", revParts[2]);
            }
            else
            {
                //the latest version 
                latestParts = Globals.LrKC_LatestVersion.Split(splitChars);
                Globals.UpdateVersion = string.Concat(latestParts[1], " ", latestParts[2]);                
            }
            System.Diagnostics.Debug.Print("Update Version : " + Globals.UpdateVersion);
        }


        //retrieve both the latest user news and the updates in parallel when program starts
        //can be called to refresh latest user news items
    public async static void CheckForNews()
{
    //execute the first url request we can get strings asynronously from multiple requests

            //set the version from the current plugin value
            
            FormatVersionString();
            // Parameters are appended directly, so Globals.NewsURL must already end ready for a
            // query, with "?" or "&".
            NewsURL = Globals.NewsURL + "LrKC_Version=" + Globals.UpdateVersion + "&LrKC_LatestVersion=" + Globals.LrKC_LatestVersion + "&LrKC_LastBetaVersion=" + Globals.LrKC_LastBetaVersion + "&LrKC_LastCompleteRelease=" + Globals.LrKC_LastCompleteRelease;

            Debug.Print("use have control");

            // async void: an exception from the download cannot be caught by the caller, so an
            // address that can't be reached ends the check here.
            string responseString;
            try
            {
                responseString = await DownloadStringInBackground(NewsURL);
            }
            catch (WebException)
            {
                return;
            }
    
    System.Diagnostics.Debug.Print("News" + responseString); //fixed suffix for news feeds + hybrid payload appended

    // Run again because the download may have changed the latest version value.
    FormatVersionString();

    }



    public async static void CheckForUpdate(bool isUpdateCheckForced)
    {
    //execute the first url request we can get strings asynronously from multiple requests
            
            //set the version from the current plugin value
            FormatVersionString();
            // Same query layout as the news request, against Globals.UpdateURL.
            UpdateURL = Globals.UpdateURL + "LrKC_Version=" + Globals.UpdateVersion + "&LrKC_LatestVersion=" + Globals.LrKC_LatestVersion + "&LrKC_LastBetaVersion=" + Globals.LrKC_LastBetaVersion + "&LrKC_LastCompleteRelease=" + Globals.LrKC_LastCompleteRelease;
            
    string responseString;
    try
    {
        responseString = await DownloadStringInBackground(UpdateURL);
    }
    catch (WebException e)
    {
        // An address that can't be reached is told to the user who asked, not thrown.
        if (isUpdateCheckForced)
            Globals.ShowMsg("Check for updates", "The update address could not be reached: " + e.Message);
        return;
    }
    
    System.Diagnostics.Debug.Print("News" + responseString); //fixed suffix for news feeds + hybrid payload appended

    FormatVersionString();

            //new code to read the json received and set the feedback version
            
            JObject json;
            try
            {
                json = JObject.Parse(responseString);
            }
            catch (Newtonsoft.Json.JsonReaderException e)
            {
                // A reply that is no version is told like an address that can't be reached.
                if (isUpdateCheckForced)
                    Globals.ShowMsg("Check for updates", "The update address gave no version: " + e.Message);
                return;
            }
                
            //this code is specific to the current reporting scheme
            
            //get the string vales from the returned file, 
            Globals.UpdateVersion = (string)json["UpdateVersion"];

            //perform version comparisons
            
            var status = Globals.comparePluginVersion();
            // Assumes the application delegate is an AppDelegate.
            var appDelegate = (AppDelegate)NSApplication.SharedApplication.Delegate;
            appDelegate.VersionStatus = status > 0 ? "LrSuperKeys " + Globals.UpdateVersion.Replace(' ', '.') + " is available." : "LrSuperKeys is up to date.";
            Debug.Print(appDelegate.VersionStatus);
            // A newer version is always told; "up to date" only when the user asked.
            if (status > 0)
                Globals.ShowHTMLMsg(0, "Check for updates", "<p>" + appDelegate.VersionStatus + "</p>");
            else if (isUpdateCheckForced)
                Globals.ShowMsg("Check for updates", appDelegate.VersionStatus);
            
        }
        public static async Task<string> DownloadStringInBackground(string address)
        {
           
            // A new WebClient is created for each request and released when it is done.
            using var client = new WebClient();
            
            return await client.DownloadStringTaskAsync(address);
        }

        private static void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            // Displays the operation identifier, and the transfer progress.
            Debug.Print($"{e.ProgressPercentage}% downloaded.");
        }

        private static void DownloadFileCallback(object sender, AsyncCompletedEventArgs e)
        {
            Debug.Print("Download finished.");
        }
    }
}
