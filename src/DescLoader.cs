/*
 * Loads typed Desc assets from Resources by ID. It first reads the DescMap asset once and caches
 * it, then asks the map for the ID's resource path, then loads that path as TDesc.
 */
using UnityEngine;

/// <summary>
/// Descファイルのロード用クラス
/// </summary>
public static class DescLoader
{
    /// <summary>
    /// パスマップのパス
    /// </summary>
    private const string DESC_MAP_PATH = "Desc/DescMap";
    /// <summary>
    /// パスマップ本体
    /// </summary>
    private static DescMap m_descMap;

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// ロードを行う
    /// </summary>
    /// <typeparam name="TDesc"></typeparam>
    /// <param name="descID"></param>
    /// <returns></returns>
    ///----------------------------------------------------------------------------------------------------
    public static TDesc LoadDesc<TDesc>(string descID) where TDesc : Desc
    {
        if (m_descMap == null)
        {
            // The map is loaded on first use and kept in a static field. If the load fails, the
            // field stays null and the next call tries again.
            m_descMap = Resources.Load<DescMap>(DESC_MAP_PATH);
        }

        if (m_descMap != null)
        {
            string path = m_descMap.GetPath(descID);
            TDesc desc = Resources.Load<TDesc>(path);
            if (desc == null)
            {
                // The message reports both the ID and the path it resolved to, which helps spot an
                // ID missing from the map.
                Debug.LogError("Add " + descID + " to descMap " + path);
            }

            return desc;
        }

        // Without a map, every lookup returns null and logs nothing.
        return null;
    }
}
