// Stands in for the Scut client's ActionParam: the named values a caller hands to an action's SendParameter.
using System;
using System.Collections.Generic;
using System.Globalization;

public class ActionParam
{
    private Dictionary<string, object> mValues = new Dictionary<string, object>();

    public object this[string key]
    {
        get
        {
            object value;
            mValues.TryGetValue(key, out value);
            return value;
        }
        set { mValues[key] = value; }
    }

    // 取值并转换类型，没有设置的键返回默认值
    public T Get<T>(string key)
    {
        object value = this[key];
        return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}
