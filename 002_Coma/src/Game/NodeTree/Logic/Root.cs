/*
 * Drives a node tree from a MonoBehaviour. Execute readies the Trigger components and starts a
 * main coroutine that walks the chain from next, waiting on each TimeAction. ExecuteStandalone
 * runs extra chains as sub processes, and ExecuteRootReplace swaps the main chain. Update reclaims
 * finished processes each frame. Terminate stops the processes and unregisters the triggers, and
 * Restart resets the other nodes, then terminates and executes again. The start field chooses
 * whether Start, a GameStart event, or outside code launches the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[NodeConnect(NodeConnectType.Next)]
	[Serializable()]
	public class Root : NodeTree.Root
	{
		#region [[ FIELDS ]]

		public enum TreeEnd
		{
			Manual,		// 수동으로 중지하기 전까지 루프를 돕니다.
			OnTreeFinish = 1000,// 모든 노드를 수행하면 루프를 중지합니다.
		}

		public enum TreeStart
		{
			Manual,		// 외부에서 수동으로 실행합니다.
			OnMonoStart = 1000,	// Mono Script Start 함수에서 실행됩니다.
			OnGameStart = 2000,	// 게임이 시작되는 이벤트를 받을 때 실행됩니다.
		}

		public TreeStart start = TreeStart.Manual;
		public TreeEnd end = TreeEnd.OnTreeFinish;

		/// 트리 실행 여부
		bool execute;

		/// 메인 process
		Process main;

		/// 목적에 따라 실행되는 다른 process
		List<Process> subs;
		#endregion

		#region [[ PROPERTIES ]]

		/// <summary>
		/// True only while a main process exists and its enumerator reports playing; sub processes
		/// do not count.
		/// </summary>
		public bool playing { get { return main != null && main.playing; } }

		#endregion

		public Root() { }

		#region [[ MonoBehaviour ]]

		void Start()
		{
			switch (start)
			{
			case TreeStart.OnMonoStart:
				Execute();
				break;

			case TreeStart.OnGameStart:
				// The handler removes itself on the first GameStart, so this route launches the
				// tree only once.
				EventManager.Add<Event.GameStart>(OnGameStart);
				break;
			}
		}

		void Update()
		{
			// 메인 프로세스가 완료되면, 자원을 회수합니다.
			if (main != null && end == TreeEnd.OnTreeFinish && execute && !playing)
			{
				// Clearing main and execute keeps this block from running again on later frames.
				// With Manual end, a finished main process is left in place.
				main = null;
				execute = false;

				var triggers = GetComponents<Trigger>();
				foreach (var t in triggers)
					EventManager.Remove(t);
			}

			if (subs != null)
			{
				for(int i = 0; i < subs.Count; i++)
				{
					var sub = subs[i];
					// The i-- after RemoveAt keeps the index on the element that slid into the
					// freed slot, so no entry is skipped.
					if (sub != null && sub.playing == false)
						subs.RemoveAt(i--);
				}

				if (subs.Count == 0)
					subs = null;
			}
		}
		#endregion
		#region [[ OVERRIDE ]]

		public override bool Execute()
		{
			execute = true;

			// Trigger 들에게 노드 트리 수행을 준비하라고 시킵니다.
			var triggers = GetComponents<Trigger>();
			foreach (var t in triggers)
				t.OnReady();
			
			main = new Process();
			main.enumerator = new Enumerator(Run(next));
			main.coroutine = StartCoroutine(main.enumerator);

			return true;
		}

		public override void ExecuteStandalone(Branch node)
		{
			if (node == null)
				return;
			
			if (subs == null)
				subs = new List<Process>();

			var sub = new Process();
			subs.Add(sub);

			sub.enumerator = new Enumerator(Run(node));
			sub.coroutine = StartCoroutine(sub.enumerator);
		}

		public override void ExecuteRootReplace(Branch node)
		{
			if (node == null)
				return;

			if (main != null && main.enumerator != null)
			{
				StopCoroutine(main.enumerator);
				main.enumerator.Stop();
			}

			main = new Process();
			main.enumerator = new Enumerator(Run(node));
			main.coroutine = StartCoroutine(main.enumerator);
		}

		IEnumerator Run(Branch next)
		{
			var node = next;

			while (node != null)
			{
				node.Execute();

				if (node is TimeAction)
				{
					var sequence = node as TimeAction;
					// Execute runs first for every node. A TimeAction then holds the chain until
					// its own coroutine finishes, and only after that is node.next read, which
					// lets a selector set it during Execute.
					yield return StartCoroutine(sequence.ExecuteEnumerator());
				}

				node = node.next;
			}
		}

		public override void Terminate()
		{
			// Main is stopped both as a coroutine and as an enumerator, then cleared.
			if (main != null && execute && playing)
			{
				StopCoroutine(main.enumerator);
				main.enumerator.Stop();
				main = null;
				execute = false;
			}

			if (subs != null)
			{
				for(int i = 0; i < subs.Count; i++)
				{
					var sub = subs[i];
					if (sub != null && sub.playing && sub.enumerator != null)
						sub.enumerator.Stop();
				}

				subs = null;
			}

			var triggers = GetComponents<Trigger>();
			foreach (var t in triggers)
				EventManager.Remove(t);
		}

		public override void Restart()
		{
			var nodes = GetComponents<Node>();
			foreach (var node in nodes)
			{
				// This Root is left out of the reset; Terminate then stops the old processes
				// before Execute starts a fresh main chain.
				if (node != this)
					node.Reset();
			}

			Terminate();
			Execute();
		}
		#endregion

		#region [[ Event Handling ]]

		void OnGameStart(Event.GameStart data)
		{
			EventManager.Remove<Event.GameStart>(OnGameStart);
			Execute();
		}
		#endregion

		void OnDestroy()
		{
			EventManager.Remove(this);

			var triggers = GetComponents<Trigger>();
			foreach (var t in triggers)
				EventManager.Remove(t);
		}
		#region [[ CLASS ]]
		/// <summary>
		/// Pairs a started coroutine with the Enumerator it runs; playing reads only the
		/// enumerator's state.
		/// </summary>
		class Process
		{
			public Coroutine coroutine;
			public Enumerator enumerator;

			public bool playing { get { return enumerator != null && enumerator.playing; } }
		}
		#endregion
	}
}
