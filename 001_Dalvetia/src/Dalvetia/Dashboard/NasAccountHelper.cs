/*
 * Keeps an in-memory list of NAS user accounts, identified by user name plus NAS ID. The list is
 * stored as XML in the user's application data folder, with each password DES-encrypted and
 * Base64-encoded. GetAccountFromXml replaces the list from the file, dropping accounts whose
 * password decrypts to nothing. UpdateUser adds, changes or removes one account and rewrites the
 * file at once, and the read methods take the same list lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Dalvetia.Dashboard;
using Utilities;

namespace Dalvetia.Dashboard
{
	public static class NasAccountHelper
	{
		private const string _encryptKey = "<DESKEY>";
		private const string _IV = "<DES_IV>";
		private const string fileName = "NasAccount.xml";

		/// <summary>
		/// Shared state: UpdateUser and the readers lock this instance, and GetAccountFromXml
		/// replaces it.
		/// </summary>
		private static List<NasUserAccount> nasUserAccounts = new List<NasUserAccount>();

		public static string encrypt(string data)
		{
			try
			{
				byte[] key;
				byte[] iv;
				// Key and IV bytes come from the system default code page, and decrypt derives
				// them the same way.
				key = Encoding.Default.GetBytes(_encryptKey);
				iv = Encoding.Default.GetBytes(_IV);

				DESCryptoServiceProvider des = new DESCryptoServiceProvider();  //des
				MemoryStream ms = new MemoryStream();
				CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, iv), CryptoStreamMode.Write);
				StreamWriter sw = new StreamWriter(cs);
				sw.Write(data);

				sw.Flush();
				// FlushFinalBlock writes the final padded block into the memory stream before its
				// bytes are read.
				cs.FlushFinalBlock();
				sw.Flush();

				// GetBuffer can be longer than the written data, so only ms.Length bytes are
				// encoded.
				return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
			}
			catch (Exception ex)
			{
				Utilities.Log.Loger.WriteLine("NasAccount.encrypt ex {0}", ex.ToString());
				// Any failure is logged and yields an empty string, which SaveToXml then stores as
				// the encrypted password.
				return string.Empty;
			}
		}

		public static string decrypt(string data)
		{
			try
			{
				byte[] key;
				byte[] iv;
				key = Encoding.Default.GetBytes(_encryptKey);
				iv = Encoding.Default.GetBytes(_IV);

				byte[] tmp;
				try
				{
					tmp = Convert.FromBase64String(data);
				}
				catch
				{
					// Input that is not Base64 returns null, while other failures return empty;
					// GetAccountFromXml drops the account in both cases.
					return null;
				}

				DESCryptoServiceProvider des = new DESCryptoServiceProvider();  //des
				MemoryStream ms = new MemoryStream(tmp);
				CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, iv), CryptoStreamMode.Read);
				StreamReader sr = new StreamReader(cs);

				return sr.ReadToEnd();
			}
			catch (Exception ex)
			{
				Utilities.Log.Loger.WriteLine("NasAccount.decrypt ex {0}", ex.ToString());
				return string.Empty;
			}
		}

		public static void UpdateUser(string username, string password, string nasID)
		{
			lock (nasUserAccounts)
			{
				if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(nasID))
				{
					Utilities.Log.Loger.WriteLine("username or nasid is null or empty,return");
					return;
				}
				Utilities.Log.Loger.WriteLine(string.Format("*Find NAS* UpdateUser: {0},{1},{2}.", username, string.IsNullOrEmpty(password) ? string.Empty : "******", nasID));
				NasUserAccount account = nasUserAccounts.FirstOrDefault(o => o.UserName == username && o.NasID == nasID);
				if (account == null)
				{
					Utilities.Log.Loger.WriteLine(string.Format("*Find NAS* new account: {0}.", username));
					// An unknown account with an empty password is not added.
					if (!string.IsNullOrEmpty(password))
					{
						Utilities.Log.Loger.WriteLine(string.Format("*Find NAS* Addd account: {0}.", username));
						nasUserAccounts.Add(new NasUserAccount() { NasID = nasID, UserName = username, Password = password });
					}
				}
				else
				{
					Utilities.Log.Loger.WriteLine(string.Format("*Find NAS* exist account: {0}.", username));
					// An empty password deletes an existing account, so this method also serves
					// for removal.
					if (string.IsNullOrEmpty(password))
					{
						Utilities.Log.Loger.WriteLine(string.Format("*Find NAS* password empyt account: {0}.", username));
						nasUserAccounts.Remove(account);
					}
					else
					{
						Utilities.Log.Loger.WriteLine(string.Format("*Find NAS* exist account: {0}.", username));
						account.Password = password;
					}
				}
				Utilities.Log.Loger.WriteLine(string.Format("*Find NAS* SaveToXml account: {0}.", username));
				// The file is rewritten on every call that passes the checks, still inside the
				// lock.
				SaveToXml();
				Utilities.Log.Loger.WriteLine("SaveToXml finished");
			}
		}

		public static Dictionary<string, string> GetUsersByNas(string nasID)
		{
			try
			{
				lock (nasUserAccounts)
				{
					// No match gives an empty dictionary; duplicate user names for one NAS make
					// ToDictionary throw, which is logged and returns null.
					var result = nasUserAccounts.Where(o => o.NasID == nasID);
					if (result != null)
						return result.ToDictionary(x => x.UserName, y => y.Password);
				}
			}
			catch (Exception ex)
			{
				Utilities.Log.Loger.WriteLine("NasAccount.GetUsersByNas ex {0}", ex.ToString());
			}
			return null;
		}

		public static string GetUserPassword(string username, string nasID)
		{
			lock (nasUserAccounts)
			{
				var account = nasUserAccounts.FirstOrDefault(o => o.UserName == username && o.NasID == nasID);
				if (account != null)
					return account.Password;
			}
			// An unknown account yields an empty string, not null.
			return string.Empty;
		}

		/// <summary>
		/// save to Xml file
		/// </summary>
		public static void SaveToXml()
		{
			// Takes no lock itself; UpdateUser calls it while holding the list lock.
			if (nasUserAccounts == null)
				return;

			foreach (var account in nasUserAccounts)
			{
				account.EncryptPassword = encrypt(account.Password);
			}

			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(List<NasUserAccount>));
				string path = System.Environment.ExpandEnvironmentVariables("%Appdata%\\Dalvetia\\Dalvetia Dashboard 2.0\\Files\\");
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				string fileName = Path.Combine(path, NasAccountHelper.fileName);

				XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
				// The empty prefix mapping stops the serializer from writing its default xsi and
				// xsd namespace declarations.
				namespaces.Add(string.Empty, string.Empty);

				StreamWriter file = new StreamWriter(fileName);
				serializer.Serialize(file, nasUserAccounts, namespaces);
				file.Close();
			}
			catch (Exception e)
			{
				Utilities.Log.Loger.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// get from xml
		/// </summary>
		public static void GetAccountFromXml()
		{
			string path = System.Environment.ExpandEnvironmentVariables("%Appdata%\\Dalvetia\\Dalvetia Dashboard 2.0\\Files\\");

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			// The list is replaced before reading, so a missing or unreadable file leaves no
			// accounts loaded.
			nasUserAccounts = new List<NasUserAccount>();
			string fileName = Path.Combine(path, NasAccountHelper.fileName);
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(List<NasUserAccount>));
				TextReader reader = new StreamReader(fileName);
				// DTD processing is prohibited and no resolver is set, so the file cannot pull in
				// external content.
				XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
				List<NasUserAccount> objectFromXml = (List<NasUserAccount>)serializer.Deserialize(xmlReader);
				foreach (var account in objectFromXml)
				{
					account.Password = decrypt(account.EncryptPassword);
					if (!string.IsNullOrEmpty(account.Password))
					{
						nasUserAccounts.Add(account);
					}
				}
				reader.Close();
			}
			catch (Exception ex)
			{
				Utilities.Log.Loger.WriteLine("NasAccount.GetAccountFromXml ex {0}", ex.ToString());
			}
		}
	}
}
