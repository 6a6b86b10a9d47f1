/*
 * Shows the video replay thumbnail on a material by listening to VideoReplayManager events,
 * falling back to a texture from Resources when loading reports an error.
 */
using UnityEngine;

public class LoadVideoReplayThumbnail : MonoBehaviour {

    public Material mat;
    public string defaultTexturePath;

    private void Start() {
        VideoReplayManager.Instance.ThumbnailLoaded += HandleThumbnailLoaded;
        VideoReplayManager.Instance.ThumbnailError += HandleThumbnailError;
    }

    /// <summary>
    /// Unsubscribing keeps the manager from calling handlers on a destroyed component.
    /// </summary>
    private void OnDestroy() {
        VideoReplayManager.Instance.ThumbnailLoaded -= HandleThumbnailLoaded;
        VideoReplayManager.Instance.ThumbnailError -= HandleThumbnailError;
    }

    private void HandleThumbnailLoaded(Texture2D thumbnail) {
        Debug.Log("SETTING THUMBNAIL");
        mat.mainTexture = thumbnail;
    }

    private void HandleThumbnailError() {
        if (!string.IsNullOrEmpty(defaultTexturePath)) {
            // If the asset is missing or is not a Texture, the as-cast yields null and the
            // material's texture is cleared.
            mat.mainTexture = Resources.Load(defaultTexturePath) as Texture;
        }
    }
}
