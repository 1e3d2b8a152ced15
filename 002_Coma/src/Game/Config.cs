/*
 * Static read-only switches, all set to true, for stage camera lookup and intro camera fallback,
 * and for character navigation agent setup at play start and logic and controller handling when
 * the game finishes.
 */
namespace Coma.Game
{
    //! Configs class
    ///
    /// 설정
    ///
    public static class Config
    {
        public static class @field
        {
            public static readonly bool findStageCameraIsNull = true;
            public static readonly bool usePlayCameraInsteadOfEmptyIntroCamera = true;
        }

        public static class character
        {
            public static readonly bool enableNavAgentOnPlayStart = true;
            public static readonly bool attachNavAgentToGroundOnPlayStart = true;
            public static readonly bool stopLogicWhenGameFinished = true;
            public static readonly bool releaseControllerWhenGameFinished = true;
        }
    }
}
