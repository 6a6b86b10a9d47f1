/*
 * Keeps a catalogue on disk of tagged resources, each living in Unity's Resources, in a local file
 * or at a URL, and loads them on request with use counts. A lazily created singleton reads the
 * catalogue, queues every URL entry for download and, unless caching is on demand only, starts
 * downloading. Downloads run one at a time from the head of a queue ordered by try count. A
 * finished texture download is saved as a PNG and its entry becomes a local file. Loads report
 * through the two static events, and every successful load or lookup needs one matching release.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PM.Utils;

/*
 * PMNewResourceManager
 * This class is responsible for handling resources in PM Framework
 * Resources can be taken from Unity resources, Internet or from file
 * Textures downloaded from Internet or added as objects are saved to files in the resources directory
 * Usage:
 * 
 * void PMNewResourceManager.ResourceLoadedEvent(UnityEngine.Object obj, string tag)
 * A message sent when separate resource loaded successfuly
 * 
 * void PMNewResourceManager.FailToLoadResourceEvent(string tag)
 * A message sent when a resource failed to load
 * 
 * void PMNewResourceManager.AddResourceFromUnity(PMNResourceType type, string tag, string resourcePath)
 * Add resource with tag from Unity resources, resourcePath is the path used by Resources.Load
 * 
 * void PMNewResourceManager.AddResourceFromInternet(PMNResourceType type, string tag, string url, bool reloadIfExist)
 * Add resource from Internet. Resource will be loaded not at once. PM will save it in destination directory and load
 * 
 * void PMNewResourceManager.AddResourceAsObject(PMNResourceType type, string tag, UnityEngine.Object obj);
 * Add resource as Unity object, e.g. AddResourceAsObject(PMNResourceType.texture, "logo", new Texture2D(250,250));
 * Only textures are supported
 * 
 * void PMNewResourceManager.DeleteResource(string tag) 
 * Delete resources with choosen tag and reset setting for that resource. File related to resource will be deleted
 * 
 * bool PMNewResourceManager.ChacheOnlyOnDemand 
 * Property responsible for control resources caching. Disabling it will cause PM to cache all resources added by "AddResourceFromInternet" method.
 * 
 * void PMNewResourceManager.LoadResource(string tag, bool useFIFO)
 * Load resource. Settings for this resource must exist in PM Manager. Use message like PMNewResourceManager.ResourceLoadedEvent(UnityEngine.Object obj, string tag) to get loaded resource
 * 
 * void PMNewResourceManager.ReleaseResource(string tag)
 * Release loaded resource. It is unloaded when nobody uses it
 */

public class PMNewResourceManager : MonoBehaviour 
{
    /// <summary>
    /// Counted in frames, not milliseconds: Update tries the next cache after more than this many
    /// frames, which at 60 frames per second is about five and a half minutes.
    /// </summary>
    private const int WAIT_BEFORE_NEXT_CACHE = 20000;

    /// <summary>
    /// Catalogue of tags plus the on-demand flag; each change to it is written back to disk by
    /// SerializeInfo.
    /// </summary>
    private PMResources.PMResourcesInfo resourcesInfo;
    /// <summary>
    /// Tags waiting to download, head first. The queue methods create it lazily, so it stays null
    /// until something is queued, and numberOfTry is created alongside it.
    /// </summary>
    private List<string> cachingQueue;
    /// <summary>
    /// Failed-try count for each queued tag, used to order the queue; a tag's entry is removed when
    /// DownloadNextResource pops it.
    /// </summary>
    private Dictionary<string, int> numberOfTry;
    private int frameCounter;
    /// <summary>
    /// Set for the whole life of a DownloadResource coroutine so DownloadNextResource never starts
    /// a second download.
    /// </summary>
    private bool downloadingInProgress;
    /// <summary>
    /// Tag of the running download; IsResourceInUse treats this tag as free so the finished
    /// download can replace its own catalogue entry.
    /// </summary>
    private string downloadingResource;

    /// <summary>
    /// Objects currently handed out, by tag. loadedResourcesSemafor holds how many users each has,
    /// and the two dictionaries always gain and lose a tag together.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> loadedResources;
    private Dictionary<string, int> loadedResourcesSemafor;

    // Loading resources by demand flags
    private HashSet<string> loadingByDemand;

    /// <summary>
    /// Static, so subscribers need no instance. For an already loaded tag it fires before
    /// LoadResource returns; for files and downloads it fires later from a coroutine.
    /// </summary>
    public static event PMNAction<UnityEngine.Object, string> ResourceLoadedEvent;
	public static event PMNAction<string> FailToLoadResourceEvent;
	
	/// <summary>
	/// Raising an event with no subscribers would throw, hence the null check here and in
	/// OnFailToLoadResource.
	/// </summary>
	private static void OnResourceLoaded(UnityEngine.Object obj, string tag)
	{
		if (ResourceLoadedEvent != null) {
			ResourceLoadedEvent(obj, tag);
        }
    }
	
	private static void OnFailToLoadResource(string tag)
	{
		if (FailToLoadResourceEvent != null) {
			FailToLoadResourceEvent(tag);
        }
    }

    private static PMNewResourceManager instance;
    /// <summary>
    /// First access builds the singleton and decides where it lives: under the PluginManager object
    /// if one exists, otherwise kept across scene loads.
    /// </summary>
    private static PMNewResourceManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("PMNewResourceManager");
                instance = go.AddComponent<PMNewResourceManager>();
                PluginManager pm = (PluginManager) FindObjectOfType(typeof (PluginManager));
                if (pm != null)
                    go.transform.parent = pm.transform;
                else
                    DontDestroyOnLoad(go);

                // Reset dynamically created objects
                instance.loadedResources = new Dictionary<string, UnityEngine.Object>();
                instance.loadedResourcesSemafor = new Dictionary<string, int>();

                // Find resource path
                resourcesPath = instance.GetResourcesDirectoryPath();
                
                // Init flags
                instance.loadingByDemand = new HashSet<string>();

                if (File.Exists(resourcesPath + "/resourcesInfo"))
                {
                    // If reading fails, DeserializeInfo swaps in an empty catalogue with on-demand
                    // caching off and starts caching itself, so the loop below finds no URL
                    // entries.
                    instance.DeserializeInfo();

                    // Cache resources in server
                    foreach (string key in instance.resourcesInfo.resources.Keys)
                        if (instance.resourcesInfo.resources[key].place == PMNResourcePlace.url)
                            instance.AddToCachingQueue(key);

                    // Start automatic caching if needed
                    if (!instance.resourcesInfo.cacheOnlyOnDemand)
                        instance.StartAutomaticCaching();

                }
                else
                {
                    // No catalogue file yet: start empty with on-demand caching;
                    // StartAutomaticCaching does nothing here because the queue is still null.
                    instance.resourcesInfo = new PMResources.PMResourcesInfo();
                    instance.resourcesInfo.resources = new Dictionary<string, PMResources.PMResource>();
                    instance.resourcesInfo.cacheOnlyOnDemand = true;
                    instance.StartAutomaticCaching();
                }
            }

            return instance;
        }
    }

    // Wrap
    
    public static void AddResourceFromUnity(PMNResourceType type, string tag, string resourcePath)
    {
        // Every public static entry point goes through Instance, so the first call to any of them
        // builds the singleton and reads the catalogue.
        Instance.addResource(type, tag, resourcePath);
    }
    
    public static void AddResourceFromInternet(PMNResourceType type, string tag, string url, bool reloadIfExist)
    {
        Instance.addResource(type, tag, url, reloadIfExist);
    }
    
    public static void AddResourceAsObject(PMNResourceType type, string tag, UnityEngine.Object obj)
    {
        Instance.addResource(type, tag, obj);
    }

    public static bool IsReourceExist(string tag)
    {
        return Instance.isReourceExist(tag);
    }
    
    public static void DeleteResource(string tag)
    {
        Instance.deleteResource(tag);
    }

    public static bool ChacheOnlyOnDemand
    {
        get
        {
            return Instance.resourcesInfo.cacheOnlyOnDemand;
        }

        set
        {
            // The flag is saved before caching restarts; turning it off starts the head of the
            // queue downloading at once unless a download is already running.
            Instance.resourcesInfo.cacheOnlyOnDemand = value;
            Instance.SerializeInfo();
            if (value)
                Instance.StopAutomaticCaching();
            else
                Instance.StartAutomaticCaching();
        }
    }

    public static void ReleaseResource(string tag)
    {
        Instance.releaseResource(tag);
    }

    public static bool IsResourceLoaded(string tag)
    {
        return Instance.isResourceLoaded(tag);
    }

    /// <summary>
    /// Synchronous: succeeds only for a tag already loaded or one in Unity's Resources, and each
    /// success counts as a use that needs a ReleaseResource.
    /// </summary>
    public static bool TryGetLoadedResource(string tag, out UnityEngine.Object obj)
    {
        return Instance.tryGetLoadedResource(tag, out obj);
    }

    /// <summary>
    /// Asynchronous: the result arrives through ResourceLoadedEvent or FailToLoadResourceEvent, and
    /// useFIFO only matters for URL entries.
    /// </summary>
    public static void LoadResource(string tag, bool useFIFO = false)
    {
        Instance.loadResource(tag, useFIFO);
    }
    
    // Methods

    void addResource(PMNResourceType type, string tag, string resourcePath)
    {
        // A tag whose object is handed out cannot be replaced; the call is dropped with only a
        // debug log.
        if (isReourceExist(tag) && IsResourceInUse(tag))
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, ADDING RESOURCE IMPOSSIBLE");
            return;
        }

        // Create and fill resource structure
        PMResources.PMResource resource = new PMResources.PMResource();
        resource.path = resourcePath;
        resource.type = type;
        // For this place the path is the name given to Resources.Load, not a file path.
        resource.place = PMNResourcePlace.unity_resource;

        // Delete resource if resource already exist
        if (isReourceExist(tag))
            deleteResource(tag);

        // Add this resource to resources info and serialize them
        resourcesInfo.resources.Add(tag, resource);
        SerializeInfo();
    }

    void addResource(PMNResourceType type, string tag, string url, bool reloadIfExist)
    {
        if (isReourceExist(tag) && IsResourceInUse(tag))
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, ADDING RESOURCE IMPOSSIBLE");
            return;
        }

        // Delete resource if resource already exist
        if (isReourceExist(tag))
        {
            // A copy already downloaded (now a local file) is kept unless reloadIfExist is set; a
            // URL entry still pending, or any other kind of entry, is replaced.
            if (resourcesInfo.resources[tag].place == PMNResourcePlace.normal_file && !reloadIfExist)
            {
                if (PMLogger.DEBUG)
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS EXIST AND NO NEED TO DOWNLOAD HIM AGAIN");
                return;
            }
            else
            {
                deleteResource(tag);
            }
        }
        
        // Create and fill resource structure
        PMResources.PMResource resource = new PMResources.PMResource();
        resource.path = url;
        resource.type = type;
        resource.place = PMNResourcePlace.url;
        
        // Add this resourcese to resources info, add it to caching queue and serialize it
        resourcesInfo.resources.Add(tag, resource);
        // Queued with try count 0, so it lands right after the last queued tag that has no failed
        // tries.
        AddToCachingQueue(tag);
        // With automatic caching the download starts now, unless another download is running.
        if (!resourcesInfo.cacheOnlyOnDemand)
            DownloadNextResource();
        SerializeInfo();
    }
    
    void addResource(PMNResourceType type, string tag, UnityEngine.Object obj)
    {
        if (isReourceExist(tag) && IsResourceInUse(tag))
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, ADDING RESOURCE IMPOSSIBLE");
            return;
        }

        // Texture object
        if (obj is Texture2D)
        {
            // Create and fill resource structure
            PMResources.PMResource resource = new PMResources.PMResource();
            // Stored as the tag name with no extension under the resources directory; the texture
            // is written as PNG.
            resource.path = "/" + tag;
            resource.type = type;
            resource.place = PMNResourcePlace.normal_file;

            // Delete resource if resource already exist
            if (isReourceExist(tag))
                deleteResource(tag);

            // Save resource to file
            Texture2D tex = obj as Texture2D;
            // Written after the deletion above, since deleting an older local entry for this tag
            // removes the same file name.
            SaveTexToFile(tex, resourcesPath + resource.path);

            // Add this resource to resources info and serialize them
            resourcesInfo.resources.Add(tag, resource);
            SerializeInfo();
        }
            // Other objects are not supported
        else
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " HAVE TYPE THAT IS NOT RECOGINZED, PM WILL NOT ADD THIS RESOURCE");
        }
    }

    /**
     * Add PVR encoded texture
     */
    void addResourcePVR(string tag, byte[] bytes)
    {
        if (isReourceExist(tag) && IsResourceInUse(tag)) {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, ADDING RESOURCE IMPOSSIBLE");
            return;
        }
        
        // An empty byte array is refused; any other bytes are written as given under a .pvr name
        // and catalogued as a texture file.
        if (bytes.Length > 0) {
            // Create and fill resource structure
            PMResources.PMResource resource = new PMResources.PMResource();
            resource.path = "/" + tag + ".pvr";
            resource.type = PMNResourceType.texture;
            resource.place = PMNResourcePlace.normal_file;
            
            // Delete resource if resource already exist
            if (isReourceExist(tag))
                deleteResource(tag);
            
            // Save it to file
            System.IO.File.WriteAllBytes(resourcesPath + resource.path, bytes);
            
            // Add this resource to resources info and serialize them
            resourcesInfo.resources.Add(tag, resource);
            SerializeInfo();
        } else {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " HAVE TYPE THAT IS NOT RECOGINZED, PM WILL NOT ADD THIS RESOURCE");
        }
    }

    bool isReourceExist(string tag)
    {
        return resourcesInfo.resources.ContainsKey(tag);
    }
    
    void deleteResource(string tag)
    {
        if (!isReourceExist(tag)) {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS NOT EXIST, DELETING RESOURCE IMPOSSIBLE");
            return;
        }

        // Loaded objects block deletion until every use is released.
        if (IsResourceInUse(tag)) {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " IS IN USE, DELETING RESOURCE IMPOSSIBLE");
            return;
        }
        
        // Only local files are removed from disk; a URL entry is taken off the download queue, and
        // a Unity resource only leaves the catalogue.
        if (resourcesInfo.resources[tag].place == PMNResourcePlace.normal_file)
        {
            File.Delete(resourcesPath + resourcesInfo.resources[tag].path);
        }
        else if (resourcesInfo.resources[tag].place == PMNResourcePlace.url)
        {
            RemoveFromCachingQueue(tag);
        }
        
        resourcesInfo.resources.Remove(tag);
        SerializeInfo();
    }

    void releaseResource(string tag) {
        if (loadedResources.ContainsKey(tag))
        {
            // Each release takes one use; at zero the object is freed, Unity assets by unloading
            // and created textures by Destroy. The catalogue entry is still there because
            // deleteResource refuses loaded tags. Releasing a tag that is not loaded does nothing.
            loadedResourcesSemafor[tag]--;
            if (loadedResourcesSemafor[tag] <= 0)
            {
                if (resourcesInfo.resources[tag].place == PMNResourcePlace.unity_resource)
                    Resources.UnloadAsset(loadedResources[tag]);
                else
                    Destroy(loadedResources[tag]);
                loadedResources.Remove(tag);
                loadedResourcesSemafor.Remove(tag);
            }
        }
    }

    bool isResourceLoaded(string tag)
    {
        return loadedResources.ContainsKey(tag);
    }

    bool tryGetLoadedResource(string tag, out UnityEngine.Object obj)
    {
        obj = null;

        if (!resourcesInfo.resources.ContainsKey(tag))
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourcesManager DON'T HAVE RESOURCE " + tag);
            return false;
        }

        // A hit counts as another use, just like a load.
        if (loadedResources.ContainsKey(tag))
        {
            loadedResourcesSemafor[tag]++;
            obj = loadedResources[tag];
            return true;
        }
        
        // Resource from Unity resources    
        if (resourcesInfo.resources[tag].place == PMNResourcePlace.unity_resource)
        {
            // Return resource
            obj = Resources.Load(resourcesInfo.resources[tag].path);

            // Only Unity resources can be fetched without waiting; local files and URLs that are
            // not loaded yet, and a failed Resources.Load, all return false.
            if (obj != null)
            {
                loadedResources.Add(tag, obj);
                loadedResourcesSemafor.Add(tag, 1);
                return true;
            }
        }

        return false;
    }
    
    void loadResource(string tag, bool useFIFO)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("LoadResource: " + tag, this);
        
        // An unknown tag gets the fail event before this call returns.
        if (!resourcesInfo.resources.ContainsKey(tag))
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("DON'T HAVE RESOURCE: " + tag, this);
            OnFailToLoadResource(tag);
            return;
        }

        // Already loaded: one more use, and the event fires before this call returns.
        if (loadedResources.ContainsKey(tag))
        {
            loadedResourcesSemafor[tag]++;
            OnResourceLoaded(loadedResources[tag], tag);
            return;
        }

        // Resource from Unity resources    
        if (resourcesInfo.resources[tag].place == PMNResourcePlace.unity_resource)
        {
            // Return resource
            UnityEngine.Object obj = Resources.Load(resourcesInfo.resources[tag].path);
            if (obj != null)
            {
                loadedResourcesSemafor.Add(tag, 1);
                loadedResources.Add(tag, obj);
                OnResourceLoaded(obj, tag);
            }
            else
            {
                OnFailToLoadResource(tag);
            }
        }
            // Local path normal file 
        else if (resourcesInfo.resources[tag].place == PMNResourcePlace.normal_file)
        {
            // Only textures can be read from a local file; the read runs in a coroutine, so the
            // event comes at least a frame later.
            if (resourcesInfo.resources[tag].type == PMNResourceType.texture)
                StartCoroutine("LoadTextureFromFile", tag);
            else
            {
                if (PMLogger.DEBUG)
                    PMLogger.Log("PMNewResourceManager CAN'T LOAD RESOURCE " + tag);
                OnFailToLoadResource(tag);
            }
        }
        else if (resourcesInfo.resources[tag].place == PMNResourcePlace.url)
        {
            // useFIFO places the tag behind other demanded tags; otherwise it jumps to the head.
            // Both reset its try count to 0.
            if (useFIFO)
                AddToCachingQueueAsDemandResource(tag);
            else
                MoveToStartOfCachingQueue(tag);
            
            // Add flag of resource as resource added by demand
            if (!loadingByDemand.Contains(tag))
                loadingByDemand.Add(tag);

            // Either way a demanded tag is now at the head, so if a download is running, its
            // completion handler picks this one up even in on-demand mode.
            DownloadNextResource();
        }
        else 
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("PMNewResourceManager CAN'T LOAD RESOURCE " + tag);
            OnFailToLoadResource(tag);
        }
    }
    
    IEnumerator LoadTextureFromFile(string tag)
    {
        // The entry's path is appended to the resources directory; a texture saved under tag logo
        // is read from that directory plus /logo.
        string path = GetCorrectResourcesPath(resourcesPath + resourcesInfo.resources[tag].path);
        if (PMLogger.DEBUG)
            PMLogger.Log("file://" + path, this);
        if (resourcesInfo.resources.ContainsKey(tag) && File.Exists(path))
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("file://" + path, PMLogLevel.LOW, this);
            WWW www = new WWW("file://" + path);
            yield return www;

            Texture2D texture = LoadWwwTextureIgnoreHalfRes(www);
            texture.wrapMode = TextureWrapMode.Clamp;

            // The tag may have been loaded while the file was read; in that case the count is
            // raised, this copy destroyed and the stored object handed out.
            if (loadedResources.ContainsKey(tag))
            {
                loadedResourcesSemafor[tag]++;
                Destroy(texture);
                texture = loadedResources[tag] as Texture2D;
            }
            else
            {
                loadedResourcesSemafor.Add(tag, 1);
                loadedResources.Add(tag, texture);
            }

            OnResourceLoaded(texture, tag);
        }
        else
        {
            // Reached when the catalogue entry or its file is missing.
            OnFailToLoadResource(tag);
        }
    }
    
    /// <summary>
    /// Runs one download popped by DownloadNextResource. Every outcome clears the in-progress flags
    /// before calling the complete or fail handler, because those handlers may start the next
    /// download straight away.
    /// </summary>
    IEnumerator DownloadResource(PMDownloadedResource res)
    {
        downloadingInProgress = true;
        downloadingResource = res.tag;

        WWW www = new WWW(res.url);

        if (PMLogger.DEBUG)
            PMLogger.Log("PMNewResourcesManager START DOWNLOAD RESOURCE " + res.tag);
        yield return www;

        // A tag deleted while it downloaded counts as a failed download.
        if (www.isDone && string.IsNullOrEmpty(www.error) && isReourceExist(res.tag)) {
            switch (res.type) {
                case PMNResourceType.texture: {
                    Texture2D texture = LoadWwwTextureIgnoreHalfRes(www);
                    
                    // addResource with the object turns the URL entry into a local PNG entry; its
                    // in-use check passes because this tag is the one downloading.
                    if (texture != null) {
                        // Add this resource to PMResourcesManager
                        addResource(res.type, res.tag, texture);

                        // Add resource to loaded
                        if (loadingByDemand.Contains(res.tag))
                        {
                            // Stored with no use yet; ResourceDownloadComplete adds the first one
                            // when it notifies, so a demanded download starts with a count of 1.
                            loadedResources.Add(res.tag, texture);
                            // A count of 0 here, raised to 1 by ResourceDownloadComplete when it
                            // hands the texture to the waiter.
                            loadedResourcesSemafor.Add(res.tag, 0);
                        }
                        // Destroy texture object if it doesn't need loaded
                        else
                            Destroy(texture);

                        downloadingInProgress = false;
                        downloadingResource = null;

                        ResourceDownloadComplete(res);
                    } else {
                        downloadingInProgress = false;
                        downloadingResource = null;

                        ResourceDownloadFail(res);
                    }
                } break;

                // Only textures can be downloaded; any other type is treated as a failed download.
                default: {
                    downloadingInProgress = false;
                    downloadingResource = null;

                    ResourceDownloadFail(res);
                } break;
            }
        } else {
            downloadingInProgress = false;
            downloadingResource = null;
			
			if (PMLogger.DEBUG)
			    Debug.LogWarning("PMNewResourcesManager WARNING DOWNLOAD RESOURCE " + res.tag);
            ResourceDownloadFail(res);
        }
    }

    private Texture2D LoadWwwTextureIgnoreHalfRes(WWW www) {
        return www.texture;
    }

    /// <summary>
    /// Hands a demanded download to its waiter: the stored count goes up by one and the loaded
    /// event fires. A demanded tag with no stored object gets the fail event.
    /// </summary>
    void ResourceDownloadComplete(PMDownloadedResource res)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("ResourceDownloadComplete: " + res.tag + " - " + res.url, this);
        if (loadingByDemand.Contains(res.tag))
        {
            loadingByDemand.Remove(res.tag);

            if (loadedResources.ContainsKey(res.tag))
            {
                loadedResourcesSemafor[res.tag]++;
                OnResourceLoaded(loadedResources[res.tag], res.tag);
            }
            else
                OnFailToLoadResource(res.tag);
        }
        
        // In on-demand mode the chain goes on only while the head is another demanded tag, so
        // demanded loads run one after another and plain cache entries wait.
        if (!resourcesInfo.cacheOnlyOnDemand)
            DownloadNextResource();
        else if (cachingQueue.Count > 0 && loadingByDemand.Contains(cachingQueue[0]))
            DownloadNextResource();
    }

    void ResourceDownloadFail(PMDownloadedResource res)
    {
        // A demanded tag's waiter hears of the failure at once, even though the tag goes back in
        // the queue.
        if (loadingByDemand.Contains(res.tag)) {
            loadingByDemand.Remove(res.tag);

            OnFailToLoadResource(res.tag);
        }
			
        // A failed resource goes back in the queue with its try count raised by one, so it moves
        // behind resources with fewer tries. It is dropped only when its tag was deleted.
        if (isReourceExist(res.tag))
            AddToCachingQueue(res.tag, res.tryCount + 1);

        if (!resourcesInfo.cacheOnlyOnDemand)
			DownloadNextResource();
        else if (cachingQueue.Count > 0 && loadingByDemand.Contains(cachingQueue[0]))
            DownloadNextResource();
    }

    /// <summary>
    /// Copies type and URL from the catalogue entry, so the tag must still be in the catalogue.
    /// </summary>
    PMDownloadedResource PrepareResource(string tag, int tryCount)
    {
        PMDownloadedResource res = default(PMDownloadedResource);
        res.tag = tag;
        res.type = resourcesInfo.resources[res.tag].type;
        res.url = resourcesInfo.resources[res.tag].path;
        res.tryCount = tryCount;
        return res;
    }

    // Caching

    void StartAutomaticCaching()
    {
        DownloadNextResource();
    }

    void StopAutomaticCaching()
    {
    }

    void CanTryNextCache()
    {
        // Periodic retry from Update: needs automatic caching and the remote parameter
        // PMNRM_AUTOMATIC_CACHE not equal to FALSE in any letter case; DownloadNextResource still
        // does nothing while a download runs.
        if (!resourcesInfo.cacheOnlyOnDemand && PluginManager.GetRemoteParameter("PMNRM_AUTOMATIC_CACHE").ToUpper() != "FALSE") {
            DownloadNextResource();
        }
    }

    void DownloadNextResource()
    {
        if (cachingQueue != null && cachingQueue.Count > 0 && !downloadingInProgress)
        {
            // The head is popped along with its try count, which travels in the
            // PMDownloadedResource so a failure can queue it again one higher.
            PMDownloadedResource res = PrepareResource(cachingQueue[0], numberOfTry[cachingQueue[0]]);
            cachingQueue.RemoveAt(0);
            numberOfTry.Remove(res.tag);
            StartCoroutine("DownloadResource", res);
        }
    }

    void RemoveFromCachingQueue(string tag)
    {
        if (cachingQueue != null)
        {
            cachingQueue.Remove(tag);
            numberOfTry.Remove(tag);
        }
    }

    void MoveToStartOfCachingQueue(string tag)
    {
        if (cachingQueue == null)
        {
            cachingQueue = new List<string>();
            numberOfTry = new Dictionary<string, int>();
        }

        if (cachingQueue.Contains(tag))
            cachingQueue.Remove(tag);

        // Head position with try count 0, whatever the tag's earlier failures.
        cachingQueue.Insert(0, tag);

        if (numberOfTry.ContainsKey(tag))
            numberOfTry[tag] = 0;
        else
            numberOfTry.Add(tag, 0);
    }

    void AddToCachingQueueAsDemandResource(string tag)
    {
        if (cachingQueue == null)
        {
            cachingQueue = new List<string>();
            numberOfTry = new Dictionary<string, int>();
        }

        if (cachingQueue.Contains(tag))
            cachingQueue.Remove(tag);

        // Finds the end of the leading run of demanded tags. With queue x, y, z where x and y are
        // demanded, the tag goes to index 2, giving x, y, tag, z; if every entry is demanded it
        // goes last.
        int firstIndexWithOutDemand = -1;
        for (int i = 0; i != cachingQueue.Count; i++)
        {
            if (!loadingByDemand.Contains(cachingQueue[i]))
            {
                firstIndexWithOutDemand = i;
                break;
            }
        }

        if (firstIndexWithOutDemand == -1)
            cachingQueue.Add(tag);
        else
            cachingQueue.Insert(firstIndexWithOutDemand, tag);

        if (numberOfTry.ContainsKey(tag))
            numberOfTry[tag] = 0;
        else
            numberOfTry.Add(tag, 0);
    }
    
    void AddToCachingQueue(string tag)
    {
        AddToCachingQueue(tag, 0);
    }
    
    void AddToCachingQueue(string tag, int tryCount)
    {
        if (cachingQueue == null)
        {
            cachingQueue = new List<string>();
            numberOfTry = new Dictionary<string, int>();
        }
        
        switch (resourcesInfo.resources[tag].type)
        {
            case PMNResourceType.texture: {
                bool added = false;
                // Scans from the tail for the last entry whose try count is at most tryCount and
                // inserts after it, so ties keep arrival order. With a(0), b(1), c(1), adding d
                // with 1 gives a, b, c, d and adding e with 0 gives a, e, b, c; if every entry has
                // more tries, the tag goes to the head.
                for (int i = cachingQueue.Count - 1; i >= 0; i--)
                {
                    // A queued tag with no recorded count is treated as 0 and recorded so.
                    if (!numberOfTry.ContainsKey(cachingQueue[i]))
                        numberOfTry.Add(cachingQueue[i], 0);

                    if (numberOfTry[cachingQueue[i]] <= tryCount)
                    {
                        cachingQueue.Insert(i + 1, tag);
                        if (numberOfTry.ContainsKey(tag))
                            numberOfTry[tag] = tryCount;
                        else
                            numberOfTry.Add(tag, tryCount);
                        added = true;
                        break;
                    }
                }

                if (!added)
                {
                    cachingQueue.Insert(0, tag);
                    if (numberOfTry.ContainsKey(tag))
                        numberOfTry[tag] = tryCount;
                    else
                        numberOfTry.Add(tag, tryCount);
                }
            } break;

            // Tags of other types are never queued, so they are never downloaded.
            default:
                if (PMLogger.DEBUG)
                    PMLogger.Log("PMNewResourcesManager RESOURCE " + tag + " HAVE TYPE NOT SUPPORTED TO DOWNLOAD");
                break;
        }
    }
    
    /// <summary>
    /// In use means loaded, except that the tag being downloaded counts as free so DownloadResource
    /// can replace its entry.
    /// </summary>
    bool IsResourceInUse(string tag)
    {
        if (downloadingResource == tag)
            return false;
        
        if (loadedResources.ContainsKey(tag))
            return true;
        
        return false;
    }

    private static string resourcesPath = null;
    // PRIVATE METHODS
    void SaveTexToFile(Texture2D tex, string fileName)
    {
        byte[] bytes = tex.EncodeToPNG();
        File.WriteAllBytes(fileName, bytes);
    }

    void SerializeInfo() 
    {
        // Writes the whole catalogue each time; a failed write is logged even without DEBUG, and
        // the catalogue in memory is kept.
        if (resourcesInfo != null && !resourcesInfo.Serialize(resourcesPath + "/resourcesInfo"))
        {
            PMLogger.Log("ERROR WHILE RESOURCES SERIALIZATION");
        }
    }

    void DeserializeInfo()
    {
        resourcesInfo = new PMResources.PMResourcesInfo();

        // A missing or unreadable file leaves an empty catalogue with automatic caching on and
        // starts caching at once.
        if (!File.Exists(resourcesPath + "/resourcesInfo") || !resourcesInfo.DeserializeAndLoad(resourcesPath + "/resourcesInfo"))
        {
            resourcesInfo = new PMResources.PMResourcesInfo();
            instance.resourcesInfo.resources = new Dictionary<string, PMResources.PMResource>();
            instance.resourcesInfo.cacheOnlyOnDemand = false;
            instance.StartAutomaticCaching();
            return;
        }
    }
    
    // PATH OPERATIONS   
    string GetCorrectResourcesPath(string path)
    {
        return path;
    }

    string GetResourcesDirectoryPath()
    {
        // The PMResources folder under the persistent data path, created on first use.
        string path = PMUtils.PersistentDataPath + PMUtils.DirSeparator + "PMResources";
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        return path;
    }
    
    void Update()
    {
        // Frames since the last caching attempt; reset after each periodic try.
        frameCounter += 1;
        if (frameCounter > WAIT_BEFORE_NEXT_CACHE)
        {
            CanTryNextCache();
            frameCounter = 0;
        }
    }
}
