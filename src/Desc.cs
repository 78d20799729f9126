/*
 * Abstract ScriptableObject base for data assets. Its ID string has no setter and comes only from
 * serialized data.
 */
using UnityEngine;

/// <summary>
/// データディスクリプター
/// </summary>
public abstract class Desc : ScriptableObject
{
    [Tooltip("If the Desc ID is changed, save data using the old Desc ID will be corrupted!")]
    [SerializeField()]
    private string m_descID = null;

    /// <summary>
    /// Descとして登録するために必要になるデータ識別ID
    /// </summary>
    public string DescID
    {
        get { return m_descID; }
    }
}
