// Not part of Unity: the host side of this engine stand-in (the world, the frame loop, scenes and assets), driven by the player stand-in and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Host
	{
		// Where Resources, text assets and the player's settings file are read from (Application.dataPath).
		public static string DataFolder { get; set; } = FindDataFolder();
		// Where PlayerPrefs and caches are written; the data folder unless set.
		public static string WriteFolder { get; set; }
		// Virtual seconds per frame: Time.deltaTime is this times Time.timeScale.
		public static float FrameSeconds { get; set; } = 1f / 30f;
		// Scene name to the short name of the MonoBehaviour class that a loaded scene holds, where they differ.
		public static readonly Dictionary<string, string> SceneClasses = new Dictionary<string, string> { { "Patch", "PatchScene" } };
		// Prefab path (or path prefix ending in '*') to the short name of the component its object holds, where it is not the path's last part.
		public static readonly Dictionary<string, string> PrefabClasses = new Dictionary<string, string>();
		// Called with each scene and prefab object as it is built, before it wakes: adds what it holds beyond its class's inspector references.
		public static Action<GameObject> Building;
		// Answers for AndroidJavaClass calls ("<class>.<method>": value) set for this run, over the settings file's.
		public static readonly Dictionary<string, object> Settings = new Dictionary<string, object>();
		// The object under the touch that the player is giving (null between touches): the mouse button comes up on it,
		// a ray hits it.
		public static GameObject Touched { get; set; }
		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Task> downloads = new List<Task>();
		internal static readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();
		static readonly List<(Object target, double at)> doomed = new List<(Object, double)>();
		static readonly List<(string scene, bool additive, AsyncOperation operation)> loads = new List<(string, bool, AsyncOperation)>();
		static readonly List<string> levels = new List<string>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
		static readonly Assembly engine = typeof(Host).Assembly;
		static readonly object Skip = new object();
		internal static string loadedLevel = "";
		static int tick;
		// False between frames, where the player's taps and typing come in: what starts then belongs to the next frame.
		static bool framing;
		const int Fixed = 0, Update = 1, EndOfFrame = 2;

		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string name;
			internal double at;
			internal float repeat;
		}

		public static GameObject[] Roots => objects.Where(g => g.transform.parent is null && !g.asset).ToArray();

		// A root object's name, then child names, separated by '/'; inactive objects included. "name#n" is the n-th
		// (from 1) of the siblings of that name, a plain name the first (any root of that name that holds the rest).
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			foreach (Transform root in Named(Roots.Select(g => g.transform), parts[0], true))
			{
				Transform found = root;
				foreach (string part in parts.Skip(1))
					if ((found = Named(found.children, part, false).FirstOrDefault()) is null)
						break;
				if (found is not null)
					return found.gameObject;
			}
			return null;
		}

		static IEnumerable<Transform> Named(IEnumerable<Transform> among, string part, bool all)
		{
			Match nth = Regex.Match(part, @"^(.*)#(\d+)$");
			var named = among.Where(t => t.name == (nth.Success ? nth.Groups[1].Value : part));
			return nth.Success ? named.Skip(int.Parse(nth.Groups[2].Value) - 1).Take(1) : all ? named : named.Take(1);
		}

		// Where the object stands among its siblings of the same name, from 1: "#n" names it in a path.
		public static int Nth(Transform t) => (t.parent is null ? Roots.Select(g => g.transform) : t.parent.children).TakeWhile(s => s != t).Count(s => s.name == t.name) + 1;

		// Drops every object, coroutine, invoke, asset and pending load without sending messages, and what the player set; restarts the clock.
		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			downloads.Clear();
			assets.Clear();
			doomed.Clear();
			loads.Clear();
			levels.Clear();
			classes.Clear();
			loadedLevel = "";
			Time.now = Time.realNow = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Random.source = new System.Random(1);
			PlayerPrefs.values = null;
			AndroidJavaObject.settings = null;
			Settings.Clear();
			PrefabClasses.Clear();
			Building = null;
			Application.logCallback = null;
			Network.Reset();
			QuitRequested = false;
			Touched = null;
		}

		// Loads a scene at once, as Application.LoadLevel does at the end of a frame.
		public static void LoadScene(string name) => Load(name, false, null);

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Frame();
		}

		// Runs frames until this many virtual seconds (unscaled) have passed.
		public static void RunFor(float seconds)
		{
			double end = Time.realNow + seconds - FrameSeconds / 2;
			while (Time.realNow < end && !QuitRequested)
				Frame();
		}

		static void Frame()
		{
			// Downloads finish by the next frame, so runs repeat exactly.
			Task.WaitAll(downloads.ToArray());
			downloads.Clear();
			framing = true;
			Time.frameCount++;
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Time.now += Time.deltaTime;
			Time.realNow += FrameSeconds;
			Resume(Fixed);
			CallStarts();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.isActiveAndEnabled)
					Send(mb, "Update");
			foreach (Invocation i in invokes.Where(i => i.at <= Time.now).ToList())
			{
				if (!invokes.Contains(i))
					continue;
				if (i.repeat > 0f)
					i.at += i.repeat;
				else
					invokes.Remove(i);
				Send(i.owner, i.name);
			}
			Resume(Update);
			CallStarts();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.isActiveAndEnabled)
					Send(mb, "LateUpdate");
			Resume(EndOfFrame);
			var due = doomed.Where(d => d.at <= Time.now).ToList();
			doomed.RemoveAll(due.Contains);
			due.ForEach(d => DestroyNow(d.target));
			var queued = loads.ToList();
			loads.Clear();
			queued.ForEach(l => Load(l.scene, l.additive, l.operation));
			framing = false;
		}

		static List<MonoBehaviour> Behaviours() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		static void CallStarts()
		{
			List<MonoBehaviour> waiting;
			while ((waiting = Behaviours().Where(mb => !mb.started && mb.awoken).ToList()).Any(mb => mb.isActiveAndEnabled))
				foreach (MonoBehaviour mb in waiting)
					if (!mb.started && mb.isActiveAndEnabled)
					{
						mb.started = true;
						Send(mb, "Start");
					}
		}

		// Calls a message method by name, at any access level, logging what it throws as Unity does.
		// A message that returns IEnumerator runs as a coroutine.
		internal static object Send(MonoBehaviour mb, string name, object[] args = null, bool startCoroutine = true)
		{
			args ??= new object[0];
			MethodInfo m = Method(mb.GetType(), name, args.Length) ?? (args.Length > 0 ? Method(mb.GetType(), name, 0) : null);
			if (m is null)
				return null;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
				if (startCoroutine && result is IEnumerator routine)
					StartCoroutine(mb, routine, null);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static MethodInfo Method(Type type, string name, int argc)
		{
			if (!methods.TryGetValue((type, name, argc), out MethodInfo m))
			{
				for (Type t = type; t is not null && m is null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
				methods[(type, name, argc)] = m;
			}
			return m;
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && mb.gameObject.activeInHierarchy)
				Send(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go.activeInHierarchy != was)
				Switch(go, !was);
		}

		// Sends Awake/OnEnable or OnDisable through the part of the tree whose own active flags are set.
		static void Switch(GameObject go, bool on)
		{
			// The children as they were: one that a parent's Awake moves elsewhere is still woken.
			List<Transform> children = go.transform.children.ToList();
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (mb.destroyed)
					continue;
				if (on)
					Wake(mb);
				else
				{
					if (mb.awoken && mb.enabled)
						Send(mb, "OnDisable");
					StopCoroutines(c => c.owner == mb);
				}
			}
			foreach (Transform child in children)
				if (child.gameObject.active && child.gameObject.activeInHierarchy == on)
					Switch(child.gameObject, on);
		}

		internal static void DestroyLater(Object target, float delay)
		{
			if (target is not null)
				doomed.Add((target, Time.now + delay));
		}

		internal static void DestroyNow(Object target)
		{
			if (target is null || target.destroyed)
				return;
			if (target is GameObject go)
			{
				List<GameObject> tree = go.Tree(true).ToList();
				if (go.activeInHierarchy)
					Switch(go, false);
				foreach (GameObject g in tree)
				{
					g.components.ToList().ForEach(Kill);
					g.destroyed = true;
					objects.Remove(g);
				}
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (target is Component c)
			{
				if (c is Transform)
					return;
				if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled)
					Send(mb, "OnDisable");
				Kill(c);
				c.gameObject.components.Remove(c);
			}
			else
				target.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken)
				Send(mb, "OnDestroy");
			StopCoroutines(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine is null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive or the routine is missing.");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(Predicate<Coroutine> which) => coroutines.FindAll(which).ForEach(c => c.done = true);

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.done)
				return;
			if (!more)
			{
				co.done = true;
				return;
			}
			object wait = co.routine.Current;
			co.frame = framing ? Time.frameCount : Time.frameCount + 1;
			co.tick = tick;
			if (wait is WaitForSeconds seconds)
				co.resumeAt = Time.now + seconds.seconds;
			else if (wait is IEnumerator nested)
				wait = StartCoroutine(co.owner, nested, null);
			co.wait = wait;
		}

		static void Resume(int phase)
		{
			tick++;
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && Ready(co, phase))
					Step(co);
			coroutines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine co, int phase)
		{
			if (co.wait is WaitForEndOfFrame)
				return phase == EndOfFrame && co.tick < tick;
			if (phase == EndOfFrame || co.frame >= Time.frameCount)
				return false;
			if (co.wait is WaitForFixedUpdate)
				return phase == Fixed;
			return phase == Update && co.wait switch
			{
				WaitForSeconds _ => Time.now >= co.resumeAt,
				Coroutine nested => nested.done,
				WWW www => www.isDone,
				AsyncOperation operation => operation.isDone,
				_ => true,
			};
		}

		internal static void QueueLoad(string scene, bool additive, AsyncOperation operation) => loads.Add((scene, additive, operation));

		// A scene is a root object named after it, holding the MonoBehaviour whose class is named after it.
		static void Load(string scene, bool additive, AsyncOperation operation)
		{
			Type type = FindClass(SceneClasses.TryGetValue(scene, out string name) ? name : scene);
			if (type is null)
			{
				Debug.LogError("Level '" + scene + "' couldn't be loaded: no scene class of that name.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject root in Roots)
					if (!root.keep)
						DestroyNow(root);
				loadedLevel = scene;
			}
			if (!levels.Contains(scene))
				levels.Add(scene);
			Build(scene, type, false);
			if (operation is not null)
				operation.isDone = true;
			if (!additive)
				foreach (MonoBehaviour mb in Behaviours())
					Send(mb, "OnLevelWasLoaded", new object[] { levels.IndexOf(scene) });
		}

		// Adds a component as a scene or prefab holds it: with its inspector references filled.
		public static Component AddComponent(GameObject go, Type type)
		{
			Component c = go.AddComponent(type);
			Fill(c, go.transform, 0, new List<Type> { type });
			return c;
		}

		// Builds an object holding a component of this type (none for a prefab of no class), its inspector references filled, as a scene or prefab would hold it.
		static GameObject Build(string name, Type type, bool asset)
		{
			GameObject go = new GameObject(name) { active = asset, asset = asset };
			if (type is not null)
				Fill(go.AddComponent(type), go.transform, 0, new List<Type> { type });
			Building?.Invoke(go);
			if (!asset)
				go.SetActive(true);
			return go;
		}

		// Inspector references of GameObject or Component types get new child objects holding that type,
		// named after the field; an array of them whose tooltip gives its count ("(5개)") gets that many,
		// named after the field and index; other arrays and lists are left empty, [Serializable] values are filled in turn.
		static void Fill(object target, Transform owner, int depth, List<Type> chain)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (Reference(t, chain))
				{
					if (value is not null)
						continue;
					value = Child(f.Name, t, owner, depth, chain);
				}
				else if (value is null && t.IsArray && Reference(t.GetElementType(), chain) && Count(f) > 0)
				{
					var array = Array.CreateInstance(t.GetElementType(), Count(f));
					for (int i = 0; i < array.Length; i++)
						array.SetValue(Child(f.Name + i, t.GetElementType(), owner, depth, chain), i);
					value = array;
				}
				else if (value is null && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
					value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
				else if (value is null && t == typeof(string))
					value = "";
				else if (depth < 7 && Serializable(t))
				{
					value ??= New(t);
					Fill(value, owner, depth + 1, chain);
				}
				else
					continue;
				f.SetValue(target, value);
			}
		}

		// The count an array's tooltip gives ("보상 슬롯 (5개)"; the largest where it names several), else 0.
		static int Count(FieldInfo f) => Regex.Matches(f.GetCustomAttribute<TooltipAttribute>()?.tooltip ?? "", @"(\d+) *개").Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();

		static bool Reference(Type t, List<Type> chain) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !chain.Contains(t);

		// A new child object of the owner, named so, for a reference of this type: the object, its transform or a component on it with its own references filled.
		static object Child(string name, Type t, Transform owner, int depth, List<Type> chain)
		{
			GameObject child = new GameObject(name) { asset = owner.gameObject.asset };
			child.transform.SetParent(owner, false);
			if (t == typeof(GameObject))
				return child;
			if (t == typeof(Transform))
				return child.transform;
			Component c = child.AddComponent(t);
			chain.Add(t);
			Fill(c, child.transform, depth + 1, chain);
			chain.Remove(t);
			return c;
		}

		static bool Serializable(Type t) => (t.IsDefined(typeof(SerializableAttribute), false) || t == typeof(AnimationCurve)) && !t.IsAbstract && !t.IsGenericType
			&& !t.IsEnum && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && (t.Assembly != engine || t == typeof(AnimationCurve));

		static object New(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		// The fields Unity serializes (public or [SerializeField]) for project types; every field for the engine's own components.
		static FieldInfo[] Fields(Type type)
		{
			if (!fields.TryGetValue(type, out FieldInfo[] found))
			{
				var list = new List<FieldInfo>();
				bool own = type.Assembly == engine;
				for (Type t = type; t is not null && t != typeof(object) && t != typeof(Behaviour) && t != typeof(Component) && (own || t.Assembly != engine); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => own || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized));
				fields[type] = found = list.ToArray();
			}
			return found;
		}

		// Instantiate: copies the object with its children and components; references into the copied tree point at the copies.
		internal static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
		{
			if (original is null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null)
				return original.CloneAsset();
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform))
				{
					if (from is Behaviour b)
						((Behaviour)pair.Value).enabled = b.enabled;
					foreach (FieldInfo f in Fields(from.GetType()))
					{
						object value = CopyValue(f.GetValue(from), f.FieldType, map, 0, from.GetType().Assembly == engine);
						if (value != Skip)
							f.SetValue(pair.Value, value);
					}
				}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? copy.transform.position;
			copy.transform.rotation = rotation ?? copy.transform.rotation;
			copy.SetActive(source.active);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = parent is not null && source.active };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = parent is null ? source.transform.position : source.transform.localPosition;
			go.transform.localRotation = parent is null ? source.transform.rotation : source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component made = (Component)Activator.CreateInstance(c.GetType(), true);
					made.gameObject = go;
					go.components.Add(made);
					map[c] = made;
				}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static object CopyValue(object value, Type t, Dictionary<Object, Object> map, int depth, bool shallow)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is null || shallow || t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType && t.Assembly == engine || typeof(Object).IsAssignableFrom(t))
				return value;
			if (depth > 7)
				return Skip;
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var from = (IList)value;
				IList list = t.IsArray ? Array.CreateInstance(item, from.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < from.Count; i++)
				{
					object v = CopyValue(from[i], item, map, depth + 1, false);
					if (v == Skip)
						return Skip;
					if (t.IsArray)
						list[i] = v;
					else
						list.Add(v);
				}
				return list;
			}
			if (!Serializable(t))
				return Skip;
			object result = t.IsValueType ? RuntimeHelpers.GetObjectValue(value) : New(t);
			foreach (FieldInfo f in Fields(t))
			{
				object v = CopyValue(f.GetValue(value), f.FieldType, map, depth + 1, false);
				if (v != Skip)
					f.SetValue(result, v);
			}
			return result;
		}

		// Resources.Load: a text file from the data folder; else a prefab holding the component named after
		// the path's last part (an empty object where no class has that name); else a blank placeholder.
		internal static Object LoadAsset(string path, Type type)
		{
			if (assets.TryGetValue((path, type), out Object found) && found != null)
				return found;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			string dir = Path.GetDirectoryName(Path.Combine(DataFolder, path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, last + ".*").OrderBy(f => f).FirstOrDefault() : null;
			Object asset;
			if (file is not null && type.IsAssignableFrom(typeof(TextAsset)))
				asset = new TextAsset { bytes = File.ReadAllBytes(file) };
			else if (type == typeof(TextAsset))
				return null;
			else if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
			{
				string mapped = PrefabClasses.TryGetValue(path, out string exact) ? exact : PrefabClasses.FirstOrDefault(p => p.Key.EndsWith("*") && path.StartsWith(p.Key.TrimEnd('*'))).Value;
				Type cls = FindClass(mapped ?? last);
				GameObject prefab = Build(last, cls, true);
				asset = type.IsAssignableFrom(typeof(GameObject)) ? prefab : prefab.GetComponent(type);
			}
			else
				asset = (Object)New(type);
			if (asset is null)
				return null;
			asset.name = last;
			return assets[(path, type)] = asset;
		}

		// A MonoBehaviour class by its short name, in the assemblies loaded or referenced by those that use the engine.
		internal static Type FindClass(string name)
		{
			if (classes.TryGetValue(name, out Type found))
				return found;
			var loaded = AppDomain.CurrentDomain.GetAssemblies();
			var all = loaded.Concat(loaded.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name))
				.SelectMany(a => a.GetReferencedAssemblies()).Select(r => { try { return Assembly.Load(r); } catch { return null; } }).Where(a => a is not null)).Distinct();
			found = all.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t is not null).ToArray(); } })
				.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
			return classes[name] = found;
		}

		internal static string Folder(string name) => Directory.CreateDirectory(Path.Combine(WriteFolder ?? DataFolder, name)).FullName;
		internal static string PrefsFile => Path.Combine(WriteFolder ?? DataFolder, "PlayerPrefs.json");
		internal static string SettingsFile => Path.Combine(DataFolder, "PlayerSettings.json");

		// 002_Coma/Resources in the first folder up from here that has 002_Coma.
		static string FindDataFolder()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d is not null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "002_Coma")))
					return Path.Combine(d.FullName, "002_Coma", "Resources");
			return Directory.GetCurrentDirectory();
		}

		internal static void Log(LogType type, string text, string stackTrace = "")
		{
			System.Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
			Application.logCallback?.Invoke(text, stackTrace, type);
		}
	}
}
