// Stand-in for Steamworks.NET and its SteamManager sample script: a local platform that is always
// initialized, keeps the achievements the game sets (readable back), gives a fixed local persona name,
// and creates callbacks that are never raised. It unlocks nothing by itself.
using System.Collections.Generic;
using UnityEngine;

// The sample's component that starts Steam: here there is nothing to start.
public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return true; }
    }
}

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate m_func;

        private Callback(DispatchDelegate func)
        {
            m_func = func;
        }

        // No Steam client here, so nothing ever dispatches to the callback.
        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }

    public static class SteamUtils
    {
        // Valve's development app id, what steam_appid.txt holds before a game has its own.
        private const uint LocalAppId = 480;

        public static AppId_t GetAppID()
        {
            return new AppId_t(LocalAppId);
        }
    }

    public static class SteamUserStats
    {
        private static HashSet<string> m_achieved = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            m_achieved.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = m_achieved.Contains(pchName);
            return true;
        }
    }

    public static class SteamFriends
    {
        private const string LocalPersonaName = "Player";

        public static string GetPersonaName()
        {
            return LocalPersonaName;
        }
    }
}
