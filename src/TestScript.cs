/*
 * A Unity test screen for PluginManager. Start attaches handlers to the plugin's static events and
 * then calls StartPluginManager; most handlers only log what arrived. OnGUI draws one button per
 * plugin call, and CreateRect places them on a grid. The shared buttonCount field gives each
 * button its cell, so the buttons fill each row left to right in the order OnGUI asks for them.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{
    float buttonLeft = 0;
    float buttonTop = 0;

    /// <summary>
    /// Index of the next grid cell. OnGUI sets it to zero and each CreateRect call moves it on by
    /// one.
    /// </summary>
    int buttonCount = 0;

    float buttonWidth = 150;

    float buttonHeight = 100;

    string score = "5";

    bool touchesEnable = true;

    string inAppName = "inapp1";

    // Use this for initialization
    void Start()
    {
        PluginManager.PluginManagerIsReadyEvent += PluginManagerIsReady;
        PluginManager.PurchaseInappFailEvent += InappFail;
        PluginManager.PurchaseInappSucesfullEvent += InappSuccess;

        PluginManager.BackFromBackgroundEvent += BackFromBackground;
        
        PluginManager.PopupButtonClickEvent += AlertClick;

        PluginManager.PromptWithOneFieldFinishedEvent += PromptFinished;
        // Both events use the name PromptFinished. Overload resolution picks the one-string or the
        // two-string version to match each event's delegate.
        PluginManager.PromptWithTwoFieldFinishedEvent += PromptFinished;
        PluginManager.PromptCancelledEvent += PromptCancell;

        // touchesEnable follows the plugin's events for turning all touches on and off.
        PluginManager.EnableAllTouchesEvent += delegate()
        {
            touchesEnable = true;
        };

        PluginManager.DisableAllTouchesEvent += delegate()
        {
            touchesEnable = false;
        };

        PluginManager.StartRecordingVideoEvent += delegate()
        {
            Debug.Log("START RECORDING EVERYLAY");
        };

        PluginManager.StopRecordingVideoEvent += delegate()
        {
            Debug.Log("STOP RECORDING EVERYLAY");
        };

        PluginManager.StartPluginManager();
    }

    void PluginManagerIsReady()
    {
        Debug.Log("PLUGIN MANAGER IS READY");
    }

    void BackFromBackground()
    {
        if (Logger.DEBUG)
        {
            Logger.Log("BACK FROM BACKGROUND");
        }

        // Each return from the background asks the plugin for an ad with the background variant.
        PluginManager.ShowAdWithVariant(AdVariant.background);
    }

    void InappSuccess(string inapp)
    {
        Debug.Log("Inapp "+inapp+" bought with success");
    }

    void InappFail(string inapp)
    {
        Debug.Log("Inapp " + inapp + " bought with failier");
    }

    void AlertClick(string button)
    {
        Debug.Log("KLIK ALERTTO " + button);
    }

    void PromptFinished(string placeHolder)
    {
        Debug.Log("Propmt:" + placeHolder);
    }

    void PromptFinished(string placeHolder1, string placeHolder2)
    {
        Debug.Log("Propmt:" + placeHolder1 + " & " + placeHolder2);
    }

    void PromptCancell()
    {
        Debug.Log("Propmt CANCELL");
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    void OnGUI()
    {
        // Unity can call OnGUI more than once per frame. Setting the count back to zero here makes
        // every pass start at the first cell, so the buttons keep the same positions from pass to
        // pass.
        buttonCount = 0;

        //START PLUGIN MANAGER
        if (GUI.Button(CreateRect("Start PM"), "Start PM"))
        {
            Debug.Log("PM: Start PM");
            PluginManager.StartPluginManager();
        }

        //SHOW AD
        if (GUI.Button(CreateRect("ShowAdIfPossible"), "ShowAdIfPossible"))
        {
            Debug.Log("PM: ShowAdIfPossible");
            PluginManager.ShowAdIfPossible();
        }

        //SHOW BANNER
        if (GUI.Button(CreateRect("ShowBanner"), "ShowBanner"))
        {
            Debug.Log("PM: ShowBanner");
            PluginManager.ShowBanner();
        }

        //HIDE BANNER
        if (GUI.Button(CreateRect("HideBanner"), "HideBanner"))
        {
            Debug.Log("PM: HideBanner");
            PluginManager.HideBanner();
        }

        //SHOW PROMPT
        if (GUI.Button(CreateRect("ShowValvitixPrompt"), "ShowValvitixPrompt"))
        {
            Debug.Log("PM: ShowValvitixPrompt");
            PluginManager.ShowValvitixPrompt();
        }

        //SHOW MORE GAMES
        if (GUI.Button(CreateRect("ShowMoreGames"), "ShowMoreGames"))
        {
            Debug.Log("PM: ShowMoreGames");
            PluginManager.ShowMoreGames();
        }

        //VIDEO AD
        if (GUI.Button(CreateRect("ShowVideoAd"), "ShowVideoAd"))
        {
            Debug.Log("PM: ShowVideoAd");
            PluginManager.ShowVideoForCoin("TEST");
        }
    }

    Rect CreateRect(string name)
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        // The number of columns is found by integer division, which drops any part-width
        // remainder. For example, an 800 px screen gives 800 / 150 = 5 columns.
        int widthNumber = (int)screenWidth / (int)buttonWidth;

        // The column is buttonCount modulo the column count and the row is buttonCount divided by
        // it. With 5 columns, button 6 is in column 1 and row 1, so its rectangle is at (150,
        // 100).
        Rect rect = new Rect(buttonLeft + (buttonCount % widthNumber) * buttonWidth, buttonTop + (buttonCount / widthNumber) * buttonHeight, buttonWidth, buttonHeight);
        buttonCount++;
        return rect;
    }
}
