// Stand-in for the platform's achievement service (Game Center / Play Games, a device service): never available, so it records nothing.
namespace Coma.OutGame
{
    public class GameCenter : Singleton<GameCenter>
    {
        public bool Available { get { return false; } }

        public void Init()
        {
        }

        public void ShowAchievements()
        {
        }

        public void SetCombatPower(int combatPower)
        {
        }

        public void SetJewelLevel(int level)
        {
        }

        public void SetItemSynthesis(int grade)
        {
        }
    }
}
