// Stand-in for the device side of the plugin manager's native utilities: the device's id for
// this app's vendor, one id for this installation, kept across runs in a file under
// Application.persistentDataPath. See README.md.
using System;
using System.IO;
using UnityEngine;

namespace PM.Utils
{
	public class PMNativeUtils
	{
		public static string GetIdForVendor()
		{
			string file = Path.Combine(Application.persistentDataPath, "IdForVendor.txt");
			if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString().ToUpperInvariant());
			return File.ReadAllText(file);
		}
	}
}
