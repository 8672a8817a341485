// Stand-in for iTween's visual path editor add-on (iTweenPath): named paths placed in the scene, looked up by name.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	static Dictionary<string, iTweenPath> mPaths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void Awake()
	{
		mPaths[pathName.ToLowerInvariant()] = this;
	}

	void OnDestroy()
	{
		iTweenPath p;
		if (mPaths.TryGetValue(pathName.ToLowerInvariant(), out p) && p == this) mPaths.Remove(pathName.ToLowerInvariant());
	}

	// the nodes of the path of that name (the name's case does not matter), or null
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath p;
		if (requestedName != null && mPaths.TryGetValue(requestedName.ToLowerInvariant(), out p) && p != null)
			return p.nodes.ToArray();
		Debug.LogError("iTweenPath: no path named " + requestedName);
		return null;
	}
}
