/*
 * Compares the cost of summing a `List<int>` by index, by foreach and by an explicit
 * `List<int>.Enumerator`, timing each through `TestFunction` 100 times inside one indented log
 * section.
 */
using System;
using System.Collections.Generic;
using Unity;
using UnityEngine;

namespace Coma.Test
{
	public class ListSpeedTest : TestUnit
	{
		public ListSpeedTest ()
		{
		}
		
		public void Run ()
		{
			this.LogClear ();
			this.LogUp ();
			
			List<int> list = new List<int> ();
			for (int i = 0; i < 100000; ++i) {
				list.Add (i);
			}
			for (int i = 0; i < 1000; ++i) {
				// `Remove` takes a value, not an index: each call removes the first element equal
				// to a random number below the current count, if there is one.
				list.Remove (UnityEngine.Random.Range (0, list.Count));
			}
			for (int i = 0; i < 1000; ++i) {
				// Appends values in the range 0 to 999, so the list ends with duplicates out of
				// order.
				list.Add (UnityEngine.Random.Range (0, 1000));
			}
			
			Function case1 = delegate {
				int count = 0;
				for (int i = 0; i < list.Count; i++) {
					int temp = list [i];
					count += temp;
				}
			};
			
			Function case2 = delegate {
				int count = 0;
				foreach (int temp in list) {
					count += temp;
				}
			};
			
			Function case3 = delegate {
				int count = 0;
				List<int>.Enumerator enumerator = list.GetEnumerator ();
				while (enumerator.MoveNext()) {
					count += enumerator.Current;
				}
			};
			this.TestFunction ("case 1. for []", case1, 100);
			this.TestFunction ("case 2. foreach", case2, 100);
			this.TestFunction ("case 3. enumerator", case3, 100);
			
			this.LogPrint ();
		}
		
	}
}
