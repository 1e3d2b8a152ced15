using System.Collections.Generic;
using Coma.Game.NodeTree;
using Coma.Game.NodeTree.Logic;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class NodeTreeTests
	{
		// Nodes are added to an inactive object and wired before it wakes, as a loaded tree is.
		static T Add<T>(GameObject tree, System.Action<T> wire = null) where T : Component
		{
			T node = tree.AddComponent<T>();
			wire?.Invoke(node);
			return node;
		}

		[Fact]
		public void IndexSwitchTakesTheBranchThatItsVariableGives()
		{
			Host.Reset();
			GameObject tree = new GameObject("tree");
			tree.SetActive(false);
			FloatVariable count = Add<FloatVariable>(tree, n => n.source = new NodeInputNumber(1.9f));
			Note first = Add<Note>(tree), second = Add<Note>(tree);
			IndexSwitch choose = Add<IndexSwitch>(tree, n =>
			{
				n.index = new NodeInputNumber { source = count };
				n.nexts = new Branch[] { first, second };
			});
			tree.SetActive(true);

			// The variable copies its source in Update; the index drops the fraction.
			Host.RunFrames(1);
			Assert.True(choose.Execute());
			Assert.Same(second, choose.next);

			count.source.constant = 0;
			Host.RunFrames(1);
			choose.Execute();
			Assert.Same(first, choose.next);

			count.source.constant = 2;
			Host.RunFrames(1);
			choose.Execute();
			Assert.Null(choose.next);
		}

		enum Step { Patch, Error, Play, Idle, Move }

		// An owner as the scenes hold one: handlers switch on the condition and change state from
		// Enter, as PatchScene's Error does and as Character's Play does for its sub-state.
		class Scene : MonoBehaviour
		{
			public Fsm fsm;
			public readonly List<string> log = new List<string>();

			void Awake()
			{
				fsm = Fsm.Create(this);
				fsm.AddState(Step.Patch, s => Log("Patch", s), FsmFlags.Restartable);
				fsm.AddState(Step.Error, s => { if (Log("Error", s)) fsm.SetState(Step.Patch); });
				fsm.AddState(Step.Play, s => { if (Log("Play", s)) fsm.SetState(Step.Play, Step.Idle); });
				fsm.AddState(new FsmPath(Step.Play, Step.Idle), s => Log("Idle", s));
				fsm.AddState(new FsmPath(Step.Play, Step.Move), s => Log("Move", s));
			}

			bool Log(string state, FsmStatus status)
			{
				if (status.condition != FsmCondition.Update)
					log.Add(status.condition + " " + state);
				return status.condition == FsmCondition.Enter;
			}
		}

		[Fact]
		public void FsmLeavesAndEntersStatesInOrder()
		{
			Host.Reset();
			Scene scene = new GameObject("scene").AddComponent<Scene>();
			Fsm fsm = scene.fsm;
			Assert.True(fsm.IsNull());

			fsm.SetState(Step.Patch);
			fsm.SetState(Step.Error);
			fsm.SetState(Step.Patch);
			fsm.SetState(Step.Play);
			// Names match the enum's, as a state sent over the network arrives.
			fsm.SetState("Play", "Move");
			fsm.SetState(Step.Play, Step.Move);
			fsm.SetState(Step.Move);
			Assert.Equal(new[] { "Enter Patch", "Leave Patch", "Enter Error", "Leave Error", "Enter Patch",
				"Leave Patch", "Enter Patch", "Leave Patch", "Enter Play", "Enter Idle", "Leave Idle", "Enter Move" }, scene.log);
			Assert.True(fsm.IsState(Step.Play) && fsm.IsState(Step.Play, Step.Move) && !fsm.IsState(Step.Play, Step.Idle));

			Host.RunFor(0.5f);
			Assert.Equal(0.5f, fsm.current.status.elapsed, 3);

			scene.log.Clear();
			fsm.ExitState();
			Assert.Equal(new[] { "Leave Move", "Leave Play" }, scene.log);
			Assert.True(fsm.IsNull());
		}
	}
}
