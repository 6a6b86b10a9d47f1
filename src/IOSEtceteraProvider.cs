/*
 * Relays the results of native alerts and prompts to subscribers through C# events, and opens
 * those dialogs through NativeDialogs with this component's gameObject as the target. OnPopupClick
 * splits popup button clicks: the two update-popup labels end the update flow, and every other
 * label goes to PopupButtonClickEvent. ShowUpdatePopup checks a remote switch and a stored counter
 * first, and it reports the update flow finished when either one blocks it.
 */
using UnityEngine;

public class IOSEtceteraProvider : MonoBehaviour
{
    public event AdAction FalseBackFromBackgroundEvent;
    public event AdActionString PopupButtonClickEvent;
    public event AdAction PopupCancelledEvent;
    public event AdActionString PromptWithOneFieldFinishedEvent;
    public event AdActionDoubleString PromptWithTwoFieldFinishedEvent;
    public event AdAction PromptCancelledEvent;
    public event AdAction UpdatePopupFinnishedEvent;
    
    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }
   
    public void OnUpdatePopupFinnished()
    {
        if (UpdatePopupFinnishedEvent!=null)
        {
            UpdatePopupFinnishedEvent();
        }
    }
    
    /// <summary>
    /// Labels are matched as exact, case-sensitive strings. "Update Now" first opens a store URL
    /// built from the local appId parameter and then finishes, while "Wait" only finishes. Any
    /// other label, null included, is forwarded unchanged.
    /// </summary>
    public void OnPopupClick(string button)
    {
        if (button == "Wait" || button == "Update Now")
        {
            if (button == "Update Now")
            {
                Application.OpenURL("https://itunes.apple.com/app?id=" + PluginManager.GetLocalParameter("appId"));
            }
            OnUpdatePopupFinnished();
        }
        else
        {
            if (PopupButtonClickEvent!=null)
            {
                PopupButtonClickEvent(button);
            }
        }
    }
    
    public void OnPomptFinished(string text)
    {
        if (PromptWithOneFieldFinishedEvent!=null)
        {
            PromptWithOneFieldFinishedEvent(text);
        }
    }
    
    public void OnPomptFinished(string text1, string text2)
    {
        if (PromptWithTwoFieldFinishedEvent!=null)
        {
            PromptWithTwoFieldFinishedEvent(text1, text2);
        }
    }

    public void OnPomptCancelled()
    {
        if (PromptCancelledEvent != null)
        {
            PromptCancelledEvent();
        }
    }
    
    public void MailComposerFinnished(string text)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("MailComposerFinnished with text="+text);
        }
    }

    /// <summary>
    /// A null parent leaves the object where it already sits in the hierarchy; any other value
    /// reparents it.
    /// </summary>
    public void Initialize(Transform parent)
    {
        if (parent != null)
        {
            transform.parent = parent;
            
        }
    }

    public void Initialize()
    {
        Initialize(null);
    }
    
    public void ShowPopup(string title, string message, string[] buttons)
    {
        NativeDialogs.ShowAlert(gameObject, title, message, buttons);
    }
    
    public void ShowPrompt(string title, string message, string[] placeHolders, bool autocomplete)
    {
        NativeDialogs.ShowPrompt(gameObject, title, message, placeHolders);
    }
    
    public void ShowUpdatePopup(string actualVersion, string updateDescription)
    {
        // The popup is skipped when UPDATE_POPUP_ON is anything but "true" in any letter case, or
        // when updatePopupCounter in PlayerPrefs is above zero. A missing counter reads as 0. Even
        // when skipped, OnUpdatePopupFinnished still fires, so listeners waiting on the update
        // flow carry on.
        if (PluginManager.GetRemoteParameter("UPDATE_POPUP_ON").ToUpper() != "TRUE" || PlayerPrefs.GetInt("updatePopupCounter", 0) > 0)
        {
            if (Logger.DEBUG)
            {
                Logger.Log("NOT SHOW UPDATE POPUP with updatePopupOn="+PluginManager.GetRemoteParameter("UPDATE_POPUP_ON")+" and popup counter="+PlayerPrefs.GetInt("updatePopupCounter", 0));
            }
            OnUpdatePopupFinnished();
            return;
        }
    }
    
    public bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML)
    {
        return false;
    }
    
    public bool ShowMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string attachmentFilename, string toAddress, string subject, string body, bool isHTML)
    {
        return false;
    }
}
