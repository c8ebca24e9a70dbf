using System;
using System.Collections.Generic;

/// <summary>
/// data defining what values can be queried on a given endcap
/// </summary>
[Serializable]
public struct MerchandisingEncapData
{
    public string endcapId;
    /// <summary>
    /// Null in a default struct until assigned, so check before iterating.
    /// </summary>
    public List<MerchandisingEncapOption> options;
}

/// <summary>
/// a specific option that can be returned from a given endcap + value combination
/// </summary>
[Serializable]
public struct MerchandisingEncapOption
{
    /// <summary>
    /// Each option pairs one value with its display name.
    /// </summary>
    public MerchandisingValue value;
    public string name;
}
