/*
 * Drives the UnityEngine classes through Host to check message order, deferred destruction, timing
 * on the virtual clock and prefab copies, then runs the project's own engine checks on them. The
 * Probe and Waiter behaviours record into the static calls list, which each test that reads it
 * clears right after Host.Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Coma.Test;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in holds one world, so the tests that drive it must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Coma.Tests
{
	public class EngineTests
	{
		static readonly List<string> calls = new List<string>();

		class Probe : MonoBehaviour
		{
			/// <summary>
			/// Despite the bool return type, this is still called as Awake: the first test expects
			/// it in the list.
			/// </summary>
			bool Awake() { calls.Add("Awake"); return true; }
			void OnEnable() => calls.Add("OnEnable");
			void Start() => calls.Add("Start");
			void Update() => calls.Add("Update");
			void LateUpdate() => calls.Add("LateUpdate");
			void OnDisable() => calls.Add("OnDisable");
			void OnDestroy() => calls.Add("OnDestroy");
		}

		class Waiter : MonoBehaviour
		{
			public Probe probe;

			IEnumerator Start()
			{
				// The invoke and the wait both come due 0.45 s later, and the second test expects
				// ping to be recorded before waited.
				Invoke("Ping", 0.45f);
				yield return new WaitForSeconds(0.45f);
				calls.Add("waited");
				// Yielding the started coroutine resumes Start only after Nested ends, so "after
				// nested" always follows "nested".
				yield return StartCoroutine(Nested());
				calls.Add("after nested");
			}
			IEnumerator Nested()
			{
				yield return null;
				calls.Add("nested");
			}
			void Ping() => calls.Add("ping");
		}

		[Fact]
		public void MessagesComeInUnityOrderAndDestroyedObjectsEqualNull()
		{
			Host.Reset();
			calls.Clear();
			GameObject go = new GameObject("probe");
			// Added while inactive, the probe must not wake. Activation then brings Awake and
			// OnEnable together.
			go.SetActive(false);
			Probe probe = go.AddComponent<Probe>();
			Assert.Empty(calls);
			go.SetActive(true);
			Host.RunFrames(1);
			go.SetActive(false);
			// Destroy is deferred, so the object still compares non-null until the next frame
			// runs.
			Object.Destroy(go);
			Assert.True(go != null);
			Host.RunFrames(1);
			// probe is still a live reference, yet the destroyed component equals null by ==, by
			// Equals(null) and by the bool conversion.
			Assert.True(go == null && probe == null && probe.Equals(null) && !probe);
			Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" }, calls);
		}

		[Fact]
		public void CoroutinesAndInvokesWaitOnTheVirtualClock()
		{
			Host.Reset();
			calls.Clear();
			new GameObject("waiter").AddComponent<Waiter>();
			// Nothing fires in the first 14 frames; the 15th brings both the invoke and the end of
			// the wait.
			Host.RunFrames(14);
			Assert.Empty(calls);
			Host.RunFrames(1);
			Assert.Equal(new[] { "ping", "waited" }, calls);
			Host.RunFrames(2);
			Assert.Equal(new[] { "ping", "waited", "nested", "after nested" }, calls);
		}

		[Fact]
		public void PrefabCopiesPointAtTheirOwnChildren()
		{
			Host.Reset();
			GameObject prefab = Resources.Load<GameObject>("Test/Waiter");
			GameObject copy = (GameObject)Object.Instantiate(prefab);
			Probe probe = copy.GetComponent<Waiter>().probe;
			// The copy's probe field must point at the copy's own child, not the prefab's.
			Assert.True(probe != null && probe != prefab.GetComponent<Waiter>().probe);
			Assert.Same(copy.transform.Find("probe"), probe.transform);
		}

		// The project's own engine checks in src/Test run on the stand-in and print nothing.
		[Fact]
		public void ProjectEngineChecksRunSilently()
		{
			Host.Reset();
			StringWriter output = new StringWriter();
			TextWriter console = System.Console.Out;
			// Output is captured so that any print from the checks fails the last assertion. The
			// finally restores the console even if a check throws.
			System.Console.SetOut(output);
			CoroutineStopTest stop = new CoroutineStopTest();
			try
			{
				TestActor owner = new GameObject("owner").AddComponent<TestActor>();
				new CoroutineRelayTest().Run(owner);
				new CoroutineEndTest().Run(owner);
				stop.Run(owner);
				owner.gameObject.AddComponent<CodeTest>();
				new ListSpeedTest().Run();
				Host.RunFrames(4);
				Host.LoadScene("TestPatch");
				Host.RunFrames(1);
			}
			finally
			{
				System.Console.SetOut(console);
			}
			Assert.Equal("TestPlay", Application.loadedLevelName);
			// Each command chain of the stop test replaces the one before it; the last one ends complete.
			Assert.True(((Enumerator)typeof(CoroutineStopTest).GetField("enumerator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(stop)).completed);
			Assert.Equal("", output.ToString());
		}
	}
}
