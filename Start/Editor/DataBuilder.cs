// The editor step for data.wl: makes each data table from its tab-separated source and writes them as one encoded bundle.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class DataBuilder
{
	// sourceDir holds <Name>.txt for each table DataManager loads; outFile is data.wl. Run in edit mode.
	public static void Build(string sourceDir, string outFile)
	{
		string[] files = Directory.GetFiles(sourceDir, "*.txt");
		System.Array.Sort(files, System.StringComparer.Ordinal);
		List<Object> tables = new List<Object>();
		foreach (string file in files)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			wlDataObject table = DataManager.CreateInstance(name);
			if (table == null)
			{
				throw new InvalidDataException("DataManager has no table named " + name);
			}
			List<string[]> rows = new List<string[]>();
			foreach (string line in File.ReadAllText(file).Split('\n'))
			{
				string row = line.TrimEnd('\r');
				if (row.Length > 0)
				{
					rows.Add(row.Split('\t'));
				}
			}
			table.InitFromStringTable(rows.ToArray());
			table.name = name;
			tables.Add(table);
		}

		string bundleFile = outFile + ".bundle";
		UnityEditor.BuildPipeline.BuildAssetBundle(null, tables.ToArray(), bundleFile);
		GameObject holder = new GameObject("DataBuilder");
		VersionManager encoder = holder.AddComponent<VersionManager>();
		File.WriteAllBytes(outFile, encoder.Encode(VersionManager.ENCODE_NUM, File.ReadAllBytes(bundleFile)));
		Object.DestroyImmediate(holder);
		File.Delete(bundleFile);
	}
}
