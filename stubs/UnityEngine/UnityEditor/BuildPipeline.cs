// Stands in for the UnityEditor calls the editor step makes: BuildPipeline.BuildAssetBundle writes the stand-in's bundle format.
using System.IO;
using UnityEngine;

namespace UnityEditor
{
	public static class BuildPipeline
	{
		// the objects and everything they reference, written to pathName (see Serializer.cs for the format)
		public static bool BuildAssetBundle(Object mainAsset, Object[] assets, string pathName)
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(pathName));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(pathName, Serializer.WriteBundle(mainAsset, assets));
			return true;
		}
	}
}
