/*
 * Fires on each of nine game-phase events and publishes which event arrived, and its contents, as
 * strings. Every handler takes the same three steps: Execute, record the event, then OnHitted.
 * There is no hitable check or filter. The outputs are overwritten by whichever event came last,
 * so readers see only the most recent phase.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using Newtonsoft.Json;

    [System.Serializable]
    [NodeCategory("Field")]
    public class GameStateTrigger : Trigger
    {
        /// <summary>
        /// Runtime class name of the event, without its namespace; a GameStart event gives
        /// "GameStart".
        /// </summary>
        [ValueOutput(typeof(IValue<System.String>))]
        public string eventName;

        /// <summary>
        /// The event object serialized to JSON by JsonConvert with default settings, so only its
        /// publicly serializable members appear.
        /// </summary>
        [ValueOutput(typeof(IValue<System.String>))]
        public string eventData;

        /// <summary>
        /// To track another phase, add both a subscription here and a handler of the same shape; a
        /// handler without a subscription never runs.
        /// </summary>
        public override void OnReady()
        {
            EventManager.Add<ReadyStart>(this.OnReadyStart);
            EventManager.Add<IntroStart>(this.OnIntroStart);
            EventManager.Add<IntroEnd>(this.OnIntroEnd);
            EventManager.Add<GameStart>(this.OnGameStart);
            EventManager.Add<GamePause>(this.OnGamePause);
            EventManager.Add<OutroStart>(this.OnOutroStart);
            EventManager.Add<GameOver>(this.OnGameOver);
            EventManager.Add<GameResultStartWin>(this.OnGameResultStartWin);
            EventManager.Add<GameResultStartLose>(this.OnGameResultStartLose);
        }

        private void OnReadyStart(ReadyStart data)
        {
            Execute();

            // The name comes from the runtime type, so a subclass of ReadyStart would report its
            // own name.
            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }

        private void OnIntroStart(IntroStart data)
        {
            Execute();

            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }

        private void OnIntroEnd(IntroEnd data)
        {
            Execute();

            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }

        private void OnGameStart(GameStart data)
        {
            Execute();

            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }

        private void OnGamePause(GamePause data)
        {
            Execute();

            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }

        private void OnOutroStart(OutroStart data)
        {
            Execute();

            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }

        private void OnGameOver(GameOver data)
        {
            Execute();

            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }

        private void OnGameResultStartWin(GameResultStartWin data)
        {
            Execute();

            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }

        private void OnGameResultStartLose(GameResultStartLose data)
        {
            Execute();

            this.eventName = data.GetType().Name;
            this.eventData = JsonConvert.SerializeObject(data);
            OnHitted();
        }
    }
}
