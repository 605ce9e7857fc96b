/*
 * Lists packages with their dependency strings, wrapped in a ScriptableObject so Unity can
 * serialize them as an asset.
 */
using System;
using UnityEngine;

[Serializable]
public class ResourcesDataPackage
{
    public string PackageId;
    public string[] Dependencies;
}

[Serializable]
public class ResourcesDataStructure
{
    public ResourcesDataPackage[] Packages;
}

public class ResourcesDataStructureObj : ScriptableObject
{
    public ResourcesDataStructure Data;
}
