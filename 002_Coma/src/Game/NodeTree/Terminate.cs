/*
 * Control node that, when the base execution succeeds, terminates the Root component on the same
 * object. It returns false if the base check fails or there is no Root.
 */
namespace Coma.Game.NodeTree
{
    using UnityEngine;

    [System.Serializable]
    [NodeConnect(NodeConnectType.Head)]
    public class Terminate : Control
    {
        public override bool Execute()
        {
            if (!base.Execute())
            {
                return false;
            }

            var root = GetComponent<Root>();
            if (root == null)
            {
                return false;
            }

            root.Terminate();

            return true;
        }
    }
}
