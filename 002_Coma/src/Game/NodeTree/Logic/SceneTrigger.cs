/*
 * Subscribes to a scene event chosen by type, and when one arrives stores its id and calls
 * OnHitted. AnimationComplete is the only type handled; any other value leaves the node
 * unsubscribed.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;

    [System.Serializable]
    [NodeCategory("Scene")]
    public class SceneTrigger : Trigger
    {
        public enum Type
        {
            AnimationComplete
        }

        public Type type;

        [ValueOutput(typeof(IValue<string>))]
        public string id;
        [ValueOutput(typeof(IValue<string>))]
        public string value1;
        [ValueOutput(typeof(IValue<string>))]
        public string value2;
        [ValueOutput(typeof(IValue<string>))]
        public string value3;
        [ValueOutput(typeof(IValue<string>))]
        public string value4;

        public override void OnReady()
        {
            // The type is read once in OnReady, so changing it later does not move the
            // subscription.
            switch (type)
            {
                case Type.AnimationComplete:
                    EventManager.Add<SceneAnimationComplete>(this.OnSceneAnimationCompleteEvent);
                    break;
                default:
                    break;
            }
        }

        private void OnSceneAnimationCompleteEvent(SceneAnimationComplete data)
        {
            Execute();

            id = data.id;
            OnHitted();
        }
    }
}
