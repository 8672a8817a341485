// The editor step for the maps: turns a map's view source (assets/views/map{n}.txt, the regions as laid out in the
// editor) into the bundles a run loads, with the game's own converters (RegionObj.*FromGameObject, RegionData):
// map{n}.wl holds the MapManager "map{n}" (each region's RegionData, the pool's names, type numbers and counts),
// newmap{n}.wl the map's own prefabs and each region's path as a pool prefab (RegionData.CreateRegion spawns it);
// the prefabs shared by the maps are those of common.txt (common.wl).
// A region is a top-level object with a child "path" (wlPathPoint, its children the control points), a child "land"
// (terrain pieces) and a child "obstacle" (obstacles, power-ups, Land* triggers). A piece is named after its prefab and
// placed by its transform; a BoxCollider on it gives the piece's own size. Other top-level objects are prefabs.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class MapBuilder
{
	// writes map{n}.wl and newmap{n}.wl to androidDir; returns the names of the objects each file holds
	public static Dictionary<string, List<string>> Build(string views, string map, string androidDir, VersionManager vm)
	{
		List<Object> common = ViewBuilder.Load(Path.Combine(views, "common.txt"));
		List<Object> own = ViewBuilder.Load(Path.Combine(views, map + ".txt"));
		List<GameObject> protos = new List<GameObject>(), regions = new List<GameObject>(), newmap = new List<GameObject>();
		foreach (Object o in common) if (o is GameObject) protos.Add((GameObject)o);
		foreach (Object o in own)
		{
			GameObject go = o as GameObject;
			if (go == null) continue;
			if (go.transform.Find("path") != null) regions.Add(go);
			else { protos.Add(go); newmap.Add(go); }
		}

		MapManager mm = ScriptableObject.CreateInstance<MapManager>();
		mm.name = map;
		mm.mapId = int.Parse(map.Substring(3));
		mm.regionNames = new List<string>();
		mm.regionData = new List<RegionData>();
		mm.prefabs = new List<GameObject>();
		mm.poolObjNames = new List<string>();
		mm.poolObjTypes = new List<int>();
		mm.poolObjNums = new List<int>();
		foreach (GameObject p in protos) AddType(mm, p.name);

		List<GameObject> made = new List<GameObject>();
		foreach (GameObject region in regions)
		{
			RegionData rd = new RegionData();
			rd.mName = region.name;
			GameObject path = region.transform.Find("path").gameObject;
			wlPathPoint wp = path.GetComponent<wlPathPoint>();
			wp.isRegionPath = true;
			wp.SetCPValues(true);
			GameObject pathProto = (GameObject)Object.Instantiate(path);
			pathProto.name = region.name + "_path";
			pathProto.transform.localPosition = Vector3.zero;
			newmap.Add(pathProto);
			made.Add(pathProto);
			rd.mPathPoint = RegionObj.PathPointFromGameObject(AddType(mm, pathProto.name), path);

			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (GameObject piece in Pieces(region, "land"))
			{
				GameObject proto = protos.Find(p => p.name == piece.name);
				GameObject o = Place(piece, proto, made);
				rd.Add(RegionObj.NormalFromGameObject(mm.poolObjNames.IndexOf(piece.name), piece.name, o));
				Count(counts, piece.name);
			}
			foreach (GameObject piece in Pieces(region, "obstacle"))
			{
				GameObject proto = protos.Find(p => p.name == piece.name);
				GameObject o = Place(piece, proto, made);
				wlPathMark mark = o.GetComponent<wlPathMark>();
				if (mark == null) mark = o.AddComponent<wlPathMark>();
				mark.fPercent = Nearest(wp, o.transform.position);
				mark.fPathDistance = mark.fPercent * wp.GetLength();
				bool modified = false;
				rd.Add(RegionObj.ObstacleFromGameObject(mm.poolObjNames.IndexOf(piece.name), o, Vector3.zero, Quaternion.identity, piece.name, proto, protos, ref modified));
				Count(counts, piece.name);
			}
			rd.CreateLink();
			mm.regionNames.Add(region.name);
			mm.regionData.Add(rd);
			foreach (KeyValuePair<string, int> c in counts)
			{
				int i = mm.poolObjNames.IndexOf(c.Key);
				if (c.Value > mm.poolObjNums[i]) mm.poolObjNums[i] = c.Value;
			}
		}

		Write(vm, mm, new List<Object> { mm }, Path.Combine(androidDir, map + ".wl"));
		Write(vm, newmap[0], new List<Object>(newmap.ToArray()), Path.Combine(androidDir, "new" + map + ".wl"));
		Dictionary<string, List<string>> names = new Dictionary<string, List<string>>();
		names[map] = new List<string> { map };
		names["new" + map] = newmap.ConvertAll(o => o.name);
		foreach (GameObject o in made) Object.DestroyImmediate(o);
		foreach (Object o in common) if (o is GameObject) Object.DestroyImmediate(o);
		foreach (Object o in own) if (o is GameObject) Object.DestroyImmediate(o);
		Object.DestroyImmediate(mm);
		return names;
	}

	static int AddType(MapManager mm, string name)
	{
		mm.poolObjNames.Add(name);
		mm.poolObjTypes.Add(mm.poolObjNames.Count - 1);
		mm.poolObjNums.Add(1);
		return mm.poolObjNames.Count - 1;
	}

	static void Count(Dictionary<string, int> counts, string name)
	{
		int n;
		counts.TryGetValue(name, out n);
		counts[name] = n + 1;
	}

	static List<GameObject> Pieces(GameObject region, string layer)
	{
		List<GameObject> l = new List<GameObject>();
		Transform t = region.transform.Find(layer);
		if (t != null) foreach (Transform c in t) l.Add(c.gameObject);
		return l;
	}

	// a copy of the prefab where the piece is laid out (the converters read the prefab's components)
	static GameObject Place(GameObject piece, GameObject proto, List<GameObject> made)
	{
		if (proto == null) throw new InvalidDataException(piece.transform.root.name + ": no prefab named " + piece.name);
		GameObject o = (GameObject)Object.Instantiate(proto);
		o.name = piece.name;
		o.transform.parent = piece.transform.parent;
		o.transform.localPosition = piece.transform.localPosition;
		o.transform.localRotation = piece.transform.localRotation;
		o.transform.localScale = piece.transform.localScale;
		BoxCollider size = piece.GetComponent<BoxCollider>(), box = o.GetComponent<BoxCollider>();
		if (size != null && box != null)
		{
			box.center = size.center;
			box.size = size.size;
		}
		made.Add(o);
		return o;
	}

	// the percent of the path nearest to p (region coordinates)
	static float Nearest(wlPathPoint wp, Vector3 p)
	{
		float best = 0, bestD = float.MaxValue;
		for (int i = 0; i <= 1000; i++)
		{
			float d = (wp.GetPosition(i / 1000f) - p).sqrMagnitude;
			if (d < bestD) { bestD = d; best = i / 1000f; }
		}
		return best;
	}

	static void Write(VersionManager vm, Object main, List<Object> objs, string file)
	{
		string tmp = Path.GetTempFileName();
		try
		{
			UnityEditor.BuildPipeline.BuildAssetBundle(main, objs.ToArray(), tmp);
			File.WriteAllBytes(file, vm.Encode(VersionManager.ENCODE_NUM, File.ReadAllBytes(tmp)));
		}
		finally
		{
			File.Delete(tmp);
		}
	}
}
