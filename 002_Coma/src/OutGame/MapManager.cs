/*
 * Holds the zoom timings, easing types and scale factors that map components share. setProps
 * overwrites all seven at once; until it is called, every field keeps its default of zero or the
 * enum's zero value.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using CommonDataClass;

namespace Coma.OutGame
{
    namespace OAD
    {
        public class MapManager
        {
            public float zoomInTime;
            public float zoomOutTime;

            public iTween.EaseType zoomInEaseType;
            public iTween.EaseType zoomOutEaseType;

            /// <summary>
            /// Set through setProps along with the others; the two spawn point scales are the ones
            /// read by MapSpawnPoint.zoom.
            /// </summary>
            public float zoomInMapScale;
            public float zoomInSpawnPointScale;
            public float zoomOutSpawnPointScale;

            public void setProps(float zoomInTime, float zoomOutTime, iTween.EaseType zoomInEaseType, iTween.EaseType zoomOutEaseType, float zoomInMapScale, float zoomInSpawnPointScale, float zoomOutSpawnPointScale)
            {
                this.zoomInTime = zoomInTime;
                this.zoomOutTime = zoomOutTime;

                this.zoomInEaseType = zoomInEaseType;
                this.zoomOutEaseType = zoomOutEaseType;

                this.zoomInMapScale = zoomInMapScale;
                this.zoomInSpawnPointScale = zoomInSpawnPointScale;
                this.zoomOutSpawnPointScale = zoomOutSpawnPointScale;
            }
        }
    }
}
