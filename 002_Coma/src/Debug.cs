/*
 * Replaces UnityEngine.Debug under the bare name Debug. The logging, drawing and break helpers are
 * marked Conditional("ENABLE_LOG") and are removed from call sites unless that symbol is defined,
 * while errors, warnings and exceptions always forward to UnityEngine.Debug. DebugUtil adds an
 * assertion under the same condition.
 */
using System;
using System.Diagnostics;

public class Debug
{
	/// <summary>
	/// Conditional calls are dropped at compile time together with their argument expressions, so
	/// arguments with side effects do not run when ENABLE_LOG is undefined.
	/// </summary>
	[Conditional("ENABLE_LOG")]
	public static void Break() { }

	[Conditional("ENABLE_LOG")]
	public static void ClearDeveloperConsole() { }

	[Conditional("ENABLE_LOG")]
	public static void DebugBreak() { }

	[Conditional("ENABLE_LOG")]
	public static void DrawLine( UnityEngine.Vector3 start, UnityEngine.Vector3 end ) { }

	[Conditional("ENABLE_LOG")]
	public static void DrawLine( UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color ) { }

	[Conditional("ENABLE_LOG")]
	public static void DrawLine( UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float duration ) { }

	[Conditional("ENABLE_LOG")]
	public static void DrawLine( UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float duration, bool depthTest ) { }

	[Conditional("ENABLE_LOG")]
	public static void DrawRay( UnityEngine.Vector3 start, UnityEngine.Vector3 dir ) { }

	[Conditional("ENABLE_LOG")]
	public static void DrawRay( UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color ) { }

	[Conditional("ENABLE_LOG")]
	public static void DrawRay( UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color, float duration ) { }

	[Conditional("ENABLE_LOG")]
	public static void DrawRay( UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color, float duration, bool depthTest ) { }

	/// <summary>
	/// Not conditional, so reads and writes always reach the engine's console flag.
	/// </summary>
	public static bool developerConsoleVisible
	{
		get { return UnityEngine.Debug.developerConsoleVisible; }
		set { UnityEngine.Debug.developerConsoleVisible = value; }
	}

	public static bool isDebugBuild
	{
		get { return UnityEngine.Debug.isDebugBuild; }
	}

	[Conditional("ENABLE_LOG")]
	public static void Log( object message ) { }

	[Conditional("ENABLE_LOG")]
	public static void Log( object message, UnityEngine.Object context ) { }

	/// <summary>
	/// Errors, warnings and exceptions are kept in every build.
	/// </summary>
	public static void LogError( object message ) { UnityEngine.Debug.LogError( message ); }

	public static void LogError( object message, UnityEngine.Object context ) { UnityEngine.Debug.LogError( message, context ); }

	public static void LogException( Exception exception ) { UnityEngine.Debug.LogException( exception ); }

	public static void LogException( Exception exception, UnityEngine.Object context ) { UnityEngine.Debug.LogException( exception, context ); }

	public static void LogWarning( object message ) { UnityEngine.Debug.LogWarning( message ); }

	public static void LogWarning( object message, UnityEngine.Object context ) { UnityEngine.Debug.LogWarning( message, context ); }
}

public class DebugUtil
{
	/// <summary>
	/// When ENABLE_LOG is defined, a false condition pauses the editor and then throws a plain
	/// Exception; otherwise the call and its condition expression disappear.
	/// </summary>
	[Conditional("ENABLE_LOG")]
	public static void Assert( bool condition )
	{
		if( !condition )
		{
			UnityEngine.Debug.Break();
			throw new Exception();
		}
	}
}
