using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using LitJson;

public class AssetBundleLoader : MonoBehaviour
{
    string localUrl; //本地文件数据
    string bundleURL; //需要下载的文件
    AssetBundle resAssetBundle;
    AssetBundle assetBundle;
    int numVersion;
    int commonVersion;
    bool bStop;
    AssetBundleSyncDlg syncDlg;
    static AssetBundleLoader instance;
    GameObject goMatch = null;
   
    public static AssetBundleLoader Instance()
    {
        return instance;
    }


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            if (instance != this)
            {
                Destroy(gameObject);
            }
        }
    }

    string GetLocalUrl()
    {
        return string.Format("{0}/{1}", Application.persistentDataPath, numVersion);
    }
    
    private void SetNumVersion(int version)
    {
        numVersion = version;
    }

    private void SetCommonVersion(int version)
    {
        commonVersion = version;
    }

    string GetCommonLoaclUrl()
    {
        return string.Format("{0}/{1}", Application.persistentDataPath, commonVersion);
    }

    //服务器上测试的地址
    string serverRoot = "http://assets.example/assets/test";

    string GetBundleUrl(int version)
    {
        string platformName = "";

#if UNITY_ANDROID
        platformName = "Android";
#elif UNITY_IPHONE
        platformName = "iOS";
#endif

        return string.Format("{0}/{1}/{2}", serverRoot, version, platformName);
    }

    public void StopDownload()
    {
        bStop = true;
    }

    public delegate void AfterDownloadAction();
    public void DownloadAssetBundle(string bundleName, int resourceVersion, AfterDownloadAction act = null)
    {
        numVersion = CommonFunc.GetVersionNumWithString(Application.version);
        commonVersion = numVersion;
        RealDownloadAssetBundle(bundleName, delegate(bool successed){
            if(!successed)
            {
                numVersion = resourceVersion;
                commonVersion = NetManager.Instance().systemConfigData.common_source_version;
                RealDownloadAssetBundle(bundleName, delegate (bool a) {
                    if (a)
                    {
                        if (act != null)
                        {
                            act();
                        }
                    }
                    else
                    {
                        Debug.Log("资源下载失败");
                    }
                });
            }
            else
            {
                if(act != null)
                {
                    act();
                }
            }
        });
    }

    public delegate void ResourcesDownloadAction(bool successed);
    string commonRes = "_commonres";

    public void RealDownloadAssetBundle(string bundleName, ResourcesDownloadAction callback)
    {
        bStop = false;

        string commonLocalUrl = string.Format("{0}/{1}", GetCommonLoaclUrl(), commonRes);
        string localFilePath = string.Format("{0}/{1}", GetLocalUrl(), bundleName);

        if (!resAssetBundle && File.Exists(commonLocalUrl))
        {
            resAssetBundle = AssetBundle.LoadFromFile(commonLocalUrl);
            if(!resAssetBundle)
            {
                File.Delete(commonLocalUrl);
                File.Delete(localFilePath);
            }
        }

        if (File.Exists(localFilePath)) //若本地已存在资源
        {
            if (null == assetBundle)
            {
                assetBundle = AssetBundle.LoadFromFile(localFilePath);
            }
            else
            {
                bool bRepeat = false;

                string[] scenePaths = assetBundle.GetAllScenePaths();

                if (scenePaths.Length > 0)
                {
#if UNITY_IPHONE
                    string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0].Substring(0, scenePaths[0].Length - 6));            
#else
                    string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0]);
#endif

                    if (!string.IsNullOrEmpty(sceneName) && sceneName.ToLower() == bundleName)
                    {
                        bRepeat = true;

                        Debug.Log("Same asset bundle");
                    }
                }

                if (!bRepeat)
                {
                    assetBundle.Unload(true);

                    assetBundle = AssetBundle.LoadFromFile(localFilePath);
                }
            }

            if (assetBundle != null)
            {
                string[] scenePaths = assetBundle.GetAllScenePaths();
                if (scenePaths.Length > 0)
                {
#if UNITY_IPHONE
                    string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0].Substring(0, scenePaths[0].Length - 6));            
#else
                    string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0]);
#endif

                    if (!string.IsNullOrEmpty(sceneName))
                    {                        
                       if(null != callback)
                        {
                            callback(true);
                        }
                        return;   // we already hav this bundle
                    }
                }
            }

            assetBundle = null;

            File.Delete(localFilePath);

            ShowSyncDlg(bundleName, callback);
        }
        else
        {
            Debug.Log("File do not Exist on Disk, begin to download");

            ShowSyncDlg(bundleName, callback);
        }
    }

    void InitSyncDlg()
    {
        string strParentName = "";
        switch (SceneManager.GetActiveScene().name)
        {
            case "Login":
                strParentName = "/Canvas/UIRoot/PopWindow";
                break;
            case "Hall":
                strParentName = "/Canvas";
                break;
            case "Shop":
                strParentName = "/Canvas";
                break;

            default:
                break;
        }
        Transform trSyncDlg = GetSyncDlg(strParentName);

        syncDlg = trSyncDlg != null ? trSyncDlg.GetComponent<AssetBundleSyncDlg>() : null;
    }

    void ShowSyncDlg(string bundleName, ResourcesDownloadAction callback)
    {
        InitSyncDlg();

        if (syncDlg != null)
        {
            Debug.Log("ShowSyncDlg");

            StopAllCoroutines();
            StartCoroutine(StartDownload(bundleName, callback));
        }
    }
    
    Transform GetSyncDlg(string strParentName)
    {
        GameObject uiRoot = GameObject.Find(strParentName);

        if (uiRoot == null)
        {
            return null;
        }

        string strSyncName = "AssetBundleSync";
        Transform syncDlg = uiRoot.transform.Find(strSyncName);

        if (syncDlg == null)
        {
            GameObject goSyncDlg = Instantiate(Resources.Load("Prefabs/UI/AssetBundleSync") as GameObject);
            goSyncDlg.transform.SetParent(uiRoot.transform, false);
            goSyncDlg.transform.SetSiblingIndex(6000);
            goSyncDlg.name = strSyncName;
            goSyncDlg.SetActive(true);
            
            syncDlg = goSyncDlg.transform;
        }
        else
        {
            syncDlg.gameObject.SetActive(true);
        }

        return syncDlg;
    }

    //检查中文Key还是用bundle的自有hash
    void CheckHash(string bundleName)
    {
        Hash128 sceneHash;
        AssetBundleManifest manifest  = assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        sceneHash = manifest.GetAssetBundleHash (bundleName);
        Debug.Log ("hash : " + sceneHash.ToString ());
    }
    WaitForSeconds wait = new WaitForSeconds(0.1f);

    IEnumerator StartDownload(string bundleName, ResourcesDownloadAction callback, bool bCloseSyncDlg = true)
    {
        yield return StartCoroutine(DownloadCommonRes(string.Format("{0}/{1}", GetBundleUrl(commonVersion), commonRes), commonRes));

        yield return StartCoroutine(DownLoadAssetAndScene(string.Format("{0}/{1}", GetBundleUrl(numVersion), bundleName), bundleName, callback, bCloseSyncDlg));
    }

    IEnumerator DownloadCommonRes(string path, string bundleName)
    {
        if (!resAssetBundle)
        {
            string chineseName = GetGameChineseNameByLowercase(bundleName);
            WWW asset = new WWW(path);
            while (!asset.isDone)
            {
                if (bStop)
                {
                    asset.Dispose();
                    yield break;
                }

                if (syncDlg != null)
                {
                    syncDlg.RefreshProgress(string.Format("下载 {0}...", chineseName), asset.progress);
                }
                yield return wait;
            }

            if (string.IsNullOrEmpty(asset.error))
            {
                if (syncDlg != null)
                {
                    syncDlg.RefreshProgress(string.Format("{0}下载完成...", chineseName), 1.0f);
                }

                resAssetBundle = asset.assetBundle;
                if (null != resAssetBundle)
                {                    
                    SaveAsset2LocalFile(GetCommonLoaclUrl(), bundleName, asset.bytes, asset.bytes.Length);
                }
            }
            else
            {
                if (syncDlg != null)
                {
                    syncDlg.RefreshProgress(string.Format("{0}: {1}", asset.error, numVersion), 0.0f);
                }
            }

            asset.Dispose();
        }
    }

    IEnumerator DownLoadAssetAndScene(string path, string bundleName, ResourcesDownloadAction callback, bool bCloseSyncDlg)
    {
        string chineseName = GetGameChineseNameByLowercase(bundleName);
        WWW asset = new WWW(path);
        while (!asset.isDone)
        {
            if (bStop)
            {
                asset.Dispose();
                yield break;
            }

            if (syncDlg != null)
            {
                syncDlg.RefreshProgress(string.Format("下载 {0}...", chineseName), asset.progress);
            }
            yield return wait;
        }

        if (string.IsNullOrEmpty(asset.error))
        {
            if (syncDlg != null)
            {
                syncDlg.RefreshProgress(string.Format("{0}下载完成...", chineseName), 1.0f);
            }
                        
            if(assetBundle)
            {
                assetBundle.Unload(true);
            }

            assetBundle = asset.assetBundle;
            if (null != assetBundle)
            {
                SaveAsset2LocalFile(GetLocalUrl(), bundleName, asset.bytes, asset.bytes.Length);

                string[] scenePaths = assetBundle.GetAllScenePaths();
                if (scenePaths.Length > 0)
                {
#if UNITY_IPHONE
                    string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0].Substring(0, scenePaths[0].Length - 6));       
#else 
                    string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0]);
#endif
                    if (!string.IsNullOrEmpty(sceneName))
                    {
                        if (callback != null)
                        {
                            callback(true);
                        }

                        if (null != syncDlg && bCloseSyncDlg)
                        {                           
                            syncDlg.gameObject.SetActive(false);
                        }
                    }
                }
            } 
        }
        else
        {
            if (syncDlg != null)
            {
                syncDlg.RefreshProgress(string.Format("{0}: {1}", asset.error, numVersion), 0.0f);
            }

            if (null != syncDlg && bCloseSyncDlg)
            {
                syncDlg.gameObject.SetActive(false);
            }

            if (callback != null)
            {
                callback(false);
            }
        }

        asset.Dispose();
    }

    //保存到本地
    private void SaveAsset2LocalFile(string path, string fileName, byte[] info, int length)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        FileInfo file = new FileInfo(path + "/" + fileName);
        if (file.Exists)
        {
            file.Delete();
        }
        FileStream fileStream = file.Create();
        fileStream.Write(info, 0, length);
        fileStream.Flush();
        fileStream.Close();
        fileStream.Dispose();
    }

    public string GetGameChineseNameByLowercase(string lowercaseName)
    {
        if(lowercaseName == commonRes)
        {
            return "公共资源";
        }

        for (GameType i = GameType.Carcassonne; i < GameType.Max; ++i)
        {
            if(i.ToString().ToLower() == lowercaseName)
            {
                return CommonFunc.GetGameChineseName((int)i);
            }
        }
        return "";
    }

    /// <summary>
    /// 提前下拉资源
    /// </summary>
    /// <param name="sceneNameList"></param>
    public void GetNeedDownload(List<string> sceneNameList, List<int> sourceVersionList, ref  List<string> emptyList, ref List<int> emptySourceVersionList)
    {
        commonVersion = NetManager.Instance().systemConfigData.common_source_version;
        string commonLocalUrl = string.Format("{0}/{1}", GetCommonLoaclUrl(), commonRes);
        if (!resAssetBundle && File.Exists(commonLocalUrl))
        {
            resAssetBundle = AssetBundle.LoadFromFile(commonLocalUrl);
            if (!resAssetBundle)
            {
                File.Delete(commonLocalUrl);

                for (int i = 0; i < sceneNameList.Count; i++)
                {
                    emptyList.Add(sceneNameList[i]);
                    emptySourceVersionList.Add(sourceVersionList[i]);
                    numVersion = sourceVersionList[i];
                    File.Delete(string.Format("{0}/{1}", GetLocalUrl(), sceneNameList[i]));
                }

                return;
            }
        }

        for (int i = 0; i < sceneNameList.Count; i++)
        {
            numVersion = sourceVersionList[i];
            string localFilePath = string.Format("{0}/{1}", GetLocalUrl(), sceneNameList[i]);
            if (!File.Exists(localFilePath)) //若本地已存在同一个资源就跳过
            {
                emptyList.Add(sceneNameList[i]);
                emptySourceVersionList.Add(sourceVersionList[i]);
            }
        }
    }

    public void DownloadAssetBundleList(List<string> sceneNameList,List<int> bundleVersionList, GameObject match)
    {
        bStop = false;
        goMatch = match;
        InitSyncDlg();

        if (syncDlg != null)
        {
            StopAllCoroutines();
            StartCoroutine(DownloadListInLoop(sceneNameList, bundleVersionList));
        }
    }

    IEnumerator DownloadListInLoop(List<string> bundleNameList, List<int> bundleVersionList)
    {
        for (int i = 0; i < bundleNameList.Count; i++)
        {
            numVersion = bundleVersionList[i];
            yield return StartCoroutine(StartDownload(bundleNameList[i], null, i == bundleNameList.Count - 1));
        }
        if(null!= goMatch)
        {
            goMatch.SetActive(true);
        }
    }
}
