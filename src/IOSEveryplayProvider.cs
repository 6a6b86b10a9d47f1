/*
 * Wraps an Everyplay component for recording gameplay video, playing it back, sharing it and
 * taking thumbnails, and re-raises its notifications as this class's events. Initialize has to run
 * before any other public method, because each of them goes through the everyplay field that it
 * creates. The component's thumbnail-ready, recording-started and recording-stopped events are
 * wired in Initialize. Thumbnail loading reports back through per-call delegates passed in
 * LoadThumbnailFromFile. Methods that open full-screen Everyplay UI raise
 * FalseBackFromBackgroundEvent first.
 */
using UnityEngine;


public class IOSEveryplayProvider : MonoBehaviour
{
    public event AdActionString ThumbnailReadyAtFilePathEvent;
    public event AdAction ThumbnailLoadErrorEvent;
    public event AdAction<Texture2D> ThumbnailLoadSuccessEvent;
    public event AdAction StartRecordingVideoEvent;
    public event AdAction StopRecordingVideoEvent;
    public event AdActionInt UploadVideoDidStartEvent;
    public event AdAction<int,float> UploadVideoDidProgressEvent;
    public event AdActionInt UploadVideoDidCompleteEvent;
    public event AdAction VideoManagerWasClosedEvent;
    public event AdAction FalseBackFromBackgroundEvent;
    
    /// <summary>
    /// Null until Initialize creates the child component; every wrapper method below calls through
    /// it.
    /// </summary>
    private Everyplay everyplay;
    
    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }

    private void OnThumbnailReadyAtFilePath(string filePath)
    {
        if (ThumbnailReadyAtFilePathEvent != null)
        {
            ThumbnailReadyAtFilePathEvent(filePath);
        }
    }
    
    /// <summary>
    /// ThumbnailLoadErrorEvent takes no arguments, so the error text goes no further than this
    /// handler.
    /// </summary>
    private void OnThumbnailLoadError(string error)
    {
        if (ThumbnailLoadErrorEvent != null)
        {
            ThumbnailLoadErrorEvent();
        }
    }

    private void OnThumbnailLoadSuccess(Texture2D tex)
    {
        if (ThumbnailLoadSuccessEvent != null)
        {
            ThumbnailLoadSuccessEvent(tex);
        }
    }

    private void OnStopRecordingVideo()
    {
        if (StopRecordingVideoEvent != null)
        {
            StopRecordingVideoEvent();
        }
    }

    private void OnStartRecordingVideo()
    {
        if (StartRecordingVideoEvent != null)
        {
            StartRecordingVideoEvent();
        }
    }

    private void OnUploadVideoDidStart(int videoId)
    {
        if (UploadVideoDidStartEvent != null)
        {
            UploadVideoDidStartEvent(videoId);
        }
    }

    private void OnUploadVideoDidProgress(int videoId, float progress)
    {
        if (UploadVideoDidProgressEvent != null)
        {
            UploadVideoDidProgressEvent(videoId, progress);
        }
    }

    private void OnUploadVideoDidComplete(int videoId)
    {
        if (UploadVideoDidCompleteEvent != null)
        {
            UploadVideoDidCompleteEvent(videoId);
        }
    }

    private void OnVideoManagerWasClosed()
    {
        if (VideoManagerWasClosedEvent != null)
        {
            VideoManagerWasClosedEvent();
        }
    }
    
    /// <summary>
    /// ids[0] becomes the client id and ids[1] the client secret, so ids needs at least two
    /// entries.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("Start Everplay Initialization");
        }
        if (parent!=null)
        {
            transform.parent = parent;
        }
        // The component is added when the GameObject is constructed and parented under this
        // object, then fetched back to set credentials and attach handlers.
        GameObject everyplayObj = new GameObject("Everyplay", typeof(Everyplay));
        everyplayObj.transform.parent = transform;
        everyplay = (Everyplay)everyplayObj.GetComponent(typeof(Everyplay));
        everyplay.clientId = ids[0];
        everyplay.clientSecret = ids[1];
        everyplay.redirectURI = "https://m.everyplay.com/auth";
        // All three handlers are attached before everyplay.Initialize runs.
        everyplay.ThumbnailReadyAtFilePath += new Everyplay.ThumbnailReadyAtFilePathDelegate(OnThumbnailReadyAtFilePath);
        everyplay.RecordingStopped += new Everyplay.RecordingStoppedDelegate(OnStopRecordingVideo);
        everyplay.RecordingStarted += new Everyplay.RecordingStartedDelegate(OnStartRecordingVideo);
        everyplay.Initialize();
        if (Logger.DEBUG)
        {
            Logger.Log("End Everplay Initialization");
        }
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }
    
    /// <summary>
    /// The event fires before Show, so listeners see it before the Everyplay view takes over.
    /// </summary>
    public void ShowVideoManager()
    {
        OnFalseBackFromBackground();
        everyplay.Show();
    }

    public void StartRecordingVideo()
    {
        everyplay.StartRecording();
    }

    public void StopRecordingVideo()
    {
        everyplay.StopRecording();
    }

    public void PauseRecordingVideo()
    {
        everyplay.PauseRecording();
    }

    public void ResumeRecordingVideo()
    {
        everyplay.ResumeRecording();
    }

    /// <summary>
    /// This query and IsDuringRecordingVideo ask the component live; no recording state is kept in
    /// this class.
    /// </summary>
    public bool IsRecordingVideoPaused()
    {
        return everyplay.IsPaused();
    }

    public bool IsDuringRecordingVideo()
    {
        return everyplay.IsRecording();
    }

    public void PlayLastRecordingVideo()
    {
        // As with ShowVideoManager, the event is raised before the playback view opens.
        OnFalseBackFromBackground();
        everyplay.PlayLastRecording();
    }

    public void TakeThumbnail()
    {
        everyplay.TakeThumbnail();
    }

    /// <summary>
    /// Success and failure come back through the two delegates passed here rather than through a
    /// component event. They are re-raised as ThumbnailLoadSuccessEvent or ThumbnailLoadErrorEvent.
    /// </summary>
    public void LoadThumbnailFromFile(string filePath)
    {
        everyplay.LoadThumbnailFromFilePath(filePath, new Everyplay.ThumbnailLoadReadyDelegate(OnThumbnailLoadSuccess), new Everyplay.ThumbnailLoadFailedDelegate(OnThumbnailLoadError));
    }

    public void VideoSharingModal()
    {
        // Raised before the sharing modal opens, as in the other full-screen calls.
        OnFalseBackFromBackground();
        everyplay.ShowSharingModal();
    }
    
    public bool IsRecordingSupported()
    {
        return everyplay.IsRecordingSupported();
    }
    
    public bool IsVideoManagerSupported()
    {
        return everyplay.IsSupported();
    }
    
    /// <summary>
    /// The enum maps to fixed keys: level gives "level" and level_name gives "level_name". Every
    /// other value falls back to "score".
    /// </summary>
    public void SetVideoManagerMetadata(VideoManagerMetadata metadataKey, string metadataValue)
    {
        string key;
        if (metadataKey==VideoManagerMetadata.level)
        {
            key = "level";
        }
        else if (metadataKey==VideoManagerMetadata.level_name)
        {
            key = "level_name";
        }
        else
        {
            key = "score";
        }
        everyplay.SetMetadata(key, metadataValue);
    }
    
    public void SetDisableCoreDevicesForVideoRecording(bool disabled)
    {
        everyplay.SetDisableSingleCoreDevices(disabled);
    }
    
    public void SetLowMemoryDeviceForVideoRecording(bool state)
    {
        everyplay.SetLowMemoryDevice(state);
    }
}
