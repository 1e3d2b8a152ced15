/*
 * Holds one each of nine data and manager objects, all created in the constructor, so every
 * property is non-null from the start and, having private setters, can only be replaced from
 * inside this class.
 */
namespace Coma.Data.OAD
{
	public class OAD
	{
	    /// <summary>
	    /// Number of map areas; OADUtil.getMapRestrictionValues handles exactly this many, as
	    /// areaIndex 0, 1 and 2.
	    /// </summary>
	    public const int MAP_AREA_COUNT = 3;

        public OAD()
        {
            myInfo = new MyInfo();
            opponentInfo = new OpponentInfo();
            matchingManager = new MatchingManager();
            gameManager = new GameManager();
            mapManager = new MapManager();
            rewardManager = new RewardManager();
            shopManager = new ShopManager();
            history = new History();
            rewardInfo = new RewardInfo();
        }

        public MyInfo myInfo { get; private set; }
        public OpponentInfo opponentInfo { get; private set; }
        public MatchingManager matchingManager { get; private set; }
        public GameManager gameManager { get; private set; }
        public MapManager mapManager { get; private set; }
        public RewardManager rewardManager { get; private set; }
        public ShopManager shopManager { get; private set; }
        public History history { get; private set; }
        public RewardInfo rewardInfo { get; private set; }
	}
} // Coma.Data.OAD
