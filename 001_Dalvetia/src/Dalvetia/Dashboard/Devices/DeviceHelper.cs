/*
 * Helpers for registering a device with a web portal. One method asks the portal's registration
 * API about a serial number and scans the reply text. Another maps a free-text country name to a
 * two-letter code, and the last opens the portal's registration page. The methods share no state
 * and can be called in any order. Network and launch failures are logged and swallowed instead of
 * thrown, so callers see only false or nothing.
 */
using System.Net;
using System;
using System.Windows;
using System.Windows.Controls;
using Dalvetia.Dashboard;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Utilities;
using Utilities.Log;
using Dalvetia.Dashboard.Contract.DataItem;
using BackItUp.Sns;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Diagnostics;


namespace Dalvetia.Dashboard.Devices
{
    internal static class DeviceHelper
    {
        /// <summary>
        /// Check through the portal API whether the device is registered
        /// </summary>
        /// <param name="serialNum">serial number of the device</param>
        /// <returns>true if the portal reports the device as registered</returns>
        internal static bool CheckRegisteredByHttpAPI(string serialNum)
        {
            try
            {
                // A null or empty serial returns false without making any request.
                if (string.IsNullOrEmpty(serialNum))
                {
                    return false;
                }

                string sPublicHttpUrl = "https://portal.example/consumer-identity/api/registered/";
                string param = "?verbose=1";
                // Example: serial ABC123 gives the base URL followed by ABC123?verbose=1; the
                // serial is appended exactly as given, with no escaping.
                string sRequestUrl = sPublicHttpUrl + serialNum + param;
                WebClient wc = new WebClient
                {
                    Encoding = System.Text.Encoding.UTF8
                };

                wc.Headers.Add("Accept", "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8");
                // DownloadString blocks the calling thread until the whole reply arrives. An HTTP
                // error status or a network failure throws, and the catch below turns that into
                // false.
                string response = wc.DownloadString(sRequestUrl);
                // This is a plain substring test, not a parse. It matches only when the reply
                // contains the exact text "registered":true, with no space around the colon. Any
                // other reply counts as not registered.
                if (response.IndexOf("\"registered\":true") >= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Get the country codes by String for registration
        /// </summary>
        /// <param name="countryStr"></param>
        /// <returns></returns>
        internal static string GetCountryCodeByString(string countryStr)
        {
            // Null or empty input returns null, the same as an unrecognized name, so callers
            // cannot tell the two cases apart.
            if (string.IsNullOrEmpty(countryStr))
            {
                return null;
            }
            else if (countryStr.Contains("Brazil"))
            {
                return "BR";
            }
            else if (countryStr.Contains("Canada"))
            {
                return "CA";
            }
            else if (countryStr.Contains("China"))
            {
                return "CN";
            }
            else if (countryStr.Contains("Czech"))
            {
                return "CZ";
            }
            else if (countryStr.Contains("Denmark"))
            {
                return "DK";
            }
            else if (countryStr.Contains("Finland"))
            {
                return "FI";
            }
            else if (countryStr.Contains("France"))
            {
                return "FR";
            }
            else if (countryStr.Contains("Germany"))
            {
                return "DE";
            }
            else if (countryStr.Contains("Greece"))
            {
                return "GR";
            }
            else if (countryStr.Contains("Hong Kong"))
            {
                return "HK";
            }
            else if (countryStr.Contains("Hungary"))
            {
                return "HU";
            }
            else if (countryStr.Contains("Italy"))
            {
                return "IT";
            }
            else if (countryStr.Contains("Japan"))
            {
                return "JP";
            }
            else if (countryStr.Contains("Korea"))
            {
                return "KR";
            }
            else if (countryStr.Contains("Netherlands"))
            {
                return "NL";
            }
            else if (countryStr.Contains("Norway"))
            {
                return "NO";
            }
            else if (countryStr.Contains("Poland"))
            {
                return "PL";
            }
            else if (countryStr.Contains("Portugal"))
            {
                return "PT";
            }
            else if (countryStr.Contains("Russia"))
            {
                return "RU";
            }
            else if (countryStr.Contains("Singapore"))
            {
                return "SG";
            }
            else if (countryStr.Contains("Spain"))
            {
                return "ES";
            }
            else if (countryStr.Contains("Sweden"))
            {
                return "SE";
            }
            else if (countryStr.Contains("Taiwan"))
            {
                return "TW";
            }
            else if (countryStr.Contains("Thailand"))
            {
                return "TH";
            }
            else if (countryStr.Contains("Turkey"))
            {
                return "TR";
            }
            else if (countryStr.Contains("United Kingdom"))
            {
                return "GB";
            }
            else if (countryStr.Contains("United States"))
            {
                return "US";
            }
            else if (countryStr.Contains("Vietnam"))
            {
                return "VN";
            }
            else
            {
                // Any text containing none of the listed names returns null.
                return null;
            }
        }

        /// <summary>
        /// Open the device registration page of the portal in the browser
        /// </summary>
        /// <param name="serialNumber">serial number of the device</param>
        internal static void RegisterDevice(string serialNumber)
        {
            try
            {
                // The serial is appended without escaping; a null serial leaves the URL ending in
                // sn=.
                string registerUrl = "https://portal.example/consumer-identity/product-reg/product-reg-base.jsp?sn=";
                string url = registerUrl + serialNumber;
                try
                {
                    // The URL is handed to Process.Start to be opened. A launch failure is logged
                    // with its full exception text and is not passed on to the caller.
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(ex.ToString());
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.ToString());
            }
        }
    }
}
