using Coma.Game;

namespace Coma.Game
{
    /// <summary>
    /// PVP 1 스테이지.
    /// </summary>
    public class Pvp1Stage : PvpStage
    {
        /// <summary>
        /// 스테이지 종류.
        /// </summary>
        public override Stage.Type type
        {
            // Stage kind reported for the first PVP variant.
            get { return Stage.Type.Pvp1; }
        }
    }
}
