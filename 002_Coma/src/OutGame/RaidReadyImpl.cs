/*
 * Base for the mode-specific raid-ready helpers. Create maps a game mode subtype to a subclass,
 * and the scene sets uiRoot before calling Start.
 */
using CommonDataClass;

namespace Coma.OutGame
{
    public class RaidReadyImpl
    {
        public RaidReady uiRoot;

        public virtual void Start()
        { }

        public virtual void OnDestroy()
        { }

        public static RaidReadyImpl Create(GameModeSubType subType)
        {
            switch (subType)
            {
                case GameModeSubType.NORMAL:     return new RaidReadySolo();
                case GameModeSubType.WIFI:   return new RaidReadyWifi();
            }
            // Any other subtype logs an error and gives null.
            Debug.LogError("Not implemented.");
            return null;
        }
    }
}
