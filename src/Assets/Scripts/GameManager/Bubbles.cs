/*
 * Lazily provides one persistent Bubbles component holding the bubble sprite array. It reuses any
 * scene instance, or else adds one to a GameObject named Bubbles, creating that object if needed,
 * and keeps it across scene loads.
 */
using UnityEngine;

public class Bubbles : MonoBehaviour
{
	static private Bubbles mInstance = null;
    public Sprite[] mSprites;
	static public Bubbles Instance
	{
		get
		{
			if(mInstance == null)
			{
				mInstance = GameObject.FindObjectOfType(typeof(Bubbles)) as Bubbles;
				if(mInstance == null)
					{
						GameObject go = GameObject.Find("Bubbles");
                        if (go == null)
                        {
                            go = new GameObject("Bubbles");
                        }
						mInstance = go.AddComponent<Bubbles>();
				}
				DontDestroyOnLoad(mInstance.gameObject);
			}
			return mInstance;
		}
	}
}
