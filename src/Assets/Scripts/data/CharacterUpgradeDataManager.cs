/*
 * Holds per-character upgrade data in one shared instance, created lazily on first access, and
 * exposes that instance's dictionary statically so callers need no instance reference.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class CharacterUpgradeDataManager
{
    private static CharacterUpgradeDataManager m_instance;

    /// <summary>
    /// dictionary that contains the upgrade data for the cahracters
    /// </summary>
    private Dictionary<CharacterTypes, CharacterUpgradeData> m_data;

    public CharacterUpgradeDataManager()
    {
        
    }

    //Singleton
    public static CharacterUpgradeDataManager Instance
    {
        get
        {
            
            // The first call creates the instance; later calls reuse it.
            if (m_instance == null)
            {
                m_instance = new CharacterUpgradeDataManager();
            }

            return m_instance;
        }
    }

    public static Dictionary<CharacterTypes, CharacterUpgradeData> Data
    {
        // Reading Data goes through Instance, so it can also trigger creation.
        get { return Instance.m_data; }
    }
}
