/*
 * Exercises node trees and the Fsm state machine with no running game. Tree clears Host and
 * EventManager and returns an inactive GameObject. Add attaches each node to it and wires its
 * inputs and next links while the object is inactive. Each test then activates the tree, calls
 * Execute, Restart or Terminate, and advances time with Host.RunFrames or Host.RunFor. It checks
 * whether the named scene objects that Remove targets still exist. The last test logs each Enter
 * and Leave of a Scene component's Fsm and compares them against an expected order.
 */
using System.Collections.Generic;
using Coma.Game;
using Coma.Game.Event;
using Coma.Game.NodeTree;
using Coma.Game.NodeTree.Logic;
using UnityEngine;
using Xunit;
using Root = Coma.Game.NodeTree.Logic.Root;

namespace Coma.Tests
{
	public class NodeTreeTests
	{
		// Nodes are added to an inactive object and wired before it wakes, as a loaded tree is.
		static T Add<T>(GameObject tree, System.Action<T> wire = null) where T : Component
		{
			// Because the object is still inactive, Unity holds back Awake, so the wiring below is
			// in place before the node first runs.
			T node = tree.AddComponent<T>();
			wire?.Invoke(node);
			return node;
		}

		static GameObject Tree()
		{
			// Host and the event hub are reset first, so objects and listeners left by an earlier
			// test don't reach this tree.
			Host.Reset();
			EventManager.Clear();
			GameObject tree = new GameObject("tree");
			// The tree stays inactive until the test calls SetActive(true), which wakes every node
			// added in between at once.
			tree.SetActive(false);
			return tree;
		}

		// Removes the scene object of that name, as a stage tree opens a gate.
		static DestroyObject Remove(GameObject tree, string name)
		{
			// FindObject resolves the name to a scene object, and DestroyObject takes it as its
			// target input; the caller links the returned DestroyObject as some node's next.
			FindObject find = Add<FindObject>(tree, n => n.id = new NodeInputString { constant = name });
			return Add<DestroyObject>(tree, n => n.target = new NodeInput { source = find });
		}

		[Fact]
		public void RootRunsTheBranchThatTheComparedNumberChoosesAndWaitsOnTimeActions()
		{
			GameObject tree = Tree();
			new GameObject("gate");
			new GameObject("wall");
			// The int variable truncates 3.9 to 3, so CompareNumber tests 3 > 2, which is true,
			// and ConditionSwitch takes the yes branch.
			IntVariable count = Add<IntVariable>(tree, n => n.source = new NodeInputNumber(3.9f));
			CompareNumber compare = Add<CompareNumber>(tree, n =>
			{
				n.value1 = new NodeInputNumber { source = count };
				n.operating = StageQuest.Compare.Greater;
				n.value2 = new NodeInputNumber(2);
			});
			WaitForTime wait = Add<WaitForTime>(tree, n => n.time = new NodeInputNumber(1f));
			wait.next = Remove(tree, "gate");
			ConditionSwitch choose = Add<ConditionSwitch>(tree, n =>
			{
				n.condition = new NodeInput { source = compare };
				n.yes = wait;
				// Only the no branch removes the wall, so a wall still present at the end shows
				// that branch never ran.
				n.no = Remove(tree, "wall");
			});
			Root root = Add<Root>(tree, n => n.next = choose);
			tree.SetActive(true);
			// The variable copies its source (3) in Update.
			Host.RunFrames(1);

			root.Execute();
			// At 0.8 s the one-second wait has not elapsed, so the gate is still there and the
			// root still reports playing.
			Host.RunFor(0.8f);
			Assert.NotNull(Host.Find("gate"));
			Assert.True(root.playing);
			// Another 0.4 s brings the total to 1.2 s, past the wait, so the gate is removed and
			// the run is over while the wall stays.
			Host.RunFor(0.4f);
			Assert.Null(Host.Find("gate"));
			Assert.NotNull(Host.Find("wall"));
			Assert.False(root.playing);
		}

		// A number made from text keeps its sign and fraction.
		[Fact]
		public void MakeNumberFromStringKeepsTheSignAndTheFraction()
		{
			GameObject tree = Tree();
			MakeNumberFromString make = Add<MakeNumberFromString>(tree, n => n.source = new NodeInputString { constant = "-1.5" });
			tree.SetActive(true);
			make.Execute();
			Assert.Equal(-1.5f, (float)make.value);
		}

		[Fact]
		public void TriggerStartsItsBranchOnItsEventUntilTheTreeIsTerminated()
		{
			GameObject tree = Tree();
			new GameObject("door");
			SceneTrigger trigger = Add<SceneTrigger>(tree);
			DestroyObject open = Remove(tree, "door");
			trigger.next = open;
			open.next = Add<Terminate>(tree);
			// With a manual end, the tree stays live after Execute, and the trigger keeps
			// listening until the Terminate at the end of its branch.
			Root root = Add<Root>(tree, n => n.end = Root.TreeEnd.Manual);
			tree.SetActive(true);
			root.Execute();
			Host.RunFrames(1);
			Assert.NotNull(Host.Find("door"));

			EventManager.Send(new SceneAnimationComplete("intro"));
			Host.RunFrames(1);
			Assert.Null(Host.Find("door"));
			// The trigger records the id of the event that fired it.
			Assert.Equal("intro", trigger.id);

			// The Terminate node of the branch unhooked the trigger; Restart hooks it again.
			EventManager.Send(new SceneAnimationComplete("outro"));
			// The second event finds the trigger unhooked, so its id is still the first one.
			Assert.Equal("intro", trigger.id);
			root.Restart();
			EventManager.Send(new SceneAnimationComplete("outro"));
			Assert.Equal("outro", trigger.id);
		}

		[Fact]
		public void RestartDropsTheMainRunThatWaitsOnATimeAction()
		{
			GameObject tree = Tree();
			new GameObject("gate");
			WaitForTime wait = Add<WaitForTime>(tree, n => n.time = new NodeInputNumber(1f));
			wait.next = Remove(tree, "gate");
			Root root = Add<Root>(tree, n => n.next = wait);
			tree.SetActive(true);
			root.Execute();
			Host.RunFor(0.5f);

			// The first run had waited 0.5 s. After Restart, 0.7 s more would have finished that
			// old wait, yet the gate survives. It falls only 1.2 s after the restart, when the
			// fresh wait ends.
			root.Restart();
			Host.RunFor(0.7f);
			Assert.NotNull(Host.Find("gate"));
			Host.RunFor(0.5f);
			Assert.Null(Host.Find("gate"));
		}

		[Fact]
		public void BehaviourTreeStopsLoopingWhenTerminated()
		{
			GameObject tree = Tree();
			new GameObject("gate");
			var root = Add<Coma.Game.NodeTree.Behaviour.Root>(tree, n => n.next = Remove(tree, "gate"));
			tree.SetActive(true);
			root.Execute();
			Host.RunFrames(1);
			Assert.Null(Host.Find("gate"));

			// Once terminated, a newly made gate survives another 0.5 s, so no further pass of the
			// tree ran.
			root.Terminate();
			new GameObject("gate");
			Host.RunFor(0.5f);
			Assert.NotNull(Host.Find("gate"));
		}

		/// <summary>
		/// Play is a parent state, and Idle and Move are used only as its sub-states through
		/// FsmPath.
		/// </summary>
		enum Step { Patch, Error, Play, Idle, Move }

		// An owner as the scenes hold one: handlers switch on the condition and change state from
		// Enter, as PatchScene's Error does and as Character's Play does for its sub-state.
		class Scene : MonoBehaviour
		{
			public Fsm fsm;
			public readonly List<string> log = new List<string>();

			void Awake()
			{
				// Patch is restartable, so setting Patch while already in Patch logs a Leave and
				// then an Enter. Error's Enter sends the machine back to Patch. Play's Enter drops
				// into its Idle sub-state.
				fsm = Fsm.Create(this);
				fsm.AddState(Step.Patch, s => Log("Patch", s), FsmFlags.Restartable);
				fsm.AddState(Step.Error, s => { if (Log("Error", s)) fsm.SetState(Step.Patch); });
				fsm.AddState(Step.Play, s => { if (Log("Play", s)) fsm.SetState(Step.Play, Step.Idle); });
				fsm.AddState(new FsmPath(Step.Play, Step.Idle), s => Log("Idle", s));
				fsm.AddState(new FsmPath(Step.Play, Step.Move), s => Log("Move", s));
			}

			/// <summary>
			/// Update calls are left out of the log. The method returns true only on Enter, so each
			/// handler switches state once, when it is entered.
			/// </summary>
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
			// A freshly created machine is in no state until the first SetState.
			Assert.True(fsm.IsNull());

			fsm.SetState(Step.Patch);
			fsm.SetState(Step.Error);
			fsm.SetState(Step.Patch);
			fsm.SetState(Step.Play);
			// Names match the enum's, as a state sent over the network arrives.
			fsm.SetState("Play", "Move");
			fsm.SetState(Step.Play, Step.Move);
			fsm.SetState(Step.Move);
			// Twelve entries trace the calls above. Error leaves on its own Enter, the repeated
			// Patch restarts, and Play opens Idle. The string pair moves Idle to Move, and the
			// last two SetState calls add nothing.
			Assert.Equal(new[] { "Enter Patch", "Leave Patch", "Enter Error", "Leave Error", "Enter Patch",
				"Leave Patch", "Enter Patch", "Leave Patch", "Enter Play", "Enter Idle", "Leave Idle", "Enter Move" }, scene.log);
			Assert.True(fsm.IsState(Step.Play) && fsm.IsState(Step.Play, Step.Move) && !fsm.IsState(Step.Play, Step.Idle));

			Host.RunFor(0.5f);
			// Elapsed counts time spent in the current state, 0.5 s here, compared to three
			// decimals.
			Assert.Equal(0.5f, fsm.current.status.elapsed, 3);

			scene.log.Clear();
			// ExitState leaves the innermost sub-state before its parent and ends with no state at
			// all.
			fsm.ExitState();
			Assert.Equal(new[] { "Leave Move", "Leave Play" }, scene.log);
			Assert.True(fsm.IsNull());
		}
	}
}
