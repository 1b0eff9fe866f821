/*
 * Holds named configuration rows, each typed by a string, and serves them through a name-keyed
 * dictionary. InitMap must run before HasConfigDefine or getConfig, since both read only _map and
 * never dataList.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

using Data;
using EvroLio.Utils;

[System.Serializable]
[DataFromJson( typeof( GlobalConfig ), jsonPath = @"Assets/Data/Raw/global_config.json", assetPath = @"Assets/Data/GlobalConfig.asset" )]
public class GlobalConfigData
{
    public string name;
    public string type;
    public int intValue;
    public float floatValue;
    /// <summary>
    /// Stored as an int; getConfig treats only 1 as true.
    /// </summary>
    public int boolValue;
    public string stringValue;
}

public class GlobalConfig : AssetData<GlobalConfigData>
{
    public Dictionary<string, GlobalConfigData> _map = new Dictionary<string, GlobalConfigData>();

    public bool HasConfigDefine( string name )
    {
        return _map.ContainsKey(name);
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated name, so every row's name must be distinct.
    /// </summary>
    public void InitMap()
    {
        _map.Clear();
        foreach (GlobalConfigData d in dataList)
        {
            _map.Add(d.name, d);
        }
    }

    public void Reset()
    {
        _map.Clear();
        InitMap();
    }

    /// <summary>
    /// Returns a boxed int, string, bool or float chosen by the row's type text, so callers must
    /// cast; any other type text yields null.
    /// </summary>
    public object getConfig(string name)
    {
        if (!_map.ContainsKey(name))
        {
            Debug.LogError(name);
        }
        GlobalConfigData data = _map[name];
        if (data.type == "int")
        {
            return data.intValue;
        }
        else if (data.type == "string")
        {
            return data.stringValue;
        }
        else if (data.type == "bool")
        {
            return data.boolValue == 1;
        }
        else if (data.type == "float")
        {
            return data.floatValue;
        }
        else
            return null;
    }
}
