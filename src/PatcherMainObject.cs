/*
 * Brings local asset bundles up to date before the game starts. It fetches a tab-separated version
 * list, retrying behind a prompt until one arrives, then reads the protocol version, the
 * maintenance flag and one entry per bundle. Bundles load through Unity's cache with at most eight
 * in flight, and each finished one is mounted into the data loader. The setting bundle is instead
 * turned into XML readers for two chained loader threads. m_UpdateSucess turns true at the end,
 * and GameMainObject polls it.
 */
#define TW
using UnityEngine;
using System.Collections;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Collections.Generic;
using System.Xml;

using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PatcherMainObject : MonoBehaviour
{
	public UILabel m_UpdateStateText;
	private string m_UpdateStateFormat;
	
	public UILabel m_ErrorText;
	private string m_Error;

	public bool m_UpdateSucess;

	public string m_ProtocolVersion;
	public int m_nIsMaintain = 0;

	public ulong m_uTotalCRC;

	public Thread m_LoadSettingThread;

	void Awake ()
	{
		// The label's designer text is kept as a format string with two slots, later filled with
		// current and total megabytes.
		m_UpdateStateFormat = m_UpdateStateText.text;
		m_UpdateStateText.text = string.Format (m_UpdateStateFormat, string.Empty, string.Empty);
		m_UpdateStateText.m_nStringID = 0;

		// The error label's text becomes the message of the retry prompt, and the label itself is
		// blanked.
		m_Error = m_ErrorText.text;
		m_ErrorText.text = string.Empty;
		m_ErrorText.m_nStringID = 0;

		m_UpdateSucess = false;
		// Default protocol version as lowercase hex; the version list's first fields overwrite it.
		m_ProtocolVersion = ProtocolID.Version.ToString("x");
		m_uTotalCRC = 0;

		// RequestVersion runs synchronously here with a 6000 ms timeout. Its result, empty on any
		// failure, seeds the coroutine.
		StartCoroutine(Co(RequestVersion()));
	}

	string RequestVersion ()
	{
		// The tick-count query string makes each request URL differ, so no earlier response is
		// reused.
		WebRequest request = WebRequest.Create(GData.HttpServerURL + "version.txt" + "?t=" + DateTime.Now.Ticks);
		request.Timeout = 6000;
		try {
			WebResponse response = request.GetResponse ();
			Stream dataStream = response.GetResponseStream ();
			StreamReader reader = new StreamReader (dataStream);
			string responseFromServer = reader.ReadToEnd ();
			reader.Close ();
			dataStream.Close ();
			response.Close ();
			return responseFromServer;
		} catch (Exception) {
			return string.Empty;
		}
	}

	IEnumerator Co (string version)
	{
		showDownloadProgress (0, 0);

		CommonAskWnd ask = null;
		// While no list has arrived, a prompt stays up and the download is retried each time the
		// previous attempt finishes.
		while (version == string.Empty) {

			if (ask == null) {
				ask = CommonAskWnd.CreateCommonAskWnd (string.Empty, m_Error, delegate {
					return  false;
				}, delegate {
					return false;
				});
			}
			WWW www = new WWW (GData.HttpServerURL + "version.txt" + "?t=" + DateTime.Now.Ticks);
			while (!www.isDone)
				yield return null;

			if (string.IsNullOrEmpty (www.error)) {
				version = www.text;
			}
		}

		if (ask != null) {
			Destroy (ask.gameObject);
		}

		int totalDownloadSize = 0;
		HashSet<TELRELIN.AssetBundleInfo> cached = new HashSet<TELRELIN.AssetBundleInfo> ();
		SortedList<string, TELRELIN.AssetBundleInfo> abInfos = new SortedList<string, TELRELIN.AssetBundleInfo> ();
		// Each line is split on tabs with empties dropped. Two fields give the protocol version
		// and maintenance flag, and one field gives the version alone. Other lines, including
		// empty ones with zero fields, go to AssetBundleInfo.Parse.
		foreach (string line in version.Split(new []{'\r', '\n'})) {
			string[] entries = line.Split (new[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
			TELRELIN.AssetBundleInfo abInfo = null;

			if (entries.Length == 2) {
				m_ProtocolVersion = entries[0].ToLower();
				m_nIsMaintain = int.Parse(entries[1]);
			} else if (entries.Length == 1) {
				m_ProtocolVersion = entries[0].ToLower();
				m_nIsMaintain = 0;
			} else {
				TELRELIN.AssetBundleInfo tmp;
				if ((tmp = TELRELIN.AssetBundleInfo.Parse (entries)) != null) {
					abInfo = tmp;
					// Keys sort the bundles by name, with the setting bundle stored as _setting; a
					// duplicate name throws from SortedList.Add.
					abInfos.Add (abInfo.Filename == "setting" ? "_setting" : abInfo.Filename, abInfo);
					m_uTotalCRC += abInfo.CRC;
				}
			}

			if (abInfo == null)
				continue;

			// Cached bundles are opened at once and left out of the download total. Uncached ones
			// add their size and wait for the queue below. Only the setting bundle passes its CRC.
			if (Caching.IsVersionCached (GData.HttpServerURL + abInfo.Filename, abInfo.VersionNum)) {
				cached.Add (abInfo);
				abInfo.Link = WWW.LoadFromCacheOrDownload (GData.HttpServerURL + abInfo.Filename, abInfo.VersionNum, (abInfo.Filename == "setting" ? abInfo.CRC : 0));
			}
			else {
				totalDownloadSize += abInfo.Size;
			}
		}

		m_UpdateStateText.gameObject.SetActive (true);
		showDownloadProgress (0, totalDownloadSize);

		int currentDownloadSize = 0;
		// Clears existing mounts before any bundle from this list is added.
		GData.dataLoadManager.UnmountAll ();
		while (abInfos.Count > 0) {
			int downloadingSize = 0;
			int downloadingCount = 0;
			// Walks the pending bundles, summing partial progress of uncached downloads in flight,
			// and removes each finished one; i-- keeps the index on the entry that slides into the
			// freed slot. A failed bundle is logged and dropped without a retry.
			for (int i=0; i<abInfos.Count; i++) {
				if (abInfos.Values[i].Link == null) {
					continue;
				}

				if (!abInfos.Values[i].Link.isDone && !cached.Contains(abInfos.Values[i])) {
					downloadingSize += (int)(abInfos.Values[i].Link.progress*abInfos.Values[i].Size);
					downloadingCount++;
				}

				if (!abInfos.Values[i].Link.isDone)
					continue;

				if (!string.IsNullOrEmpty (abInfos.Values[i].Link.error)) {
					Debug.Log (abInfos.Values[i].Filename + " " + abInfos.Values[i].Link.error);
				} else if (abInfos.Keys[i] != "_setting") {
					GData.dataLoadManager.MountAdd(abInfos.Values[i].Filename, abInfos.Values[i].Link.assetBundle);
				} else if (GData.g_SettingType == GData.SettingType.Patch) {
					SortedList<string, XmlTextReader> xmls = new SortedList<string, XmlTextReader>();
					foreach (UnityEngine.Object obj in abInfos.Values[i].Link.assetBundle.LoadAll()) {
						if (obj is TextAsset) {
							xmls.Add (obj.name, new XmlTextReader(new StringReader((obj as TextAsset).text)));
						}
					}
					
					abInfos.Values[i].Link.assetBundle.Unload (false);
					DestroyImmediate (abInfos.Values[i].Link.assetBundle);
					
					m_LoadSettingThread = new Thread(new ParameterizedThreadStart(LoadDataTheard1));
					m_LoadSettingThread.Name = "LoadDataTheard1";
					m_LoadSettingThread.Start(xmls);
				}

				if (!cached.Contains(abInfos.Values[i])) {
					currentDownloadSize += abInfos.Values[i].Size;
				}
				abInfos.RemoveAt (i--);
			}

			// Starts new downloads in key order while fewer than eight are in flight;
			// downloadingCount already includes those counted above.
			for (int i=0; i<abInfos.Count && downloadingCount<8; i++) {
				if (abInfos.Values[i].Link == null) {
					abInfos.Values[i].Link = WWW.LoadFromCacheOrDownload (GData.HttpServerURL + abInfos.Values[i].Filename, abInfos.Values[i].VersionNum, (abInfos.Keys[i] == "_setting" ? abInfos.Values[i].CRC : 0));
					downloadingCount++;
				}
			}

			showDownloadProgress (currentDownloadSize+downloadingSize, totalDownloadSize);
			yield return null;
		}
		while (m_LoadSettingThread != null && m_LoadSettingThread.Name == "LoadDataTheard1" && m_LoadSettingThread.IsAlive)
			yield return null;
		m_UpdateSucess = true;
	}
	
	/// <summary>
	/// Starts the second loader thread first, so both XML groups load at once. It then loads group
	/// 1 itself and finally stores the second thread in m_LoadSettingThread at highest priority.
	/// </summary>
	void LoadDataTheard1 (object obj)
	{
		SortedList<string, XmlTextReader> xmls = obj as SortedList<string, XmlTextReader>;
		Thread thread2 = new Thread(new ParameterizedThreadStart(LoadDataTheard2));
		thread2.Name = "LoadDataTheard2";
		thread2.Start(xmls);
		// set and drawcard are always reported missing, as in GameMainObject.XmlReaderFunc, and so
		// is any name absent from the bundle.
		TELRELIN.GameData._GAMEDATA_.LoadDataFromXML1 ((string name) => {
			if (name == "set" || name == "drawcard")
				return null;
			XmlTextReader result;
			if (xmls.TryGetValue(name, out result))
				return result;
			return null;
		});
		m_LoadSettingThread = thread2;
		m_LoadSettingThread.Priority = System.Threading.ThreadPriority.Highest;
	}
	
	void LoadDataTheard2 (object obj)
	{
		SortedList<string, XmlTextReader> xmls = obj as SortedList<string, XmlTextReader>;
		TELRELIN.GameData._GAMEDATA_.LoadDataFromXML2 ((string name) => {
			if (name == "set" || name == "drawcard")
				return null;
			XmlTextReader result;
			if (xmls.TryGetValue(name, out result))
				return result;
			return null;
		});
	}
	
	/// <summary>
	/// Hides the label's parent when there is nothing to download. Sizes show as whole megabytes
	/// through integer division, so 3,500,000 bytes shows as 3.
	/// </summary>
	void showDownloadProgress (int current, int total)
	{
		m_UpdateStateText.transform.parent.gameObject.SetActive (total > 0);
		if (total > 0) {
			m_UpdateStateText.text = string.Format (m_UpdateStateFormat, current / 1024 / 1024, total / 1024 / 1024);
		}
	}
}
