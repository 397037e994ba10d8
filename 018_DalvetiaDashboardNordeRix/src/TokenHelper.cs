/*
 * Keeps the login state as strings in one registry key under HKEY_LOCAL_MACHINE, shared by all
 * users of the machine: token, service address, account, HTTP timeout and a device XML path.
 * WriteToken and ClearToken write the four session values together. Readers such as SessionHelper
 * fetch them again on each request, so a new login or a logout takes effect on the next call.
 * Every method opens the key, traces and swallows any exception, then closes the key, so failures
 * show up only as empty results or as values left unchanged.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;

namespace Dalvetia.Dashboard.NordeRix
{
    public static class TokenHelper
    {
        /// <summary>
        /// The key lives under HKEY_LOCAL_MACHINE; writing there usually needs administrator
        /// rights, and a denied write is only traced.
        /// </summary>
        private const string csKeyName = @"Software\Dalvetia\Dalvetia DashBoard\Dalvetia DashBoard 2.0\Preferences";
        private const string tokenValueName = "token";
        private const string DalvetiaServiceAddressValueName = "DalvetiaServiceAddress";
        private const string AccountEmailValueName = "Account";
        private const string DeviceXmlPathValueName = "DeviceXML";
        private const string HttpTimeout = "Timeout";

        /// <summary>
        /// Opens the key for writing, creating it when absent, and sets all four session values. A
        /// null argument makes SetValue throw; the catch traces the error, and the values after it
        /// are not written.
        /// </summary>
        public static void WriteToken(string token, string dalvetiaServiceAddress, string accountEmail, string timeout) 
        {
            RegistryKey regKey = Registry.LocalMachine;
            RegistryKey key = null;

            try
            {
                //store token to LocalMachine registry so it's shared between users
                key = regKey.OpenSubKey(csKeyName, true);
                if (key == null)
                {
                    key = regKey.CreateSubKey(csKeyName);
                }
                if (key != null)
                {
                    key.SetValue(tokenValueName, token, RegistryValueKind.String);
                    key.SetValue(DalvetiaServiceAddressValueName, dalvetiaServiceAddress, RegistryValueKind.String);
                    key.SetValue(AccountEmailValueName, accountEmail, RegistryValueKind.String);
                    key.SetValue(HttpTimeout, timeout, RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            // The key is closed after the try, so its handle is released even when a SetValue call
            // failed.
            if (key != null)
            {
                key.Close();
            }
        }

        /// <summary>
        /// Logs out by writing empty strings instead of deleting the values, so GetToken returns
        /// empty text and IsLogin reports false. The device XML path is left unchanged.
        /// </summary>
        public static void ClearToken()
        {
            RegistryKey regKey = Registry.LocalMachine;
            RegistryKey key = null;

            try
            {
                //store token to LocalMachine registry so it's shared between users
                key = regKey.OpenSubKey(csKeyName, true);
                if (key == null)
                {
                    key = regKey.CreateSubKey(csKeyName);
                }
                if (key != null)
                {
                    key.SetValue(tokenValueName, string.Empty, RegistryValueKind.String);
                    key.SetValue(DalvetiaServiceAddressValueName, string.Empty, RegistryValueKind.String);
                    key.SetValue(AccountEmailValueName, string.Empty, RegistryValueKind.String);
                    key.SetValue(HttpTimeout, string.Empty, RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            if (key != null)
            {
                key.Close();
            }
        }

        /// <summary>
        /// Stores only the device XML path, separate from the login values.
        /// </summary>
        public static void WriteDeviceXml(string deviceXmlPath)
        {
            RegistryKey regKey = Registry.LocalMachine;
            RegistryKey key = null;

            try
            {
                key = regKey.OpenSubKey(csKeyName, true);
                if (key == null)
                {
                    key = regKey.CreateSubKey(csKeyName);
                }
                if (key != null)
                {
                    key.SetValue(DeviceXmlPathValueName, deviceXmlPath, RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            if (key != null)
            {
                key.Close();
            }
        }

        /// <summary>
        /// Opens the key read-only. Both outputs start empty and stay empty when the key or a value
        /// is missing or when reading fails.
        /// </summary>
        public static void GetToken(out string token, out string dalvetiaServiceAddress)
        {
            token = string.Empty;
            dalvetiaServiceAddress = string.Empty;

            RegistryKey regKey = Registry.LocalMachine;
            RegistryKey key = null;

            try
            {
                key = regKey.OpenSubKey(csKeyName, false);
                if (key != null)
                {
                    object value = key.GetValue(tokenValueName);
                    if (value != null)
                    {
                        token = value.ToString();
                    }

                    value = key.GetValue(DalvetiaServiceAddressValueName);
                    if (value != null)
                    {
                        dalvetiaServiceAddress = value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            if (key != null)
            {
                key.Close();
            }
        }

        /// <summary>
        /// Returns the stored timeout text, which SessionHelper reads as seconds, or empty when it
        /// is missing; parsing is left to the caller.
        /// </summary>
        public static void GetTimeout(out string timeout)
        {
            timeout = string.Empty;

            RegistryKey regKey = Registry.LocalMachine;
            RegistryKey key = null;

            try
            {
                key = regKey.OpenSubKey(csKeyName, false);
                if (key != null)
                {
                    object value = key.GetValue(HttpTimeout);
                    if (value != null)
                    {
                        timeout = value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            if (key != null)
            {
                key.Close();
            }
        }

        /// <summary>
        /// Follows the same read pattern; the result is empty when no account is stored or after
        /// ClearToken.
        /// </summary>
        public static string GetAccountEmail()
        {
            string accountEmail = string.Empty;

            RegistryKey regKey = Registry.LocalMachine;
            RegistryKey key = null;

            try
            {
                key = regKey.OpenSubKey(csKeyName, false);
                if (key != null)
                {
                    object value = key.GetValue(AccountEmailValueName);
                    if (value != null)
                    {
                        accountEmail = value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            if (key != null)
            {
                key.Close();
            }

            return accountEmail;
        }

        /// <summary>
        /// The result is empty when the path was never written or cannot be read.
        /// </summary>
        public static string GetDeviceXmlPath()
        {
            string deviceXmlPath = string.Empty;

            RegistryKey regKey = Registry.LocalMachine;
            RegistryKey key = null;

            try
            {
                key = regKey.OpenSubKey(csKeyName, false);
                if (key != null)
                {
                    object value = key.GetValue(DeviceXmlPathValueName);
                    if (value != null)
                    {
                        deviceXmlPath = value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            if (key != null)
            {
                key.Close();
            }

            return deviceXmlPath;
        }

        /// <summary>
        /// Counts as logged in when both the token and the service address are non-empty; it does
        /// not check them with the server.
        /// </summary>
        public static bool IsLogin()
        {
            string token = string.Empty;
            string dalvetiaServiceAddress = string.Empty;
            TokenHelper.GetToken(out token, out dalvetiaServiceAddress);
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(dalvetiaServiceAddress)) {
                return false;
            }
            return true;
        }
    }
}
