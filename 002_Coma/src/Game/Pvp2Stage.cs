using Coma.Game;

namespace Coma.Game
{
    /// <summary>
    /// PVP 2 스테이지.
    /// </summary>
    public class Pvp2Stage : PvpStage
    {
        /// <summary>
        /// 스테이지 종류.
        /// </summary>
        public override Stage.Type type
        {
            // Stage kind reported for the second PVP variant; all battle logic comes from
            // PvpStage.
            get { return Stage.Type.Pvp2; }
        }
    }
}
