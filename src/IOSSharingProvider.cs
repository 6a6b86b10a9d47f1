/*
 * Holds the iOS sharing component as a MonoBehaviour. Initialize stores the object in a private
 * static field and, when given a parent, reparents it under that transform, logging when
 * Logger.DEBUG is set. The OpenSharePanel overloads and SendEmail have empty bodies, so calling
 * them has no effect.
 */
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

public class IOSSharingProvider : MonoBehaviour
{
    private static IOSSharingProvider instance = null;
    public IOSSharingProvider()
    {
    }
    
    #region ISharingProvider implementation
    
    public event AdAction FalseBackFromBackgroundEvent;
    
    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
            FalseBackFromBackgroundEvent();
    }

    public void Initialize(Transform parent)
    {
        instance = this;
        
        if (Logger.DEBUG)
            Logger.Log("Start initializaing sharing");
        if (parent != null)
            transform.parent = parent;
        if (Logger.DEBUG)
            Logger.Log("End initializaing sharing");
    }

    public void OpenSharePanel(string[] shareItems)
    {
    }

    public void OpenSharePanel(string[] shareItems, string mailTitle)
    {
    }

    public void OpenSharePanel(string[] shareItems, Vector2 position)
    {
    }

    public void OpenSharePanel(string[] shareItems, string mailTitle, Vector2 position)
    {
    }
    #endregion
    
    public static void SendEmail(string body, string email, string subject)
    {
    }
}
