/*
 * Downloads asset bundles over HTTP and keeps them in a registry, keyed by name and shared by
 * every loader, that other code queries. A download coroutine throttles itself to a fixed number
 * in flight and builds a versioned URL. It stores the bundle or removes the entry on failure, then
 * runs the caller's callback or hands the rest of a batch to a wait list. Update sweeps that wait
 * list once a second and fires each callback when all of its names have finished. The XML loader
 * fetches a settings bundle, builds XML readers from local resources or that bundle, and unloads
 * the bundle once both data passes are done.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TELRELIN.GameData;

public class WWWResLoader : MonoBehaviour {

    #region instance :
    /// <summary>
    /// This caps the number of downloads in flight. ResLoading waits at this value and re-checks
    /// every WAIT_CHECK_TIME seconds.
    /// </summary>
    private const int MAX_SYNC_LOADING = 16;
    private const float WAIT_CHECK_TIME = 1.0f;
    /// <summary>
    /// The field is public and static, so it can be reassigned, and each request URL is built from
    /// its current value when the download starts.
    /// </summary>
    public static string WWW_URL = "http://192.168.50.2/ths/";
    /// <summary>
    /// The registry is static, so every loader shares it. isdone stays false while a download is
    /// pending. Success sets asset and isdone, and failure removes the entry, so in the completion
    /// checks an absent name counts as finished just like a done one.
    /// </summary>
    private static SortedList<string, ResObj> LoadResList = new SortedList<string, ResObj>();
    /// <summary>
    /// This counter belongs to the instance while the registry is shared, so the limit of 16
    /// applies to each loader component separately.
    /// </summary>
    private int m_OnLoading;
    /// <summary>
    /// The field starts at 0, so the first sweep happens once Time.time reaches 1 second.
    /// </summary>
    private float m_LastCheckTime;

    private List<WaitDelBack> WaitList = new List<WaitDelBack>();

    /// <summary>
    /// This is a pending callback that fires once every name in namelist has finished. extracnt is
    /// added to both the done count and the total shown in the loading window, so progress can
    /// include items counted before the hand-off.
    /// </summary>
    private class WaitDelBack
    {
        //öēÕĮŠ
        public LoadResBack delback;
        public object obj;
        public List<string> namelist;
        public bool bShow;
        public int extracnt;
        public WaitDelBack(List<string> t_namelist, object t_obj, LoadResBack t_delback, bool t_bShow, int t_extracnt)
        {
            delback = t_delback; obj = t_obj; namelist = t_namelist; bShow = t_bShow; extracnt = t_extracnt;
        }
    }
    /// <summary>
    /// The callback gets back the caller's obj unchanged, after a failure as well as after a
    /// success.
    /// </summary>
    public delegate void LoadResBack(object obj);



    /// <summary>
    /// An entry is created with isdone false and asset unset, and becomes usable only after a
    /// successful ResLoading.
    /// </summary>
    public class ResObj
    {
        public string url;
        public string name;
        public long ver;
        public bool isdone;
        public AssetBundle asset;

        public ResObj(string t_url, string t_name, long t_ver)
        {
            url = t_url; name = t_name; ver = t_ver;
        }
    }
    public class WWWRes
    {
        public string url = string.Empty;
        public string name = string.Empty;
        public WWWRes(string t_url, string t_name) { url = t_url; name = t_name; }
    }

    /// <summary>
    /// This carries LoadRes's arguments through LoadVersion so that StartLoadingRes can unpack them
    /// and forward them.
    /// </summary>
    public class ResloadVersData
    {
        public WWWRes res;
        public bool showloading;
        public LoadResBack delback;
        public object obj;

        public ResloadVersData(WWWRes t_wwwres, bool t_showloading, LoadResBack t_delback, object t_obj)
        {
            res = t_wwwres; showloading = t_showloading; delback = t_delback; obj = t_obj;
        }
    }
    public class ResListloadVersData
    {
        public List<WWWRes> reslist ;
        public bool showloading;
        public LoadResBack delback;
        public object obj;

        public ResListloadVersData(List<WWWRes> t_reslist, bool t_showloading, LoadResBack t_delback, object t_obj)
        {
            reslist = t_reslist; showloading = t_showloading; delback = t_delback; obj = t_obj;
        }
    }

    /// <summary>
    /// Returns 0 for a name that is not in the registry.
    /// </summary>
    public static long GetVer(string name)
    {
        if (LoadResList.ContainsKey(name))
        {
            ResObj l_ResObj = LoadResList[name];
            return l_ResObj.ver;
        }
        return 0;
    }

    public static AssetBundle GetAsset(string name)
    {
        if (LoadResList.ContainsKey(name))
        {
            ResObj l_ResObj = LoadResList[name];
            return l_ResObj.asset;
        }
        return null;
    }

    /// <summary>
    /// These accessors check that the name exists but not that isdone is true. The asset is
    /// assigned only after a successful download, so call them after completion.
    /// </summary>
    public static GameObject GetAssetGameObj(string name, string assetname)
    {
        if (LoadResList.ContainsKey(name))
        {
            ResObj l_ResObj = LoadResList[name];
            return l_ResObj.asset.Load(assetname, typeof(GameObject)) as GameObject;
        }
        return null;
    }

    public static TextAsset GetAssetText(string name, string assetname)
    {
        if (LoadResList.ContainsKey(name))
        {
            ResObj l_ResObj = LoadResList[name];
            return l_ResObj.asset.Load(assetname, typeof(TextAsset)) as TextAsset;
        }
        return null;
    }

    public static AnimationClip GetAssetAniClip(string name, string assetname)
    {
        if (LoadResList.ContainsKey(name))
        {
            ResObj l_ResObj = LoadResList[name];
            return l_ResObj.asset.Load(assetname, typeof(AnimationClip)) as AnimationClip;
        }
        return null;
    }

    public static Material GetAssetMaterial(string name, string assetname)
    {
        if (LoadResList.ContainsKey(name))
        {
            ResObj l_ResObj = LoadResList[name];
            return l_ResObj.asset.Load(assetname, typeof(Material)) as Material;
        }
        return null;
    }

    public static AudioClip GetAssetAudioClip(string name, string assetname)
    {
        if (LoadResList.ContainsKey(name))
        {
            ResObj l_ResObj = LoadResList[name];
            return l_ResObj.asset.Load(assetname, typeof(AudioClip)) as AudioClip;
        }
        return null;
    }

    void Update()
    {
        // The wait list is swept at most once every WAIT_CHECK_TIME seconds rather than every
        // frame.
        if (Time.time >= m_LastCheckTime + WAIT_CHECK_TIME)
        {
            CheckWaitList();
            m_LastCheckTime = Time.time;
        }
    }

    /// <summary>
    /// čüč?ųÖčŻåéĢįąåčĩæēčĩæēé
    /// </summary>
    public void LoadRes(List<WWWRes> ResList, bool showloading, LoadResBack delback, object obj)
    {
        ResListloadVersData t_data = new ResListloadVersData(ResList, showloading, delback, obj);
        // StartLoadingResList is the continuation handed to LoadVersion. It casts obj back to
        // ResListloadVersData and calls StartLoadResList with the original arguments.
        LoadResBack t_dellres = new LoadResBack(StartLoadingResList);
        LoadVersion(t_dellres, t_data);
    }

    void StartLoadingResList(object obj)
    {
        ResListloadVersData t_data = obj as ResListloadVersData;
        StartLoadResList(t_data.reslist, t_data.showloading, t_data.delback, t_data.obj);
    }

    void DestroyLocalRes(UnityEngine.Object[] objs)
    {
        return;
    }

    /// <summary>
    /// čœ―å―čŋėø
    /// </summary>
    public void StartLoadResList(List<WWWRes> ResList, bool showloading, LoadResBack delback, object obj)
    {
    }



    /// <summary>
    /// ä―æđįéĩčĩæēåĶæäļåĒåŊåŊ§ãčĩæēæŊåĶåĶæäļåĒåŊåŊ§ãå§åå§čĩæēæ­ļčĩæļåŪæææ°æŪæŊåĶåĶæäļåĒåŊå§åŽæææ°æŸæÆåŅ
    /// </summary>
    public void LoadRes(WWWRes t_res, bool showloading, LoadResBack delback, object obj)
    {
        ResloadVersData t_data = new ResloadVersData(t_res, showloading, delback, obj);
        // This is the single-resource form of the same hand-off, with StartLoadingRes as the
        // continuation.
        LoadResBack t_dellres = new LoadResBack(StartLoadingRes);
        LoadVersion(t_dellres, t_data);
    }

    void StartLoadingRes(object obj)
    {
        ResloadVersData t_data = obj as ResloadVersData;
        StartLoadRes(t_data.res, t_data.showloading, t_data.delback, t_data.obj);
    }


    /// <summary>
    /// čœ―å―čŋėø
    /// </summary>
    public void StartLoadRes(WWWRes t_res, bool showloading, LoadResBack delback, object obj)
    {
    }
    /// <summary>
    /// The single name is wrapped in a one-element list. The callback runs on a later CheckWaitList
    /// sweep, up to a second later, even if the name has already finished.
    /// </summary>
    public void WaitForComplete(string name, LoadResBack delback, object obj, bool bShow, int extracnt)
    {
        List<string> l_list = new List<string>();
        l_list.Add(name);
        WaitDelBack t_data = new WaitDelBack(l_list, obj, delback, bShow, extracnt);
        WaitList.Add(t_data);
    }
    public void WaitForComplete(List<string> namelist, LoadResBack delback, object obj, bool bShow, int extracnt)
    {
        WaitDelBack t_data = new WaitDelBack(namelist, obj, delback, bShow, extracnt);
        WaitList.Add(t_data);
    }
    /// <summary>
    /// Counts the finished names of each waiter, updates the loading window for waiters that show
    /// it, and fires and retires the waiters whose names have all finished.
    /// </summary>
    void CheckWaitList()
    {
        if (WaitList.Count > 0)
        {
            int nDoneCnt = 0;

            List<WaitDelBack> t_done = new List<WaitDelBack>();
            // The loop iterates a snapshot, so a callback that calls WaitForComplete can add to
            // WaitList without invalidating the enumeration. Finished waiters are collected and
            // removed after the loop for the same reason.
            foreach (WaitDelBack t_wd in WaitList.ToArray())
            {
                nDoneCnt = 0;
                foreach (string t_key in t_wd.namelist.ToArray())
                {
                    // A name missing from the registry counts as done, which covers both failed
                    // downloads, whose entries are removed, and names that were never registered.
                    // For example, with names {a, b, c}, a done, b pending and c absent, nDoneCnt
                    // is 2 and the waiter stays.
                    if (LoadResList.ContainsKey(t_key))
                    {
                        if (!LoadResList[t_key].isdone) continue;
                    }
                    nDoneCnt++;
                }
                if (t_wd.bShow)
                {
                    // With extracnt 3 and two names, one of them done, the window shows 4 of 5.
                    SetLoadingWnd(t_wd.extracnt + nDoneCnt, t_wd.extracnt + t_wd.namelist.Count);
                    ShowLoadingWnd(true);
                }
                if (nDoneCnt == t_wd.namelist.Count)
                {
                    if (t_wd.bShow)
                    {
                        ShowLoadingWnd(false);
                    }
                    t_done.Add(t_wd);
                    if (t_wd.delback != null)
                    {
                        t_wd.delback(t_wd.obj);
                    }
                }


            }
            if (t_done.Count > 0)
            {
                foreach (WaitDelBack t_wd in t_done.ToArray())
                {
                    WaitList.Remove(t_wd);
                }
                t_done.Clear();
            }
        }
    }

    /// <summary>
    /// čŧīåį(äļé§čĄäļæŽĄ)įæŧĩåČļæ¤čĩå ūæģéŋéé æĩæŧį­įæ°æįåŪČæūäšåŪæŊæäšģčæ¸æį―ėčąūå°åŠĄåŽåžäš??:äļū LiveForever ČäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄäļæŽĄ
    /// </summary>
    public void LoadVersion(LoadResBack delback, object obj)
    {
        // StartCoroutine ties the coroutine to this component, so it stops if the component's
        // GameObject is deactivated or destroyed.
        StartCoroutine(LoadingVersion(delback, obj));
    }

    IEnumerator LoadingVersion(LoadResBack delback, object obj)
    {
        yield break;
    }
    /// <summary>
    /// checkåŊđé“§įæŧĩåčŦåčŋėøãæ­ļčĩæļäščĻēåŽæææ°æŪæŊåĶåĶæäļåĒåŊåŊ§ãå§åå§čĩæēåšææ°åļģæŧĄäšįæŧīéčŊļææĨ―ää―įē·įĻåšæā―ĪįąŋčĶŊäšūåĻåįåŊđé“§įæŧĩåčŦåĻåŽæäŧĢčūæĨčĩæļäščĻē
    /// </summary>
    public static bool CheckRes(ArrayList ResList)
    {
        // Returns false if any entry with a non-empty url and name is registered and still
        // loading, and true otherwise, including for an empty list.
        bool bnewres = true;
        if (ResList.Count > 0 && ResList[0] != null)
        {
            for (int i = 0; i < ResList.Count; i++)
            {
                if (ResList[i] == null)
                    continue;
                WWWRes t_res = ResList[i] as WWWRes;

                if (t_res.url == string.Empty || t_res.name == string.Empty)
                    continue;
                if (LoadResList.ContainsKey(t_res.name) && (!LoadResList[t_res.name].isdone))
                {
                    bnewres = false;
                }
                
            }

        }
        return bnewres;
    }

    /// <summary>
    /// Returns false only when the resource is registered and not yet done. A null resource, an
    /// empty url or name, an unregistered name and a finished one all give true.
    /// </summary>
    public static bool CheckRes(WWWRes t_res)
    {
        if (t_res != null)
        {
            if (t_res.url == string.Empty || t_res.name == string.Empty)
                return true;
            if (LoadResList.ContainsKey(t_res.name) && (!LoadResList[t_res.name].isdone))
            {
                return false;
            }

        }
        return true;
    }

    public void ShowLoadingWnd(bool isShow)
    {
    }

    public void SetLoadingWnd(int comploading, int totalloading)
    {
	}
    IEnumerator ResLoading(ResObj t_resobj, LoadResBack delback, object obj,bool bShow)
    {
        // Coroutines run on the main thread, so no other download can change m_OnLoading between
        // this check and the increment.
        while (m_OnLoading >= MAX_SYNC_LOADING)
        {
            yield return new WaitForSeconds(WAIT_CHECK_TIME);
        }
        m_OnLoading++;
        // The version goes in a query parameter, so the URL changes when the version changes. For
        // url "setting" and ver 3, the path is WWW_URL + "setting?p=3".
        WWW t_www = new WWW(WWW_URL + t_resobj.url + "?p=" + t_resobj.ver);
        yield return t_www;
        m_OnLoading--;
        if (t_www.error != null)
        {
			// On failure the entry is removed rather than kept with isdone false, so waiters count
			// it as finished. The callback still runs, and GetAsset for that name then returns
			// null.
			LoadResList.Remove(t_resobj.name);
            Debug.Log("WWW download had an error:" + t_www.error + " url:" + WWW_URL + t_resobj.url);
            if (bShow)
                 ShowLoadingWnd(false);
            if (delback != null)
            {
                delback(obj);
            }
            yield break;
        }

        // The entry must still be in LoadResList here, because reading the indexer throws
        // KeyNotFoundException for a missing key.
        LoadResList[t_resobj.name].asset = t_www.assetBundle;
        LoadResList[t_resobj.name].isdone = true;

        if (bShow)
            ShowLoadingWnd(false);
        if (delback != null)
        {
            delback(obj);
        }


    }

    /// <summary>
    /// This batch form lets every download in reslist check, when it finishes, whether the batch
    /// and the other names in namelist have all finished. A failed download counts as finished, so
    /// a failure does not stall the batch.
    /// </summary>
    IEnumerator ResLoading(ResObj t_resobj, LoadResBack delback, object obj, List<ResObj> reslist, List<string> namelist, bool bShow)
    {
        while (m_OnLoading >= MAX_SYNC_LOADING)
        {
            yield return new WaitForSeconds(WAIT_CHECK_TIME);
        }
        m_OnLoading++;
        WWW t_www = new WWW(WWW_URL + t_resobj.url + "?p=" + t_resobj.ver);
        yield return t_www;
        m_OnLoading--;
        if (t_www.error != null)
        {
			LoadResList.Remove(t_resobj.name);
            Debug.Log("WWW download had an error:" + t_www.error + " url:" + WWW_URL + t_resobj.url);
            int compcnt = 0;
            int waitcompcnt = 0;
            foreach (ResObj res in reslist)
            {
                if (LoadResList.ContainsKey(res.name))
                {
                    if (!LoadResList[res.name].isdone)
                        continue;
                }
                compcnt++;
            }
            foreach (string name in namelist)
            {
                if (LoadResList.ContainsKey(name))
                {
                    if (!LoadResList[name].isdone)
                        continue;
                }
                waitcompcnt++;
            }
            if (bShow)
                SetLoadingWnd(compcnt + waitcompcnt, reslist.Count + namelist.Count);
            // Example: reslist has 3 items, all done, and namelist has 2 names, one of them
            // pending. compcnt is 3, waitcompcnt is 1, and the window shows 4 of 5, so this branch
            // is skipped.
            if (compcnt + waitcompcnt == reslist.Count + namelist.Count)
            {
                if (bShow)
                    ShowLoadingWnd(false);
                if (delback != null)
                {
                    delback(obj);
                }
            }
            else if (compcnt == reslist.Count)
            {
                WaitForComplete(namelist, delback, obj, bShow, compcnt);
            }
            yield break;
        }
        LoadResList[t_resobj.name].asset = t_www.assetBundle;
        LoadResList[t_resobj.name].isdone = true;
        int cnt = 0;
        int waitcnt = 0;
        foreach (ResObj res in reslist)
        {
            if (LoadResList.ContainsKey(res.name))
            {
                if (!LoadResList[res.name].isdone)
                    continue;
            }
            cnt++;
        }
        foreach (string name in namelist)
        {
            if (LoadResList.ContainsKey(name))
            {
                if (!LoadResList[name].isdone)
                    continue;
            }
            waitcnt++;
        }
        if (bShow)
            SetLoadingWnd(cnt + waitcnt, reslist.Count + namelist.Count);
        if (cnt + waitcnt == reslist.Count + namelist.Count)
        {
            if (bShow)
                ShowLoadingWnd(false);
            if (delback != null)
            {
                delback(obj);
            }
        }
        else if (cnt == reslist.Count)
        {
            WaitForComplete(namelist, delback, obj, bShow, cnt);
        }
    }
    #endregion

    #region XmlAsset
    public class LoadXmlAssetData
    {
        public LoadResBack delback;
        public object obj;

        public LoadXmlAssetData(LoadResBack t_delback, object t_obj)
        {
            delback = t_delback;
            obj = t_obj;
        }
    }

    public void LoadXmlAsset(bool isShowLoading, LoadResBack t_delback, object t_obj)
    {
        // A single resource with url and name "setting" is requested. AfterLoadXmlAsset is the
        // continuation, and the caller's callback travels inside t_data.
        LoadResBack t_dellres = new LoadResBack(AfterLoadXmlAsset);
        LoadXmlAssetData t_data = new LoadXmlAssetData(t_delback, t_obj);

        List<WWWResLoader.WWWRes> l_reslist = new List<WWWResLoader.WWWRes>();
        l_reslist.Add(new WWWResLoader.WWWRes("setting", "setting"));
        LoadRes(l_reslist, isShowLoading, t_dellres, t_data);

    }
    public void AfterLoadXmlAsset(object t_obj)
    {
        // If the download failed, the entry was removed and this returns null, so only copies
        // found in Resources are used.
        AssetBundle xmlassetbundle = WWWResLoader.GetAsset("setting");

        _GAMEDATA_.LoadDataFromXML1((name) =>
        {
            // Returning null for a name means no reader is supplied for it. "set" is excluded
            // here, and the second pass also excludes "drawcard".
            if (name == "set")
            {
                return null;
            }
            // A copy under Resources takes priority, and the bundle's "setting/<name>.xml" entry
            // is used only when no local copy exists.
            TextAsset asset = Resources.Load("setting/" + name) as TextAsset;
            if (asset == null && xmlassetbundle != null)
            {
                asset = xmlassetbundle.Load("setting/" + name + ".xml") as TextAsset;
            }
            if (asset == null)
            {
                return null;
            }
            XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(asset.text));
            // With XmlResolver set to null, the reader does not resolve external DTDs or entities
            // referenced by the XML.
            reader.XmlResolver = null;
            return reader;
        });
        _GAMEDATA_.LoadDataFromXML2((name) =>
        {
            if (name == "set" || name == "drawcard")
            {
                return null;
            }
            TextAsset asset = Resources.Load("setting/" + name) as TextAsset;
            if (asset == null && xmlassetbundle != null)
            {
                asset = xmlassetbundle.Load("setting/" + name + ".xml") as TextAsset;
            }
            if (asset == null)
            {
                return null;
            }
            XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(asset.text));
            reader.XmlResolver = null;
            return reader;
        });




        // The bundle is unloaded only after both passes, because the reader factories load from
        // it. Passing true also destroys the objects already loaded from the bundle.
        if (xmlassetbundle != null)
        {
            xmlassetbundle.Unload(true);
        }
        Resources.UnloadUnusedAssets();


        // The caller's callback and object come back from the LoadXmlAssetData created in
        // LoadXmlAsset, and the callback runs last, after the data is loaded and the bundle
        // unloaded.
        LoadXmlAssetData t_data = t_obj as LoadXmlAssetData;
        if (t_data.delback != null)
        {
            t_data.delback(t_data.obj);
        }
    }
    #endregion
};
