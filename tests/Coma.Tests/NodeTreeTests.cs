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
	}
}
