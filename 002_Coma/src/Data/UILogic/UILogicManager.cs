/*
 * Creates one MasterInfo, one InGame and one Common logic object at construction, and clear resets
 * all three together.
 */
namespace Coma.Data.UILogic
{
    public class UILogicManager
    {
		public MasterInfo masterInfo { get; private set; }
		public InGame inGame { get; private set; }
		public Common common { get; private set; }

		public UILogicManager()
		{
			masterInfo = new MasterInfo();
			inGame = new InGame();
			common = new Common();
		}

		public void clear()
		{
            masterInfo.clear();
			inGame.clear();
			common.clear();
		}
    }
}
