using UnityEngine;
using UnityEditor;
using System.IO;

public class ChartBoostGenerator
{
	private static string AndroidPluginsDir
	{
		get
		{
			return Application.dataPath + "/Plugins/Android";
		}
	}
	
	
	/// called by a PreProcessor class in the editor folder
	public static void OnPackageExporterInitialized()
	{
		#if UNITY_ANDROID
		InitAndroid();
		#endif
	}
	
	
	#if UNITY_ANDROID
	static void InitAndroid()
	{
		EditorApplication.SaveAssets();
		AssetDatabase.Refresh();
		
		getVersionNumberOfRepository();
		copyPrebackResourcesToProject();
	}
	#endif
	
	
	#region File/Directory Methods
	/// gets the version string in the repository from the ChartBoostAndroid.cs
	static bool getVersionNumberOfRepository()
	{
		try
		{
			// read the ChartBoostAndroid.cs and start parsing out the version string
			var writeCheck = File.ReadAllText( getScriptInterfaceRootPath() + "/ChartBoostAndroid.cs" );
			var range = writeCheck.Substring( writeCheck.IndexOf( "getVersionNumber", System.StringComparison.Ordinal ) );
			var quoteRange = range.Substring( range.IndexOf( "return ", System.StringComparison.Ordinal ) );
			var endSemiColon = quoteRange.IndexOf( ";", System.StringComparison.Ordinal );
			if( endSemiColon == -1 )
			{
				Debug.LogError( "failed to find end of code statement after version number. bailing out!." );
				return false;
			}
			var startQuote = quoteRange.IndexOfAny( new char[] { '\'', '"' } );
			var endQuote = quoteRange.IndexOfAny( new char[] { '\'', '"' }, startQuote + 1 );
			if( endQuote == -1 || startQuote == -1 || endQuote > endSemiColon )
			{
				Debug.LogError( "failed to find quotes surrounding version number. bailing out!." );
				return false;
			}
			
			ModifyBuildProcess.bundleVersionNumber = quoteRange.Substring( startQuote + 1, endQuote - startQuote - 1 );
			
			return true;
		}
		catch( System.Exception )
		{
			Debug.LogError( "failed to find ChartBoostAndroid.cs. bailing out!" );
			return false;
		}
	}
	
	
	public static string getScriptInterfaceRootPath()
	{
		var path = AssetDatabase.GetAssetPath( MonoScript.FromScriptableObject( ScriptableObject.CreateInstance( "SRDefaultWarningsScriptObject" ) ) );
		
		return Application.dataPath + "/" + path.Replace( "Assets/", "" ).Replace( "SRDefaultWarningsScriptObject.cs", "" ).TrimEnd( '/' ) + "/Resources/Plugins/Android";
	}
	
	
	public static void copyPrebackResourcesToProject()
	{
		if( !Directory.Exists( AndroidPluginsDir ) )
			Directory.CreateDirectory( AndroidPluginsDir );
		
		var writeCheck = File.ReadAllText( getScriptInterfaceRootPath() + "/ChartBoostAndroid.cs" );
		
		if( writeCheck.Contains( "libs_versions_list\",\"" ) )
		{
			var range = writeCheck.Substring( writeCheck.IndexOf( "libs_versions_list", System.StringComparison.Ordinal ) );
			var quoteRange = range.Substring( range.IndexOf( "return ", System.StringComparison.Ordinal ) );
			var startQuote = quoteRange.IndexOfAny( new char[] { '\'', '"' } );
			var endQuote = quoteRange.IndexOfAny( new char[] { '\'', '"' }, startQuote + 1 );
			
			ModifyBuildProcess.bundleLibVersionNumber = quoteRange.Substring( startQuote + 1, endQuote - startQuote - 1 );
		}
		else
		{
			ModifyBuildProcess.bundleLibVersionNumber = "3.1.8";
		}
		
		copyFileFromNameToPluginsDirectory( "Chartboost.jar" );
		copyFileFromNameToPluginsDirectory( "AndroidManifest.xml" );
		copyFileFromNameToPluginsDirectory( "com.ex2d.pluginprovider.chartboost.jar" );
	}
	
	
	private static void copyFileFromNameToPluginsDirectory( string filename )
	{
		var srcPath = getScriptInterfaceRootPath() + "/" + filename;
		var destPath = AndroidPluginsDir + "/" + filename;

		if (File.Exists(destPath))
		{
			File.Delete(destPath);
		}

		File.Copy( srcPath, destPath );
	}
	#endregion
}
