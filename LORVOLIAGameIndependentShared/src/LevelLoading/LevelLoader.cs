/*
 * Loads Unity scenes asynchronously, optionally from scene asset bundles fetched with WWW from
 * disk or an HTTP host. A full load first swaps to a preload scene through StartLoadScene.
 * OnLevelWasLoaded then starts FakeWaitForAdditiveLoad, which, once a loading scene is up, drops
 * the cached bundles and calls DoLoadScene. DoLoadScene either starts a bundle download, whose
 * coroutine caches the bundle and calls SceneDownloadComplete to begin the additive load, or loads
 * additively at once. Update polls the running AsyncOperation and fires the overridable completion
 * hook when it is done, with the pending name in msSceneLoading and the current operation tying
 * these steps together.
 */
using System.IO;
using System;

using System.Collections;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;

namespace LORVOLIA.GameIndependent.Shared.LevelLoading
{
    /// <summary>
    /// Subclasses hook in through TriggerEventForSceneLoadStart, TriggerEventForSceneLoadComplete,
    /// UpdateDuringLoad and StartSceneBundleDownload, the virtual members of this class.
    /// </summary>
    public class LevelLoader : MonoBehaviour
    {
        protected EventSystem.ActionEventArgs mEventArgs;
        protected readonly float LOAD_WAIT_TIME = 0.1f;
        private string msSceneBundleHostServer = "192.168.0.47";
        /// <summary>
        /// Downloaded bundles keyed by scene name; DoLoadScene skips the download when the key is
        /// present, and FakeWaitForAdditiveLoad unloads and clears all of them before each deferred
        /// load.
        /// </summary>
        protected Dictionary<string, AssetBundle> maSceneBundles = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Non-null while an additive load runs; isLevelLoading reports this, and Update clears it
        /// once the operation is done with progress 1.
        /// </summary>
        protected AsyncOperation mLoadLevelSyncOp = null;
        protected WWW mDownload = null;
        /// <summary>
        /// Reset to false at each load start; changeAsset fires the completion hook only while it
        /// is true.
        /// </summary>
        private bool mbSceneLoadFinished = false;
        /// <summary>
        /// Set when DoLoadScene hands off to a download; SceneDownloadComplete starts the additive
        /// load only while it is set.
        /// </summary>
        private bool mbWaitingForDownload = false;
        protected float mfDownloadProgress = 0;
        protected float mfLoadingProgress = 0;
        private int mEventTypeToTriggerBeforeLoad = -1;
        private int mEventTypeToTriggerAfterLoad = -1;
        /// <summary>
        /// Name of the scene still waiting to be loaded additively; empty means nothing is pending,
        /// and DoLoadScene and the base completion hook clear it.
        /// </summary>
        protected string msSceneLoading = "";
        private Lv mLoadingScreenMessage = null;
        private int mLoadedSceneTemplateID;

        private readonly string msDefaultSceneBundleLocation = "SceneBundles/";
        /// <summary>
        /// Searched in order before the editor paths and the default location; relative entries are
        /// resolved under Application.dataPath.
        /// </summary>
        public string[] AdditionalSceneBundleLocations = new string[0];
        /// <summary>
        /// Tried only when running in the Windows editor and no additional location held the
        /// bundle.
        /// </summary>
        public string[] EditorPathsToSceneBundles = new string[] { "Shared/Assets/SceneBundles/" };

        public float LoadingProgress
        {
            get { return mfLoadingProgress; }
            set
            {
                DebugLog.DebugLog.Verbose("Loading Progress: " + value);
                mfLoadingProgress = value;
            }
        }

        public int EventTypeToTriggerBeforeLoad
        {
            get { return mEventTypeToTriggerBeforeLoad; }
            set { mEventTypeToTriggerBeforeLoad = value; }
        }
        public int EventTypeToTriggerAfterLoad
        {
            get { return mEventTypeToTriggerAfterLoad; }
            set { mEventTypeToTriggerAfterLoad = value; }
        }
        public EventSystem.ActionEventArgs EventArgs
        {
            get { return mEventArgs; }
            set { mEventArgs = value; }
        }

        public int LoadSceneTemplateID
        {
            get { return mLoadedSceneTemplateID; }
            set { mLoadedSceneTemplateID = value; }
        }

        public bool isLevelLoading()
        {
            return (mLoadLevelSyncOp != null);
        }

        public string SceneLoading
        {
            get { return msSceneLoading; }
        }

        public Lv LoadingScreenMessage
        {
            // Read-once: returns the message given to StartLoadScene and clears it, so a second
            // read gets null until the next load sets a new one.
            get
            {
                Lv temp = mLoadingScreenMessage;
                mLoadingScreenMessage = null;

                return temp;
            }
        }

        public string DefaultSceneBundleLocation
        {
            get { return msDefaultSceneBundleLocation; }
        }


        public void Initialise()
        {
        }

        public void StartAdditiveSceneLoad(string sSceneName, bool Download)
        {
            // Returns early only when no level is loading, the requested name is empty and the
            // current level's name is not empty; any non-empty name goes ahead.
            if (!Application.isLoadingLevel && (sSceneName == "") && (sSceneName != Application.loadedLevelName))
            {
                return;
            }

            TriggerEventForSceneLoadStart();

            msSceneLoading = sSceneName;
            mbSceneLoadFinished = false;

            mLoadLevelSyncOp = null;
            DebugLog.DebugLog.Info("Additively Loading scene: " + sSceneName);
            // Unlike StartLoadScene, no preload scene is shown and no message is stored; the load
            // or download begins at once.
            DoLoadScene(Download);
        }

        public void StartLoadScene(string sSceneName, bool withFade, bool Download)
        {
            StartLoadScene(sSceneName, withFade, Download, null);
        }
        public void StartLoadScene(string sSceneName, bool withFade, bool Download, Lv message)
        {
            // These overloads go through the "Standard_loading" preload scene, one of the two
            // scene names FakeWaitForAdditiveLoad accepts before it starts the real load.
            StartLoadScene("Standard_loading", sSceneName, withFade, Download, message);
        }

        public void StartLoadScene(string sPreloadScene, string sSceneName, bool withFade, bool Download)
        {
            StartLoadScene(sPreloadScene, sSceneName, withFade, Download, null);
        }
        public void StartLoadScene(string sPreloadScene, string sSceneName, bool withFade, bool Download, Lv message)
        {
            if (!Application.isLoadingLevel && (sSceneName == "") && (sSceneName != Application.loadedLevelName))
            {
                return;
            }

            TriggerEventForSceneLoadStart();

            msSceneLoading = sSceneName;
            mbSceneLoadFinished = false;

            mLoadLevelSyncOp = null;
            mLoadingScreenMessage = message;

            DebugLog.DebugLog.Info("Loading scene: " + sSceneName + ", Pre-Loading: " + sPreloadScene);
            // Only the preload scene is loaded here; the target stays in msSceneLoading and is
            // loaded additively from FakeWaitForAdditiveLoad after OnLevelWasLoaded fires.
            Application.LoadLevelAsync(sPreloadScene);
        }

        public void DoLoadScene(bool Download)
        {
            // With Download set and no cached bundle, the load is deferred to the download path,
            // which resumes through SceneDownloadComplete; msSceneLoading is kept so that call can
            // match the name.
            if (Download && !maSceneBundles.ContainsKey(msSceneLoading))
            {
                mbWaitingForDownload = true;
                StartSceneBundleDownload(msSceneLoading);
                return;
            }

            mbWaitingForDownload = false;
            mLoadLevelSyncOp = Application.LoadLevelAdditiveAsync(msSceneLoading);
            StartCoroutine(LoadLevelAsyncWithProgress(mLoadLevelSyncOp, msSceneLoading));
            // Cleared after the load starts so a later OnLevelWasLoaded does not start the same
            // scene again.
            msSceneLoading = "";
        }

        public IEnumerator LoadLevelAsyncWithProgress(AsyncOperation asyncOp, string sSceneName)
        {
            // Waits one frame before touching the operation and another after raising the
            // background loading priority, then polls progress once per frame until done.
            yield return 0;

            if (asyncOp == null)
            {
                DebugLog.DebugLog.Warn("SceneLoader::LoadLevelAsyncWithProgress: Level load asyncOp is null - Scene name: " + sSceneName);
                yield break;
            }

            Application.backgroundLoadingPriority = ThreadPriority.Normal;

            yield return 0;


            while (asyncOp != null && !asyncOp.isDone)
            {
                LoadingProgress = asyncOp.progress;
                UpdateDuringLoad();
                yield return 0;
            }

            DebugLog.DebugLog.Info("Finished level load of " + sSceneName);
        }
        /// <summary>
        /// Called each frame while a load is in progress, from both this coroutine and Update, so
        /// an override can run twice in one frame.
        /// </summary>
        protected virtual void UpdateDuringLoad() { }

        public virtual void StartSceneBundleDownload(string sSceneName)
        {
            string file = sSceneName + ".scenebundle";
            string path = "";
            bool bFileExists = false;
            string sLocation;
            Uri fileURI;
            // Each candidate becomes a Uri so File.Exists can test its LocalPath; the first hit
            // wins and its path is kept for the download.
            foreach (string loc in AdditionalSceneBundleLocations)
            {
                sLocation = loc;
                path = GetSceneBundlePath(sLocation, file);
                fileURI = new Uri(path);

                // For web player http paths LocalPath is not a file on disk, so only the default
                // location is tried, and it is downloaded without a check.
                if (File.Exists(fileURI.LocalPath))
                {
                    bFileExists = true;
                    break;
                }
            }
            if (!bFileExists && Application.platform == RuntimePlatform.WindowsEditor)
            {
                foreach (string loc in EditorPathsToSceneBundles)
                {
                    sLocation = loc;
                    path = GetSceneBundlePath(sLocation, file);
                    fileURI = new Uri(path);

                    if (File.Exists(fileURI.LocalPath))
                    {
                        bFileExists = true;
                        break;
                    }
                }
            }
            if (!bFileExists)
            {
                // Fallback to the default folder: a non-file URI, such as the web player's http
                // path, counts as present without a check, while a file URI must exist on disk.
                path = GetSceneBundlePath(msDefaultSceneBundleLocation, file);
                fileURI = new Uri(path);

                bFileExists = !fileURI.IsFile || File.Exists(fileURI.LocalPath);
            }

            if (bFileExists)
            {
                DebugLog.DebugLog.Info("Load " + path);
                DebugLog.DebugLog.Debug("RuntimePlatform = " + Application.platform);
                // The WWW is kept in mDownload, where Update reads its progress and
                // DownloadSceneBundle waits on it.
                mDownload = new WWW(@path);
                StartCoroutine(DownloadSceneBundle(sSceneName));
            }
            else
            {
                DebugLog.DebugLog.Error("Scene " + file + " not found! Cannot load scene!");
            }
        }

        private string GetSceneBundlePath(string path, string sceneName)
        {
            string sLocation = "";

            if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
            {
                sLocation = "http://" + msSceneBundleHostServer + "/" + path;
            }
            else
            {
                sLocation = "file://";
                if (!Path.IsPathRooted(path))
                {
                    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
                    {
                        // sLocation is already correct: the absolute dataPath follows "file://" with no host.
                    }
                    sLocation = sLocation + Application.dataPath + "/";
                }
                sLocation += path;
            }

            // A slash is inserted only when the location lacks a trailing one, so "a" and "a/"
            // both yield "a/Town.scenebundle".
            return sLocation = sLocation + (sLocation.EndsWith("/") ? sceneName : "/" + sceneName);
        }

        public IEnumerator DownloadSceneBundle(string sSceneName)
        {
            yield return 0;

            // Yielding the WWW suspends the coroutine until the request finishes.
            while (!mDownload.isDone)
            {
                yield return mDownload;
            }

            // A download with no asset bundle ends here without calling SceneDownloadComplete, so
            // the pending load is not started; a name already cached keeps its first bundle.
            if (mDownload.isDone && mDownload.assetBundle != null)
            {
                if (!maSceneBundles.ContainsKey(sSceneName))
                {
                    maSceneBundles.Add(sSceneName, mDownload.assetBundle);
                }
                SceneDownloadComplete(sSceneName);
            }
        }

        protected void Update()
        {
            // Download progress is mirrored each frame while a WWW is held.
            if (mDownload != null)
            {
                mfDownloadProgress = mDownload.progress;
            }

            if (mLoadLevelSyncOp != null)
            {
                LoadingProgress = mLoadLevelSyncOp.progress;
                UpdateDuringLoad();

                // Completion needs both isDone and progress of exactly 1; clearing the operation
                // here is what makes isLevelLoading return false.
                if (mLoadLevelSyncOp.isDone && mfLoadingProgress == 1.0f)
                {
                    mLoadLevelSyncOp = null;
                    mDownload = null;
                    TriggerEventForSceneLoadComplete();
                }
            }
        }

        // This is used by the asset streaming system to inform us of a new asset being streamed in!
        // We use it to get the level environments!
        public bool changeAsset(int iKey, UnityEngine.Object newObject)
        {
            if (newObject == null)
            {
                DebugLog.DebugLog.Warn("Warning: Asset request for ID " + iKey + " returned a null object.");
            }
            // Only the asset whose key equals LoadSceneTemplateID is handled; the cast throws if a
            // non-null object is not a GameObject, and a matched object is destroyed at once. The
            // method returns true in every case.
            if (iKey == mLoadedSceneTemplateID)
            {
                GameObject go = (GameObject)newObject;
                if (go == null)
                {
                    DebugLog.DebugLog.Warn("Warning: Map asset bundle is borked or none existant!");
                }
                else
                {
                    Destroy(newObject);
                    if (mbSceneLoadFinished)
                    {
                        TriggerEventForSceneLoadComplete();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The base version clears the pending scene name; an override that skips this leaves
        /// FakeWaitForAdditiveLoad able to load that scene again on the next level load.
        /// </summary>
        protected virtual void TriggerEventForSceneLoadComplete()
        {
            // Clear Scene!
            msSceneLoading = "";
        }

        protected virtual void TriggerEventForSceneLoadStart()
        {
        }

        protected void SceneDownloadComplete(string sSceneName)
        {
            // Ignored unless the finished bundle is still the pending scene and DoLoadScene is
            // waiting on it, so a stale download does not start a load.
            if (msSceneLoading == sSceneName)
            {
                if (mbWaitingForDownload)
                {
                    // Drops the WWW before the additive load starts; the bundle itself stays
                    // referenced in maSceneBundles.
                    using (WWW loadedAsset = mDownload)
                    {
                        mDownload = null;
                        loadedAsset.Dispose();
                    }
                    mbWaitingForDownload = false;
                    // Same start as DoLoadScene's direct path, but msSceneLoading stays set here
                    // until the completion hook clears it.
                    mLoadLevelSyncOp = Application.LoadLevelAdditiveAsync(sSceneName);
                    StartCoroutine(LoadLevelAsyncWithProgress(mLoadLevelSyncOp, sSceneName));
                }
            }
        }

        void OnLevelWasLoaded(int levelID)
        {
            // A disabled loader does not react to level loads.
            if (enabled == false)
            {
                return;
            }
            StartCoroutine(FakeWaitForAdditiveLoad(LOAD_WAIT_TIME));
        }

        /// <summary>
        /// Runs after every level load; unused assets are unloaded and a garbage collection is
        /// forced whether or not a pending load was started.
        /// </summary>
        IEnumerator FakeWaitForAdditiveLoad(float waitTime)
        {
            yield return 0;

            // Only a pending scene is loaded, once either loading scene is up.
            if ((msSceneLoading != "") && (Application.loadedLevelName == "Standard_loading" || Application.loadedLevelName == "Track_Loading"))
            {
                // Unload(true) also destroys objects loaded from each bundle; because the cache is
                // emptied here, the DoLoadScene(true) call below always downloads the bundle anew.
                foreach (var item in maSceneBundles.Values)
                {
                    if (item != null)
                    {
                        item.Unload(true);
                    }
                }
                maSceneBundles.Clear();
                DebugLog.DebugLog.Verbose("Beep");
                DebugLog.DebugLog.Info("Finsihed Level Load: " + Application.loadedLevelName);
                DebugLog.DebugLog.Info("Loading Level additively: " + msSceneLoading);
                DoLoadScene(true);
            }
            // Start unloading unused assets!
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
