/*
 * Pools instances of named prototypes, with separate pools for each manager component. Add
 * registers a prototype and preloads inactive copies into its cache. Spawn takes the last cached
 * copy or, when the cache is empty, a fresh one from Create, which names it like the prototype and
 * stamps a wlPoolMark. Despawn uses that mark to put the object back in its cache. SpawnExchange
 * first maps a map-data type number to a prototype name set by CreateExchangeIdx. DestroyAll
 * empties everything, so Add must run again before anything is spawned.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 地图对像的内存池: 按名字登记原型并预先生成一批(缓存), Spawn取出(发OnSpawned), Despawn收回(发OnDespawned).
/// 取出的对像带wlPoolMark, 记着原型的名字; 地图数据里的对像用类型号取(SpawnExchange)
/// </summary>
public class wlPoolMgr : MonoBehaviour
{
	private Dictionary<string, GameObject> mProtos = new Dictionary<string, GameObject>();
	private Dictionary<string, List<GameObject>> mCaches = new Dictionary<string, List<GameObject>>();
	private Dictionary<int, string> mExchange = new Dictionary<int, string>();
	/// <summary>
	/// Set only by Add and cleared by DestroyAll.
	/// </summary>
	private GameObject mLastCache;

	public void Add(GameObject o, int num)
	{
		if (o == null)
			return;
		mProtos[o.name] = o;
		List<GameObject> cache = wlPool.GetList(mCaches, o.name);
		for (int i = 0; i < num; i++)
		{
			GameObject go = Create(o);
			go.SetActive(false);
			cache.Add(go);
			mLastCache = go;
		}
	}

	// 最后一个预先生成的对像
	public GameObject GetLastCache()
	{
		return mLastCache;
	}

	public GameObject GetProto(string name)
	{
		GameObject o;
		mProtos.TryGetValue(name, out o);
		return o;
	}

	// 地图数据的类型号types[i]对应原型names[i]
	public void CreateExchangeIdx(List<string> names, List<int> types)
	{
		mExchange.Clear();
		if (names == null || types == null)
			return;
		// Stops at the shorter list; a repeated type keeps the last name given.
		for (int i = 0; i < names.Count && i < types.Count; i++)
		{
			mExchange[types[i]] = names[i];
		}
	}

	public GameObject Spawn(string name)
	{
		GameObject go = Take(name);
		if (go != null)
			Activate(go);
		return go;
	}

	public GameObject Spawn(string name, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		GameObject go = Take(name);
		if (go != null)
		{
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.transform.localScale = scale;
			Activate(go);
		}
		return go;
	}

	public GameObject SpawnExchange(int type, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		string name;
		if (!mExchange.TryGetValue(type, out name))
		{
			Debug.LogError("wlPoolMgr: no type " + type);
			return null;
		}
		return Spawn(name, position, rotation, scale);
	}

	public void Despawn(GameObject o)
	{
		if (o == null)
			return;
		wlPoolMark mark = o.GetComponent<wlPoolMark>();
		// Objects without a mark, or whose prototype is no longer registered (for example after
		// DestroyAll), are destroyed instead of cached.
		if (mark == null || !mProtos.ContainsKey(mark.mName))
		{
			Destroy(o);
			return;
		}
		List<GameObject> cache = wlPool.GetList(mCaches, mark.mName);
		// An object already in the cache is ignored, so a second Despawn does not add it twice.
		if (cache.Contains(o))
			return;
		// Objects that are already inactive get no OnDespawned.
		if (o.activeSelf)
			wlPool.Send(o, "OnDespawned");
		o.SetActive(false);
		// Idle copies sit under the manager; Take detaches them again.
		o.transform.parent = transform;
		cache.Add(o);
	}

	// 销毁所有缓存的对像, 清空原型
	public void DestroyAll()
	{
		// Only cached copies are destroyed. Objects still spawned are not tracked and survive, and
		// despawning them later destroys them.
		foreach (List<GameObject> cache in mCaches.Values)
		{
			for (int i = 0; i < cache.Count; i++)
			{
				if (cache[i] != null)
					Destroy(cache[i]);
			}
		}
		mCaches.Clear();
		mProtos.Clear();
		mExchange.Clear();
		mLastCache = null;
	}

	private GameObject Take(string name)
	{
		GameObject proto = GetProto(name);
		if (proto == null)
		{
			Debug.LogError("wlPoolMgr: " + name + " not added");
			return null;
		}
		List<GameObject> cache = wlPool.GetList(mCaches, name);
		// Last in, first out; entries destroyed while cached are discarded.
		while (cache.Count > 0)
		{
			GameObject go = cache[cache.Count - 1];
			cache.RemoveAt(cache.Count - 1);
			if (go != null)
			{
				go.transform.parent = null;
				return go;
			}
		}
		return Create(proto);
	}

	private GameObject Create(GameObject proto)
	{
		GameObject go = Instantiate(proto) as GameObject;
		go.name = proto.name;
		// A mark copied over from the prototype is reused and rewritten.
		wlPoolMark mark = go.GetComponent<wlPoolMark>();
		if (mark == null)
			mark = go.AddComponent<wlPoolMark>();
		mark.mName = proto.name;
		return go;
	}

	private void Activate(GameObject go)
	{
		go.SetActive(true);
		wlPool.Send(go, "OnSpawned");
	}
}
