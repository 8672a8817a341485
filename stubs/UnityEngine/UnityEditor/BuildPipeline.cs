// Stands in for the UnityEditor calls the editor step makes: BuildPipeline.BuildAssetBundle writes the stand-in's bundle format.
using System.IO;
using UnityEngine;

namespace UnityEditor
{
	public enum BuildAssetBundleOptions { CollectDependencies = 1048576, CompleteAssets = 2097152, DeterministicAssetBundle = 268435456 }
	public enum BuildTarget { Android = 13 }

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
		public static bool BuildAssetBundle(Object mainAsset, Object[] assets, string pathName, BuildAssetBundleOptions options, BuildTarget target)
		{
			return BuildAssetBundle(mainAsset, assets, pathName);
		}
	}
}
