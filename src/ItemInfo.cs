/*
 * Serializable record of five public string fields describing one item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ItemInfo
{
    public string image;
    public string name;
    public string script;
    public string status;
    public string url;
    /// <summary>
    /// Leaves every field null until assigned.
    /// </summary>
    public ItemInfo() {}
}
