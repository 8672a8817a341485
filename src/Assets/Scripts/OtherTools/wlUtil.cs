/*
 * Static helpers. They cover lenient number parsing, digit-to-Chinese lookup, private-field writes
 * through reflection, iTween timers and bulk stopping, sprite sizing, recursive collider,
 * static-flag and layer changes, and date-string arithmetic and formatting. Hierarchy searches by
 * name or slash-separated path go breadth-first through one shared static queue. Date helpers
 * parse with TryParse, so text that fails to parse counts as DateTime.MinValue rather than raising
 * an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class wlUtil {
    /// <summary>
    /// Only controls whether Find logs an error for a missing path.
    /// </summary>
    public static bool IS_DEBUG = true;

    /// <summary>
    /// Any parse failure, whether null, empty, non-numeric or overflowing, returns 0, so a result
    /// of 0 can't be told apart from bad input; wlStringStream depends on this fallback.
    /// </summary>
    public static int ToInt(this string s)
    {
        try
        {
            return int.Parse(s);
        }
        catch
        {
            return 0;
        }
    }

    private static string[] sCHNum = {"零", "一", "二", "三", "四", "五", "六", "七", "八", "九"};

    /// <summary>
    /// v must be 0 to 9; other values throw IndexOutOfRangeException.
    /// </summary>
    public static string Num2CHStr(int v)
    {
        return sCHNum[v];
    }

    /// <summary>
    /// Looks only for non-public instance fields declared on the runtime type, so private fields of
    /// base classes are not found. A missing field leaves field null, and SetValue then throws.
    /// </summary>
    public static void SetPrivateField(this object instance, string fieldname, object value)
    {
        System.Reflection.BindingFlags bindFlags = System.Reflection.BindingFlags.Instance
        | System.Reflection.BindingFlags.NonPublic;
        System.Type instanceType = instance.GetType();
        System.Reflection.FieldInfo field = instanceType.GetField(fieldname, bindFlags);
        field.SetValue(instance, value);
    }
    
    /// <summary>
    /// The tween only works as a timer: it moves a dummy value from 0 to 1 over delay seconds, then
    /// sends func as the completion message to funcObj.
    /// </summary>
    public static void DelayCall(GameObject obj, float delay, string func, GameObject funcObj)
    {
        iTween.ValueTo(obj, iTween.Hash(
                "from", 0f, 
                "to", 1f, 
                "onupdate", "_OnUpdate",
                "time", delay, 
                "onComplete", func,
                "onCompleteTarget", funcObj));

    }

    private static char[] PATH_SPLIT = {'/'};
    /// <summary>
    /// A queue shared by every _Find call, which clears it on entry.
    /// </summary>
    private static BetterList<Transform> _TempList = new BetterList<Transform>();

    /// <summary>
    /// Returns 0f on any parse failure, the same fallback as ToInt.
    /// </summary>
    public static float ToFloat(string s)
    {
        try
        {
            return float.Parse(s);
        }
        catch
        {
            return 0f;
        }
    }

    /// <summary>
    /// The size is the sprite rectangle plus padding on both sides; width 100 with left 2 and right
    /// 3 gives 105. If the sprite is missing, an error is logged and the size is left unchanged.
    /// </summary>
    public static void SetOriginSize(UISprite u)
    {
        UISpriteData data = u.atlas.GetSprite(u.spriteName);
        if (data == null)
        {
            Debug.LogError(u.spriteName + " not found sprite");
            return;
        }
		int w = data.width + data.paddingLeft + data.paddingRight;
		int h = data.height + data.paddingBottom + data.paddingTop;
        u.SetDimensions(w, h);
    }

    /// <summary>
    /// Scales uniformly so the longer side becomes size: 200x100 with size 50 gives a scale of
    /// 0.25. When the sprite is missing, the existing dimensions are used.
    /// </summary>
    public static void SetOriginSize(UISprite u, float size)
    {
        SetOriginSize(u);

        float num = 1f;
        if (u.width > u.height)
        {
            num = size / (float)u.width;
        }
        else
        {
            num = size / (float)u.height;
        }
        u.transform.localScale = new Vector3(num, num, num);
    }

    public static void DisableCollider(GameObject o)
    {
        Collider c = o.GetComponent<Collider>();
        if (c)
            c.enabled = false;

        // Without the includeInactive argument, colliders on inactive children are left untouched.
        Collider[] colliders = o.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }
    }

    public static void EnableCollider(GameObject o)
    {
        Collider c = o.GetComponent<Collider>();
        if (c)
            c.enabled = true;

        Collider[] colliders = o.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = true;
        }
    }

    public static void SetStatic(GameObject o, bool v)
    {
        // With true, inactive children are included, and the root's own Transform is included too.
        Transform[] trans = o.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < trans.Length; i++)
        {
            trans[i].gameObject.isStatic = v;
        }
    }

    public static void SetLayer(GameObject o, int v)
    {
        Transform[] trans = o.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < trans.Length; i++)
        {
            trans[i].gameObject.layer = v;
        }
    }

    /// <summary>
    /// Unloading finishes asynchronously; callers can yield on the returned operation.
    /// </summary>
    public static AsyncOperation ReleaseUnusedResources()
    {
        return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Multiplies each component separately: (1,2,3) and (4,5,6) give (4,10,18).
    /// </summary>
    public static Vector3 Vector3Multiply(Vector3 v1, Vector3 v2)
    {
        return new Vector3() { x = v1.x * v2.x, y = v1.y * v2.y, z = v1.z * v2.z };
    }

    /// <summary>
    /// Stops every registered tween's target, skipping targets that are null or destroyed, then
    /// empties the registry so none of the entries remain.
    /// </summary>
    public static void StopItween()
    {
        Debug.Log("stop");
        for (int i = 0; i < iTween.tweens.Count; i++)
        {
            Hashtable h = iTween.tweens[i] as Hashtable;
            GameObject target = (GameObject)h["target"];

            if (target == null)
                continue;

            iTween.Stop(target);
        }
        iTween.tweens.Clear();
    }

    public static void StopItween(GameObject target, string type)
    {
        Debug.Log("stop2");
        iTween[] itweenArray = target.GetComponents<iTween>();
        foreach (iTween t in itweenArray)
        {
            // iTween type and method are joined, e.g. "move" and "to" give "moveto", and matched
            // against type ignoring case.
            string strtype = t.type + t.method;
            if (strtype.Length < type.Length) continue;

            if (strtype.ToLower() == type.ToLower())
                t.SendMessage("Dispose");
        }
    }

    /// <summary>
    /// Fires the oncomplete message of each pending tween without stopping the tween. The registry
    /// is copied to an array first so callbacks that change it don't disturb the loop.
    /// </summary>
    public static void WhenStopItween()
    {
        string strType = "oncomplete";

        Hashtable[] tmpTween = iTween.tweens.ToArray();
        foreach (Hashtable r_Tween in tmpTween)
        {
            // Tweens flagged "ischild" are skipped. The message goes to oncompletetarget if one is
            // set, otherwise to the tween's own target, with oncompleteparams when present.
            if (r_Tween.Contains(strType) && !r_Tween.Contains("ischild"))
            {
                GameObject target;
                if (r_Tween.Contains(strType + "target"))
                    target = (GameObject)r_Tween[strType + "target"];
                else
                    target = (GameObject)r_Tween["target"];

                if (target == null)
                    continue;

                if (r_Tween.Contains(strType + "params"))
                    target.SendMessage((string)r_Tween[strType], r_Tween[strType + "params"], SendMessageOptions.DontRequireReceiver);
                else
                    target.SendMessage((string)r_Tween[strType], SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public static Vector3 Lerp(Vector3 from, Vector3 to, float delta)
    {
        return new Vector3(Mathf.Lerp(from.x, to.x, delta), Mathf.Lerp(from.y, to.y, delta), Mathf.Lerp(from.z, to.z, delta));
    }

    /// <summary>
    /// The components are interpolated on their own with no normalization, and Mathf.Lerp clamps
    /// delta to the range 0 to 1.
    /// </summary>
    public static Quaternion Lerp(Quaternion from, Quaternion to, float delta)
    {
        return new Quaternion(Mathf.Lerp(from.x, to.x, delta), Mathf.Lerp(from.y, to.y, delta), Mathf.Lerp(from.z, to.z, delta), Mathf.Lerp(from.w, to.w, delta));
    }

    public static string GetTimeString()
    {
        return System.DateTime.Now.ToString();
    }

    public static string GetOffsetDayString(string from, double days)
    {
        System.DateTime t;
        System.DateTime.TryParse(from, out t);
        return t.AddDays(days).ToString();
    }

    /// <summary>
    /// An int argument chooses this overload, so passing 1 adds one second while passing 1.0 adds
    /// one day.
    /// </summary>
    public static string GetOffsetDayString(string from, int seconds)
    {
        System.DateTime t;
        System.DateTime.TryParse(from, out t);
        return t.AddSeconds(seconds).ToString();
    }

    /// <summary>
    /// Counts from midnight today, not from the current time.
    /// </summary>
    public static string GetOffsetDayString(double days)
    {
        return System.DateTime.Today.AddDays(days).ToString();
    }

    public static string GetOffsetSecondsString(double second)
    {
        return System.DateTime.Now.AddSeconds(second).ToString();
    }
    
    public static string GetTimeString(long v)
    {
        // v is a Windows file time, in 100-nanosecond ticks, converted to local time.
        return System.DateTime.FromFileTime(v).ToString();
    }

    public static int GetTimeDistance(string from, string to)
    {
        System.DateTime f;
        System.DateTime.TryParse(from, out f);
        System.DateTime t;
        System.DateTime.TryParse(to, out t);

        // Times of day are dropped by round-tripping through the long date text, so 23:00 one day
        // to 01:00 the next gives 1.
        System.DateTime dt1 = System.DateTime.Parse(t.ToLongDateString());
        System.DateTime dt2 = System.DateTime.Parse(f.ToLongDateString());
        return (int)(dt1 - dt2).TotalDays;
    }

    public static bool IsTimeAbove(string from, string to)
    {
        System.DateTime f;
        System.DateTime.TryParse(from, out f);
        System.DateTime t;
        System.DateTime.TryParse(to, out t);

        // True only when from is strictly later; if neither string parses, both are MinValue and
        // the result is false.
        return f > t;
    }

    public static string GetDaySecond(int seconds)
    {
        string returnStr;
        // 90061 seconds gives 1天1时1分1秒 and 3600 gives 1时; zero parts are left out, so 0 gives an
        // empty string.
        int d = seconds / 86400;
        int h = (seconds - d * 86400) / 3600;
        int m = (seconds - d * 86400 - h * 3600) / 60;
        int s = seconds - d * 86400 - h * 3600 - m * 60;
        
        string dStr = d.ToString() + "天";
        string hStr = h.ToString() + "时";
        string mStr = m.ToString() + "分";
        string sStr = s.ToString() + "秒";

        if (d == 0)
            dStr = string.Empty;

        if (h == 0)
            hStr = string.Empty;

        if (m == 0)
            mStr = string.Empty;

        if (s == 0)
            sStr = string.Empty;
        
        returnStr = dStr + hStr + mStr + sStr;

        return returnStr;
    }
    
    public static string GetTimeRest(string from, string to)
    {
        System.DateTime f;
        System.DateTime.TryParse(from, out f);
        System.DateTime t;
        System.DateTime.TryParse(to, out t);

        System.TimeSpan ts = t - f;
        // More than one whole day shows the days rounded up, so 3 days 5 hours gives 4天. Otherwise
        // only the within-day part shows, so 1 day 2 hours gives 02:00:00.
        if (ts.Days > 1)
            return (ts.Days + 1) + "天";
        else
            return string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds); 
    }

    /// <summary>
    /// Breadth-first search over descendants, excluding obj itself; direct children are checked
    /// before any grandchild, and the first exact name match wins.
    /// </summary>
    private static GameObject _Find(GameObject obj, string name)
    {
        _TempList.Clear();
        foreach (Transform c in obj.transform)
        {
            if (c.name.CompareTo(name) == 0)
            {
                return c.gameObject;
            }
            _TempList.Add(c);
        }

        while (_TempList.size > 0)
        {
            Transform t = _TempList[0];
            _TempList.RemoveAt(0);

            foreach (Transform c in t)
            {
                if (c.name.CompareTo(name) == 0)
                {
                    return c.gameObject;
                }
                _TempList.Add(c);
            }
        }
        return null;
    }

    public static GameObject Find(GameObject obj, string name)
    {
        // Each path segment is searched breadth-first under the previous match, so in "A/B" B can
        // be any descendant of A. The first missing segment makes the result null.
        string[] splits = name.Split(PATH_SPLIT);
        for (int i = 0; i < splits.Length; ++i)
        {
            obj = _Find(obj, splits[i]);
            if (obj == null)
            {
                if (IS_DEBUG)
                {
                    Debug.LogError(name + " not found");
                }
                break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Checks only direct children, not deeper descendants.
    /// </summary>
    public static GameObject FindOneLayer(GameObject obj, string name)
    {
        foreach (Transform c in obj.transform)
        {
            if (c.name.CompareTo(name) == 0)
            {
                return c.gameObject;
            }
        }
        return null;
    }

    public static Transform[] FindObjects(string name)
    {
        List<Transform> objs = new List<Transform>();
        // FindObjectsOfType returns only active objects, so inactive ones with the name are not
        // found.
        Transform[] trans = GameObject.FindObjectsOfType<Transform>();
        for (int i = 0; i < trans.Length; ++i)
        {
            if (trans[i].name.CompareTo(name) == 0)
            {
                objs.Add(trans[i]);
            }
        }
        return objs.ToArray();
    }

    /// <summary>
    /// The parent is briefly reset to origin, identity rotation and unit scale, so reparenting
    /// makes the child's local pose equal its old world pose; restoring the parent then moves the
    /// child along with it. For example, a child at world (1,0,0) under a parent at (5,0,0) ends at
    /// (6,0,0).
    /// </summary>
    public static void AddChild(Transform parent, Transform child)
    {
        Vector3 pos = parent.position;
        Quaternion qua = parent.rotation;
        Vector3 scale = parent.localScale;
        parent.position = Vector3.zero;
        parent.rotation = Quaternion.identity;
        parent.localScale = Vector3.one;

        child.parent = parent;

        parent.position = pos;
        parent.rotation = qua;
        parent.localScale = scale;
    }
}
