using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree
{
	/// <summary>
	/// Base of every node of a tree. A node registers its inputs in Awake; Execute first runs the
	/// nodes that those inputs are connected to, so the values it reads after base.Execute() are
	/// fresh.
	/// </summary>
	[Serializable()]
	public abstract class Node : MonoBehaviour
	{
		List<NodeInput> inputs = new List<NodeInput>();

		public void RegisterNodeInput(NodeInput input)
		{
			if (input != null && !inputs.Contains(input))
				inputs.Add(input);
		}

		public void RegisterNodeInput(NodeInput[] inputs)
		{
			if (inputs == null)
				return;

			foreach (var input in inputs)
				RegisterNodeInput(input);
		}

		public virtual bool Execute()
		{
			foreach (var input in inputs)
			{
				if (input.source != null && input.source != this)
					input.source.Execute();
			}
			return true;
		}

		/// <summary>
		/// Puts the node back as it was before the tree first ran; Root.Restart calls it.
		/// </summary>
		public virtual void Reset() { }

		/// <summary>
		/// The value that a connected NodeInput reads when it names no output field.
		/// </summary>
		public virtual object GetValue()
		{
			return null;
		}
	}

	/// <summary>
	/// A node of the chain that Root runs: after Execute the chain goes on to next.
	/// </summary>
	[Serializable()]
	public abstract class Branch : Node
	{
		[NodeConnect(NodeConnectType.Next)]
		public Branch next;
	}

	/// <summary>
	/// The runner of a tree; next is the first node of its main chain.
	/// </summary>
	[Serializable()]
	public abstract class Root : Branch
	{
		/// <summary>
		/// Runs a branch beside the main chain.
		/// </summary>
		public abstract void ExecuteStandalone(Branch node);

		/// <summary>
		/// Runs a branch in place of the main chain.
		/// </summary>
		public abstract void ExecuteRootReplace(Branch node);

		public abstract void Terminate();
		public abstract void Restart();
	}

	[Serializable()]
	public abstract class Action : Branch
	{
	}

	/// <summary>
	/// An action that takes time: Root waits for ExecuteEnumerator before it goes on to next.
	/// </summary>
	[Serializable()]
	public abstract class TimeAction : Action
	{
		public abstract IEnumerator ExecuteEnumerator();
	}

	/// <summary>
	/// A node that acts on the Root of its object, such as Restart and Terminate.
	/// </summary>
	[Serializable()]
	public abstract class Control : Branch
	{
	}

	/// <summary>
	/// Starts its branch (next) on the Root of its object when its event arrives. Root.Execute
	/// calls OnReady, where the trigger adds its EventManager listeners; each handler calls
	/// Execute to read its inputs, then OnHitted when the event matches.
	/// </summary>
	[Serializable()]
	public abstract class Trigger : Branch
	{
		public enum Process
		{
			Standalone,		// the branch runs beside the main chain
			RootReplace,	// the branch becomes the main chain
		}

		public Process process;

		/// <summary>
		/// How many times the trigger fires; 0 or less fires on every matching event.
		/// </summary>
		public int count;

		/// <summary>
		/// How many times the trigger has fired since the tree started.
		/// </summary>
		protected int hitted;

		protected bool hitable { get { return count <= 0 || hitted < count; } }

		public abstract void OnReady();

		protected void OnHitted()
		{
			hitted++;

			var root = GetComponent<Root>();
			if (root == null)
				return;

			if (process == Process.RootReplace)
				root.ExecuteRootReplace(next);
			else
				root.ExecuteStandalone(next);
		}

		public override void Reset()
		{
			hitted = 0;
		}
	}

	/// <summary>
	/// A node that makes one value in Execute.
	/// </summary>
	[Serializable()]
	public abstract class Decorator<T> : Node, IValue<T>
	{
		protected T m_value;

		public T value { get { return m_value; } }

		public override object GetValue()
		{
			return m_value;
		}
	}

	/// <summary>
	/// A node that makes a list of values in Execute.
	/// </summary>
	[Serializable()]
	public abstract class Decorators<T> : Node, IValues<T>, IArray
	{
		protected List<T> m_values = new List<T>();

		public int length { get { return m_values.Count; } }

		public override object GetValue()
		{
			return m_values;
		}
	}

	/// <summary>
	/// A condition that is also asked element by element (FilterActors).
	/// </summary>
	[Serializable()]
	public abstract class Filter<T> : Decorator<Boolean>
	{
		public abstract bool Test(T element);
	}

	/// <summary>
	/// A node that holds one value, copied from its source every frame in Update.
	/// </summary>
	[Serializable()]
	public abstract class Variable<T> : Node, IValue<T>
	{
		protected T m_value;

		public T value { get { return m_value; } }

		public abstract void Update();

		public override object GetValue()
		{
			return m_value;
		}
	}

	/// <summary>
	/// A node that holds a list of values, copied from its source every frame in Update.
	/// </summary>
	[Serializable()]
	public abstract class Variables<T> : Node, IValues<T>, IArray
	{
		protected List<T> m_values = new List<T>();

		public int length { get { return m_values.Count; } }

		public abstract void Update();

		public override object GetValue()
		{
			return m_values;
		}
	}
}
