/*
 * One serialized entry of DescMap's list, pairing a Desc ID with the asset's path under a
 * Resources folder. The two-argument constructor lets code build entries, for example to fill a
 * list set through DescMap.List.
 */
using UnityEngine;

/// <summary>
/// データディスクリプトのパスデータクラス
/// </summary>
[System.Serializable]
public class DescPath
{
    /// <summary>
    /// ターゲットのデータディスクリプトのクラス名
    /// </summary>
    public string DescID;
    /// <summary>
    /// リソースフォルダのデータのパス
    /// </summary>
    public string ResourcePath;

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 新しいインスタンスを作成する
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    public DescPath()
    {
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 新しいインスタンスを作成する
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    public DescPath(string descID, string resourcePath)
    {
        // The ID is the key in DescMap's dictionary, and the path is what DescLoader passes to
        // Resources.Load.
        DescID = descID;
        ResourcePath = resourcePath;
    }
}
