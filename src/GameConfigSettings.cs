/*
 * Serializable settings holding a game mode, section visibility flags that start true, visibility
 * entries per mode and per level, and the last selected config view.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameConfigSettings : ToolSettings
{
    /// <summary>
    /// Static, so it is shared by the class rather than stored in each instance.
    /// </summary>
    public static readonly string settingsAsset = "GameConfigSettings.asset";
    public GameMode gameMode;
    public bool globalVisible = true;
    public bool modesVisible = true;
    public bool levelsVisible = true;
    public bool timeSettingsVisible = true;
    public bool scoringVisible = true;
    public bool miscVisible = true;
    public bool modesSettingsVisible = true;
    public bool customParamsVisible = true;

    /// <summary>
    /// Starts empty rather than null, so entries can be added without a check.
    /// </summary>
    public List<ModeVisible> modeVisible = new List<ModeVisible>();
    public string lastSelectedConfigView = string.Empty;

    [Serializable]
    public class ModeVisible
    {
        public GameMode gameMode;
        public bool modeCustomVisible;
        /// <summary>
        /// Unlike modeVisible, this list has no initializer and stays null until assigned.
        /// </summary>
        public List<LevelVisible> levels;
    }

    [Serializable]
    public class LevelVisible
    {
        public string levelName;
        public bool levelGlobalVisible;
        public bool levelCustomVisible;
    }
}
