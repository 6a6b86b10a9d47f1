using System.IO;
using UnityEngine;

public static class FileUtils
{
	/// <summary>
	/// The folder for saved data, ending with a separator.
	/// </summary>
	public static string DataPath {
		get { return Application.persistentDataPath + Path.DirectorySeparatorChar; }
	}

	public static void CreateDirectoryInDataPath(string relativeDir) {
		Directory.CreateDirectory(DataPath + relativeDir);
	}
}
