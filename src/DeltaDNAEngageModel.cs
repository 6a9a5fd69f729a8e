using System.Collections.Generic;
using System;

/// <summary>
/// Stores string parameters by key. AddParam adds a new key or overwrites an existing one. GetParam
/// uses the dictionary indexer, which throws for an absent key, so callers check HasParam first.
/// </summary>
public class DeltaDNAEngageModel
{
    private Dictionary<string, string> parameters = new Dictionary<string, string>();

    public DeltaDNAEngageModel(){
    
    }

    public void AddParam(string key, string value)
    {
        if (!HasParam(key))
        {
            parameters.Add(key, value);
        }
        else
        {
            parameters[key] = value;
        }
    }

    public String GetParam(String key)
    {
        return parameters[key];
    }

    public bool HasParam(String key)
    {
        return parameters.ContainsKey(key);
    }
}
