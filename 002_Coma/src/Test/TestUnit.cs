/*
 * Base class for timing tests. Derived classes write lines through `Log`, using `LogUp` and
 * `LogDown` to control indentation, and time delegates with `TestFunction`, which writes its
 * results into the same `StringBuilder`.
 */
using System.Diagnostics;
using Unity;
using UnityEngine;

namespace Coma.Test
{
	public class TestUnit
	{
		protected delegate void Function ();
		
		private System.Text.StringBuilder log = new System.Text.StringBuilder ();
		private string indent = string.Empty;
		
		protected void TestFunction (string caption, Function function, int count)
		{
			this.Log (caption);
			
			Stopwatch sw = new Stopwatch ();
			long minFuncTime = long.MaxValue;
			long maxFuncTime = 0;
			long totalFuncTime = 0;
			long avgFuncTime = 0;
			
			// The first `count` calls are untimed warm-up runs, so only the second batch of calls
			// is measured.
			for (int i = 0; i < count; ++i) {
				function ();
			}
			
			for (int i = 0; i < count; ++i) {
				sw.Reset ();
				sw.Start ();
				function ();
				sw.Stop ();
				
				// Times are in raw `Stopwatch` ticks, not milliseconds.
				minFuncTime = minFuncTime < sw.ElapsedTicks ? minFuncTime : sw.ElapsedTicks;
				maxFuncTime = maxFuncTime > sw.ElapsedTicks ? maxFuncTime : sw.ElapsedTicks;
				totalFuncTime += sw.ElapsedTicks;
			}
			
			// The average is truncated to whole ticks. For example, runs of 10, 12 and 15 ticks
			// give 37/3, which becomes 12, with a min of 10 and a max of 15.
			avgFuncTime = (long)((double)totalFuncTime / (double)count);
			
			this.LogUp ();
			
			this.Log (count + " times average: " + avgFuncTime + ", min: " + minFuncTime + ", max: " + maxFuncTime);
			
			this.LogDown ();
		}
		
		protected void LogClear ()
		{
			this.log = new System.Text.StringBuilder ();		
			this.indent = string.Empty;
		}
		
		protected void Log (string text)
		{
			this.log.Append (this.indent);
			this.log.AppendLine (text);
		}
		
		protected void LogUp ()
		{
			this.indent += "    ";	
		}
		
		protected void LogDown ()
		{
			// Removes exactly the four spaces that one `LogUp` adds, so each `LogDown` must follow
			// a matching `LogUp`.
			this.indent = this.indent.Substring (0, indent.Length - 4);	
		}
		
		protected void LogPrint ()
		{	
		}
		
	}
}
