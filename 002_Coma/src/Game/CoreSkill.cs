/*
 * Core slot skill whose Execute runs the Root node tree found among its children at Awake and then
 * ends at once; without a Root it does nothing.
 */
using Coma.Game.NodeTree.Logic;
using System.Collections;

namespace Coma.Game
{
    public class CoreSkill : ActorSkill
    {
        private Root root;

        protected override void Awake()
        {
            base.Awake();

            root = GetComponentInChildren<Root>();
        }

        protected override IEnumerator Execute()
        {
            if (root != null)
                root.Execute();

            yield break;
        }
    }
}
