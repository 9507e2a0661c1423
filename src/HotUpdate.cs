/*
 * Downloads a config asset bundle and a version text from a hot-update server, keeps both under a
 * local "v1.0" folder, then passes the bundle's assets to Main.Instance.ConfigMgr and calls
 * Main.Instance.DelayStart. UpdateConfig is a coroutine: it reads the cached version, fetches the
 * server version, and downloads the bundle only when the two texts differ. Otherwise it loads the
 * cached bundle. The singleton holds the success flag, so a later run after a successful download
 * does nothing.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;


public class HotUpdate
{
    private static HotUpdate _instance;
    public static HotUpdate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HotUpdate();
            }
            return _instance;
        }

    }

    /// <summary>
    /// Set only after a downloaded bundle is saved and loaded. Once true, UpdateConfig skips all
    /// network work and does not call DelayStart again.
    /// </summary>
    private bool getDataFromNetSuccess = false;
    public HotUpdate() { }

    public IEnumerator UpdateConfig()
    {
        string projectName = "/MergeSpore";
        string platformStr = string.Empty;
        string directoryPath = string.Empty;
        string downABPath = string.Empty;
        string downVerPath = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            platformStr = "/Android";
            directoryPath = Application.persistentDataPath + "/v1.0";
            downABPath = directoryPath + "/config";
            downVerPath = directoryPath + "/version.txt";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformStr = "/iOS";
            directoryPath = Application.persistentDataPath + "/v1.0";
            downABPath = directoryPath + "/config";
            downVerPath = directoryPath + "/version.txt";
        }
        else if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            platformStr = "/Android";
            directoryPath = Application.dataPath + "/v1.0";
            downABPath = directoryPath + "/config";
            downVerPath = directoryPath + "/version.txt";
        }

        // For example, HotUpdateURL + "/MergeSpore/Android/config".
        string abNetURL = Main.Instance.ConfigMgr.GetConfig<GameInfo>().HotUpdateURL + projectName + platformStr + "/config";
        string verNetURL = Main.Instance.ConfigMgr.GetConfig<GameInfo>().HotUpdateURL + projectName + platformStr + "/version.txt";

        #region 检测版本号

        string localVerTxt = string.Empty;
        if (File.Exists(downVerPath))
        {
            StreamReader sr = new StreamReader(downVerPath);
            localVerTxt = sr.ReadToEnd();
            sr.Close();
            // Invariant culture makes "1.5" parse the same in every locale. A cached "1.5" sets
            // isVerSwitch, while "2.0" or unparsable text leaves it unchanged.
            if (localVerTxt != string.Empty && float.TryParse(localVerTxt, NumberStyles.Float, CultureInfo.InvariantCulture, out float localVer) && localVer < 2f)
            {
                Main.Instance.isVerSwitch = true;
            }
        }

        #endregion

        if (!getDataFromNetSuccess)
        {
            WWW ver = new WWW(verNetURL);
            yield return ver;
            if (string.IsNullOrEmpty(ver.error) && ver.isDone)
            {
                // The texts are compared as strings, not as numbers, so any difference, even
                // whitespace, triggers a download.
                if (localVerTxt != ver.text)
                {
                    if (!File.Exists(downVerPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                    }
                    WWW netABW = new WWW(abNetURL);
                    yield return netABW;
                    if (string.IsNullOrEmpty(netABW.error) && netABW.isDone)//下载成功且ab包数据加载完毕
                    {
                        // The bundle is written before the version file. If the bundle download
                        // fails, the old version stays and the next run tries again.
                        File.WriteAllBytes(downABPath, netABW.bytes);
                        File.WriteAllBytes(downVerPath, ver.bytes);
                        UnityEngine.Object[] netObjs = netABW.assetBundle.LoadAllAssets();
                        getDataFromNetSuccess = true;
                        Main.Instance.ConfigMgr.init(netObjs);
                        // Unload(true) also destroys the objects loaded from the bundle.
                        netABW.assetBundle.Unload(true);
                    }
                    netABW.Dispose();
                }
                else if (File.Exists(downABPath))
                {
                    AssetBundle latestLocalAB = AssetBundle.LoadFromFile(downABPath);
                    Main.Instance.ConfigMgr.init(latestLocalAB.LoadAllAssets());
                    latestLocalAB.Unload(true);
                }
            }
            else if (File.Exists(downABPath))
            {
                AssetBundle latestLocalAB = AssetBundle.LoadFromFile(downABPath);
                Main.Instance.ConfigMgr.init(latestLocalAB.LoadAllAssets());
                latestLocalAB.Unload(true);
            }
            ver.Dispose();
            // Runs whether or not any config was loaded.
            Main.Instance.DelayStart(); 
        }

    }

}
