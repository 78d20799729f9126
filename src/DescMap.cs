/*
 * Serialized asset holding a list of ID-to-path entries. At runtime it turns that list into a
 * dictionary for GetPath, which DescLoader uses to find where a Desc asset lives under Resources.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// データディスクリプトパスアセット
/// </summary>
public class DescMap : ScriptableObject
{
    /// <summary>
    /// データディスクリプトパスデータリスト
    /// </summary>
    [SerializeField]
    private List<DescPath> m_list = null;

    /// <summary>
    /// データディスクリプトパスデータリスト
    /// </summary>
    public List<DescPath> List
    {
        set { m_list = value; }
    }

    /// <summary>
    /// データディスクリプトパスマップ
    /// </summary>
    private Dictionary<string, string> m_map = new Dictionary<string, string>();

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 有効になった時の処理
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    private void OnEnable()
    {
        // The dictionary is built only here, so a list assigned through List after the asset is
        // enabled is not seen by GetPath until OnEnable runs again.
        if (m_list != null && m_map != null)
        {
            foreach (DescPath data in m_list)
            {
                if (data != null)
                {
                    // The indexer overwrites rather than adds. If two entries share an ID, the
                    // later one in the list wins, and null entries are skipped.
                    m_map[data.DescID] = data.ResourcePath;
                }
            }
        }
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 指定IDに対応するパスを取得する
    /// </summary>
    /// <param name="descID"></param>
    /// <returns></returns>
    ///----------------------------------------------------------------------------------------------------
    public string GetPath(string descID)
    {
        string path = null;
        if (m_map != null)
        {
            // When the ID is not in the map, path stays null, and that null is what the caller
            // receives.
            m_map.TryGetValue(descID, out path);
        }

        return path;
    }
}
