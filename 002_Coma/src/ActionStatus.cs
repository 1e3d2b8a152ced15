/*
 * Bundles a sending Action with an ActionCondition into one value type passed together.
 */
namespace Coma
{
    public struct ActionStatus
    {
        public Action sender;
        public ActionCondition condition;

        public ActionStatus(Action sender, ActionCondition condition)
        {
            this.sender = sender;
            this.condition = condition;
        }
    }
}
