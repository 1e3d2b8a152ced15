/*
 * Action node that links an actor to a GameObject by adding an ActorSynchronizerWithObject1
 * component aimed at it. It unlinks them by destroying every such component on the actor that
 * targets that object.
 */
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class SyncActorWithObject : NodeTree.Action
	{
		public enum Action
		{
			Attach,
			Detach,
		}

		public Action action;

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput target;

		[ValueInput(typeof(IValue<GameObject>))]
		public NodeInputObject _object;

		private void Awake()
		{
			RegisterNodeInput(target);
			RegisterNodeInput(_object);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			Actor actor = target.ToValue<Actor>();
			GameObject targetObject = _object.ToValue<GameObject>();

			// Unless both inputs resolve, the node does nothing but still reports success.
			if (actor != null && targetObject != null)
			{
				if (action == Action.Attach)
				{
					// Each Attach adds a new component, so attaching twice to the same object
					// leaves two of them, and one Detach removes both.
					ActorSynchronizerWithObject1 synchronizer = actor.AddComponent<ActorSynchronizerWithObject1>();
					synchronizer.target = targetObject;
				}
				else
				{
					ActorSynchronizerWithObject1[] synchronizers = System.Array.FindAll(actor.GetComponents<ActorSynchronizerWithObject1>(), delegate (ActorSynchronizerWithObject1 e)
					{
						return e.target == targetObject;
					});

					for (int i = 0; i < synchronizers.Length; i++)
						GameObject.DestroyObject(synchronizers[i]);
				}
			}

			return true;
		}
	}
}
