/*
 * Keeps static pools of inactive GameObjects so they can be reused instead of being created and
 * destroyed. Add registers a prototype under "group/name" and preloads copies into a free list
 * keyed by the prototype's name alone. Spawn looks the prototype up, and Instantiate pops a free
 * copy or clones a new one, records it in mUsed and sends OnSpawned. Destroy returns objects found
 * in mUsed to the free list after OnDespawned and truly destroys anything else, optionally after a
 * delay run on a hidden Runner. Particle effects use separate capped lists and are switched off
 * after PARTICLE_LIFE seconds rather than returned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 对像池(静态): 原型按组和名字登记, 实例按原型的名字回收再用.
/// 取出时发OnSpawned, 回收时发OnDespawned; 不是池里的对像直接销毁; 可以延时回收.
/// 特效另有池: 每种最多max个, 播放PARTICLE_LIFE秒后回收.
/// </summary>
public static class wlPool
{
	// 用来跑延时的协程
	class Runner : MonoBehaviour
	{
	}

	/// <summary>
	/// One effect's pool: the cap, whether it may go past the cap, and every copy, active or not.
	/// </summary>
	class Particles
	{
		public int max;
		public bool canGrow;
		public List<GameObject> objs = new List<GameObject>();
	}

	public const float PARTICLE_LIFE = 2f;

	/// <summary>
	/// Prototypes are keyed by group and name, but free lists by name alone, so same-named
	/// prototypes in different groups share one free list.
	/// </summary>
	static Dictionary<string, Object> mProtos = new Dictionary<string, Object>();
	static Dictionary<string, List<GameObject>> mFree = new Dictionary<string, List<GameObject>>();
	/// <summary>
	/// Objects currently handed out, with the prototype name they return to; Destroy recycles only
	/// objects found here.
	/// </summary>
	static Dictionary<GameObject, string> mUsed = new Dictionary<GameObject, string>();
	static Dictionary<string, Particles> mParticles = new Dictionary<string, Particles>();
	static Runner mRunner;

	// 登记原型, 并预先生成num个
	public static void Add(string group, GameObject o, int num)
	{
		if (o == null)
			return;
		mProtos[group + "/" + o.name] = o;
		List<GameObject> free = GetList(mFree, o.name);
		for (int i = 0; i < num; i++)
		{
			GameObject go = Object.Instantiate(o) as GameObject;
			go.SetActive(false);
			free.Add(go);
		}
	}

	public static Object GetObj(string group, string name)
	{
		Object o;
		mProtos.TryGetValue(group + "/" + name, out o);
		return o;
	}

	public static GameObject Spawn(string group, string name)
	{
		Object o = GetObj(group, name);
		if (o == null)
		{
			Debug.LogError("wlPool: " + group + "/" + name + " not added");
			return null;
		}
		return Instantiate(o);
	}

	public static GameObject Instantiate(Object o)
	{
		GameObject proto = o as GameObject;
		// Anything that is not a GameObject is cloned plainly and never pooled.
		if (proto == null)
			return Object.Instantiate(o) as GameObject;
		return Instantiate(o, proto.transform.position, proto.transform.rotation);
	}

	public static GameObject Instantiate(Object o, Vector3 position, Quaternion rotation)
	{
		GameObject go = null;
		List<GameObject> free = GetList(mFree, o.name);
		// Free entries that were destroyed elsewhere come back as null and are skipped.
		while (go == null && free.Count > 0)
		{
			go = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		if (go == null)
		{
			go = Object.Instantiate(o, position, rotation) as GameObject;
			if (go == null)
				return null;
		}
		else
		{
			go.transform.position = position;
			go.transform.rotation = rotation;
		}
		mUsed[go] = o.name;
		go.SetActive(true);
		// Sent after activation so the object and its children are active when the message
		// arrives.
		Send(go, "OnSpawned");
		return go;
	}

	// 不进池的静态对像
	public static GameObject InstantiateStatic(GameObject o, Vector3 position, Quaternion rotation)
	{
		GameObject go = Object.Instantiate(o, position, rotation) as GameObject;
		wlUtil.SetStatic(go, true);
		return go;
	}

	public static void Destroy(GameObject o)
	{
		if (o == null)
			return;
		string name;
		if (!mUsed.TryGetValue(o, out name))
		{
			Object.Destroy(o);
			return;
		}
		mUsed.Remove(o);
		// Sent before deactivation for the same reason. The object is then unparented so that
		// destroying its parent does not take it along.
		Send(o, "OnDespawned");
		o.SetActive(false);
		o.transform.parent = null;
		GetList(mFree, name).Add(o);
	}

	public static void Destroy(GameObject o, float delay)
	{
		if (delay <= 0)
		{
			Destroy(o);
			return;
		}
		// Delayed returns run as coroutines on the Runner, which is created on first use and kept
		// across scene loads.
		GetRunner().StartCoroutine(_Destroy(o, delay));
	}

	static IEnumerator _Destroy(GameObject o, float delay)
	{
		yield return new WaitForSeconds(delay);
		Destroy(o);
	}

	// 特效池: 预先生成num个, 最多max个(canGrow时不限)
	public static void AddParticle(GameObject o, int num, int max, bool canGrow)
	{
		if (o == null)
			return;
		Particles p;
		if (!mParticles.TryGetValue(o.name, out p))
		{
			p = new Particles();
			mParticles[o.name] = p;
		}
		p.max = max;
		p.canGrow = canGrow;
		// This only tops up the pool: with 2 copies and num 5, three are created. Copies are never
		// removed here.
		for (int i = p.objs.Count; i < num; i++)
		{
			GameObject go = Object.Instantiate(o) as GameObject;
			go.SetActive(false);
			p.objs.Add(go);
		}
	}

	// 取一个空闲的特效, 都在播放且到了上限时返回null
	public static GameObject InstantiateParticle(GameObject o, Vector3 position, Quaternion rotation)
	{
		if (o == null)
			return null;
		Particles p;
		if (!mParticles.TryGetValue(o.name, out p))
		{
			// An unregistered effect gets a pool capped at one copy that cannot grow.
			AddParticle(o, 0, 1, false);
			p = mParticles[o.name];
		}
		p.objs.RemoveAll(x => x == null);
		GameObject go = p.objs.Find(x => !x.activeSelf);
		if (go == null)
		{
			// Example: with max 3, three copies all still playing and canGrow false, this returns
			// null.
			if (p.objs.Count >= p.max && !p.canGrow)
				return null;
			go = Object.Instantiate(o) as GameObject;
			p.objs.Add(go);
		}
		go.transform.parent = null;
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.SetActive(true);
		// Each use schedules deactivation. The copy stays in objs and becomes free again once it
		// is inactive.
		GetRunner().StartCoroutine(_StopParticle(go));
		return go;
	}

	static IEnumerator _StopParticle(GameObject o)
	{
		yield return new WaitForSeconds(PARTICLE_LIFE);
		if (o != null)
			o.SetActive(false);
	}

	// 按名字取列表, 没有就新建(空闲的对像; wlPoolMgr的缓存)
	internal static List<GameObject> GetList(Dictionary<string, List<GameObject>> lists, string name)
	{
		List<GameObject> list;
		if (!lists.TryGetValue(name, out list))
		{
			list = new List<GameObject>();
			lists[name] = list;
		}
		return list;
	}

	static Runner GetRunner()
	{
		if (mRunner == null)
		{
			GameObject go = new GameObject("wlPool");
			Object.DontDestroyOnLoad(go);
			mRunner = go.AddComponent<Runner>();
		}
		return mRunner;
	}

	// 发给对像和它所有激活的子对像
	internal static void Send(GameObject o, string msg)
	{
		Transform[] ts = o.GetComponentsInChildren<Transform>();
		for (int i = 0; i < ts.Length; i++)
		{
			ts[i].gameObject.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
