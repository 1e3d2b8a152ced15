/*
 * Loads game content by name, first from asset bundles described by an encrypted bundle table and
 * otherwise from Unity's built-in Resources, with patch files taking priority for JSON, CSV and
 * binary data. LoadBundleData fills the bundles, assets and scenes maps from the table; scene and
 * asset loads then open the needed bundles through OpenBundle, marking them Fixed or Accessed.
 * Each non-additive scene load clears the Accessed marks first, and a later Update closes every
 * open bundle carrying neither mark, so bundle lifetime follows what the current scene touched.
 * Patch data arrives through SetPatchInfo and is read from files under the temporary cache,
 * decrypted and decompressed through Crypto.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Coma.OutGame;
using Coma.OutGame.Event;
using Coma.Data;
using Coma.Utility;

namespace Coma
{
	public class ResourceManager
	{
		/// <summary>
		/// Both thresholds only raise warnings: a bundle reopened within one second of closing, or
		/// closed within one second of opening, is logged but still handled normally.
		/// </summary>
		private const float TooFastBundleReopenTime = 1.0f;
		private const float TooFastBundleCloseTime = 1.0f;

		/// <summary>
		/// Pending LoadLevelAsync operation; Update polls it and, once it is done, schedules the
		/// unused-bundle sweep.
		/// </summary>
		private AsyncOperation asyncOperation;
		/// <summary>
		/// Set after a scene change; the next Update call consumes it and runs CloseUnusedBundles
		/// once.
		/// </summary>
		private bool closeUnusedBundles = false;
		/// <summary>
		/// Null means no patch is active, so every LoadJson, LoadCSV and LoadBinary call falls
		/// through to bundles or Resources.
		/// </summary>
		private PatchInfo patchInfo = null;
		/// <summary>
		/// Raw view of the bundle table, read by GetVersion for its header version; the maps below
		/// hold the runtime objects built from the same JSON.
		/// </summary>
		private BundleTable table = new BundleTable();
		/// <summary>
		/// Keyed by the bundle key as written in the table; dependency names from the table get the
		/// .assets suffix before they are looked up here.
		/// </summary>
		private Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();
		/// <summary>
		/// Keyed by asset name including extension, since LoadPrefab, LoadPNG and the other
		/// wrappers append one before lookup; names must be unique across all bundles because
		/// Dictionary.Add rejects duplicates.
		/// </summary>
		private Dictionary<string, Asset> assets = new Dictionary<string, Asset>();
		/// <summary>
		/// Keyed by scene file name without folder or extension.
		/// </summary>
		private Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();

		/// <summary>
		/// Single shared instance; the static API forwards to it, so all callers share one set of
		/// bundle state.
		/// </summary>
		public static ResourceManager instance = new ResourceManager();

		/// <summary>
		/// The argument is treated as a file path and read through ReadDataFile; a missing file
		/// leaves the maps empty and only the summary line is logged.
		/// </summary>
		public static void Init(string data)
		{
			instance.LoadBundleData(data);
		}
		public static void InitOnSceneManager()
		{
			// Loads a table from a fixed folder beside the project data path, but only while no
			// bundles are known; running LoadBundleData on filled maps would hit duplicate keys in
			// Dictionary.Add.
			string BundleDataPath = string.Format("{0}/../Bundles/test/bundle.dat", Application.dataPath);
			if (instance.bundles.Count == 0 && File.Exists(BundleDataPath))
			{
				instance.LoadBundleData(BundleDataPath);
			}
		}

		public static Version GetVersion()
		{
			// Comes from the table header; it stays null when the table had no header, because
			// BundleTable.Load resets to a fresh Header first.
			return instance.table.header.version;
		}

		/// <summary>
		/// 表示用バージョン文字列(Appバージョン+パッチバージョン)を取得する
		/// </summary>
		public static string GetVersionText(Version version = null)
		{
			// Built from the client version and the static PatchVersion only; with client "1.2.0"
			// and PatchVersion "7" the result is "1.2.0 (7)", and an empty PatchVersion leaves
			// just "1.2.0".
			string text = AppInfo.GetClientVersion();

			if(!string.IsNullOrEmpty(PatchVersion))
			{
				text = text + " ("+ PatchVersion + ")";
			}

			return text;
		}

		public static void LoadLevel(string name)
		{
			// Every public loader logs its call and indents the console around the work, so
			// messages from nested bundle opens appear underneath it.
			Console.Log(string.Format("ResourceManager.LoadLevel: {0}", name));
			Console.IndentUp();
			
			instance.LoadScene(name);
			
			Console.IndentDown();
		}
		
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Console.Log(string.Format("ResourceManager.LoadLevelAsync: {0}", name));
			Console.IndentUp();
			
			AsyncOperation operation = instance.LoadSceneAsync(name);
			
			Console.IndentDown();
			
			return operation;
		}
		
		public static void LoadLevelAdditive(string name)
		{
			Console.Log(string.Format("ResourceManager.LoadLevelAdditive: {0}", name));
			Console.IndentUp();
			
			instance.LoadSceneAdditive(name);
			
			Console.IndentDown();
		}
		
		/// <summary>
		/// path is used exactly as given, so it must already include the extension the bundle table
		/// or Resources lookup expects; an object of another type comes back as null from the as
		/// cast.
		/// </summary>
		public static T Load<T>(string path) where T : UnityEngine.Object
		{
			Console.Log(string.Format("ResourceManager.Load: {0}, {1}", path, typeof(T).Name));
			Console.IndentUp();
			
			T obj = instance.LoadAsset(path) as T;
			
			Console.IndentDown();
			
			return obj;
		}
		
		public static GameObject LoadPrefab(string path)
		{
			Console.Log(string.Format("ResourceManager.LoadPrefab: {0}", path));
			Console.IndentUp();
			
			GameObject prefab = instance.LoadAsset(string.Format("{0}.prefab", path)) as GameObject;
			
			Console.IndentDown();
			
			return prefab;
		}
		
		public static Texture LoadPNG(string path)
		{
			Console.Log(string.Format("ResourceManager.LoadPNG: {0}", path));
			Console.IndentUp();
			
			Texture texture = instance.LoadAsset(string.Format("{0}.png", path)) as Texture;
			
			Console.IndentDown();
			
			return texture;
		}

		public static string LoadJson(string path)
		{
			Console.Log(string.Format("ResourceManager.LoadJson: {0}", path));
			Console.IndentUp();
			string json = null;

			// Patch entries are keyed by the path without extension, and a patch always wins over
			// the bundled copy; if the patch file is not on disk, ReadData returns null and so
			// does this method.
			if(instance.patchInfo != null && instance.patchInfo.files.ContainsKey(path))
			{
				//パッチあり
				PatchFile patch = instance.patchInfo.files[path];
				byte[] patchData = patch.ReadData();
				json = patchData != null ? Encoding.UTF8.GetString(patchData) : null;
			}
			else
			{
				//通常通り
				TextAsset textAsset = instance.LoadAsset(string.Format("{0}.json",path)) as TextAsset;
				json = textAsset.text;
				Resources.UnloadAsset(textAsset);
			}
			
			Console.IndentDown();
			
			return json;
		}
		
		public static byte[] LoadCSV(string path)
		{
			Console.Log(string.Format("ResourceManager.LoadCSV: {0}", path));
			Console.IndentUp();
			byte[] bytes = null;
			
			// Same patch-first rule as LoadJson, but the decrypted bytes are returned without text
			// decoding.
			if(instance.patchInfo != null && instance.patchInfo.files.ContainsKey(path))
			{
				//パッチあり
				PatchFile patch = instance.patchInfo.files[path];
				bytes = patch.ReadData();
			}
			else
			{
				//通常通り
				TextAsset textAsset = instance.LoadAsset(string.Format("{0}.csv", path)) as TextAsset;
				bytes = textAsset.bytes;
				Resources.UnloadAsset(textAsset);
			}
			
			Console.IndentDown();
			
			return bytes;
		}
		
		public static byte[] LoadBinary(string path)
		{
			Console.Log(string.Format("ResourceManager.LoadBinary: {0}", path));
			Console.IndentUp();
			byte[] bytes = null;
			
			if(instance.patchInfo != null && instance.patchInfo.files.ContainsKey(path))
			{
				//パッチあり
				PatchFile patch = instance.patchInfo.files[path];
				bytes = patch.ReadData();
			}
			else
			{
				//通常通り
				TextAsset textAsset = instance.LoadAsset(string.Format("{0}.bytes", path)) as TextAsset;
				bytes = textAsset.bytes;
				Resources.UnloadAsset(textAsset);
			}
			
			Console.IndentDown();
			
			return bytes;
		}
		
		public static AudioClip LoadOGG(string path)
		{
			Console.Log(string.Format("ResourceManager.LoadOGG: {0}", path));
			Console.IndentUp();
			
			AudioClip clip = instance.LoadAsset(string.Format("{0}.ogg", path)) as AudioClip;
			
			Console.IndentDown();
			
			return clip;
		}

		public static T Instantiate<T>(string name) where T : UnityEngine.Object
		{
			Console.Log(string.Format("ResourceManager.Instantiate: {0}", name));
			Console.IndentUp();
			
			// The false flag makes InstantiateAsset ignore the zero position and identity rotation
			// and keep the source object's own transform.
			T obj = instance.InstantiateAsset(name, false, Vector3.zero, Quaternion.identity) as T;
			
			Console.IndentDown();
			
			return obj;
		}

		public static T Instantiate<T>(string name, Vector3 position, Quaternion rotation) where T : UnityEngine.Object
		{
			Console.Log(string.Format("ResourceManager.Instantiate: {0}", name));
			Console.IndentUp();
			
			T obj = instance.InstantiateAsset(name, true, position, rotation) as T;
			
			Console.IndentDown();
			
			return obj;
		}
		
		public static GameObject InstantiatePrefab(string name)
		{
			Console.Log(string.Format("ResourceManager.InstantiatePrefab: {0}", name));
			Console.IndentUp();
			
			GameObject obj = instance.InstantiateAsset(string.Format("{0}.prefab", name), false, Vector3.zero, Quaternion.identity) as GameObject;
			
			Console.IndentDown();
			
			return obj;
		}

		public static GameObject InstantiatePrefab(string name, Vector3 position, Quaternion rotation)
		{
			Console.Log(string.Format("ResourceManager.InstantiatePrefab: {0}", name));
			Console.IndentUp();
			
			GameObject obj = instance.InstantiateAsset(string.Format("{0}.prefab", name), true, position, rotation) as GameObject;
			
			Console.IndentDown();
			
			return obj;
		}
		
		/// <summary>
		/// Two-phase sweep: the call that sees a finished async load only raises
		/// closeUnusedBundles, and the following call runs CloseUnusedBundles, so bundles close one
		/// Update after the scene finished loading.
		/// </summary>
		public static void Update(float delta)
		{
			if (instance.asyncOperation != null && instance.asyncOperation.isDone)
			{
				instance.asyncOperation = null;
				instance.closeUnusedBundles = true;
			}
			else if (instance.closeUnusedBundles)
			{
				instance.closeUnusedBundles = false;
				instance.CloseUnusedBundles();
			}
		}
		
		public static void UpdateShader(GameObject go)
		{
			if (go != null)
			{
				// Includes inactive children, so renderers on disabled objects are rebound too.
				Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
				for (int i=0; i<renderers.Length; i++)
				{
					instance.UpdateShader(renderers[i]);
				}
			}
		}
		
		public static void UpdateShaders()
		{
			// FindObjectsOfType returns only active objects, unlike the per-GameObject overload
			// above.
			Renderer[] renderers = UnityEngine.Object.FindObjectsOfType<Renderer>();
			for (int i=0; i<renderers.Length; i++)
			{
				instance.UpdateShader(renderers[i]);
			}
		}

		public static void CleanBundleTableCache()
		{
			// Deletes only the cached copy of the bundle table; downloaded bundle data stays in
			// Unity's cache until CleanBundleDataCache.
			string path = string.Format ("{0}/bundle.dat", Application.temporaryCachePath);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
		
		public static void CleanBundleDataCache()
		{
			// Clears Unity's whole asset bundle cache, after which OpenBundle reports every bundle
			// as not cached until it is downloaded again.
			Caching.CleanCache();
		}

		/// <summary>
		/// Replaces each material's shader with the one Shader.Find returns for the same name,
		/// rebinding materials to the shader present in the running player; reading
		/// renderer.materials yields per-renderer material instances.
		/// </summary>
		private void UpdateShader(Renderer renderer)
		{
			if (renderer != null)
			{
				for (int j=0; j<renderer.materials.Length; j++)
				{
					Material material = renderer.materials[j];
					if (material != null)
					{
						material.shader = Shader.Find(material.shader.name);
					}
				}
			}
		}

		public static JObject ReadDataFile(string uri)
		{
			// A missing file yields null, which LoadBundleData and BundleTable.Load treat as no
			// data.
			if ( ! File.Exists(uri))
			{
				return null;
			}
			
			byte[] encData = File.ReadAllBytes(uri);

			return ReadDataFile(encData);
		}
		public static JObject ReadDataFile(byte[] bytes)
		{
			// Files are compressed then encrypted on write, so reading reverses it: decrypt,
			// decompress, decode UTF-8, parse.
			byte[] jsonData = Crypto.DecryptDecompress(bytes);
			string json = Encoding.UTF8.GetString(jsonData, 0, jsonData.Length);
			return JObject.Parse(json);
		}

		public static void WriteDataFile(string uri, string text)
		{
			byte[] jsonData = Encoding.UTF8.GetBytes(text);
			WriteDataFile(uri, jsonData);
		}
		public static void WriteDataFile(string uri, byte[] bytes)
		{
			// Mirror of ReadDataFile; anything written here can be read back by it.
			byte[] encData = Crypto.CompressEncrypt(bytes);
			File.WriteAllBytes(uri, encData);
		}

		/// <summary>
		/// Reads the table, then builds runtime objects in two passes over the bundles: the first
		/// creates every Bundle so the second can resolve dependency keys whatever order the
		/// bundles appear in.
		/// </summary>
		private void LoadBundleData(string uri)
		{
			JObject json = ReadDataFile(uri);
			if (json != null)
			{
				table.Load(json);

				JObject jsonBundles = json.Get<JObject>("bundles");
				if (jsonBundles != null)
				{
					// create bundle datas
					foreach (var e in jsonBundles)
					{
						var jsonBundle = e.Value.Get<JObject>("properties");
						if (jsonBundle != null)
						{
							Bundle bundle = new Bundle();
							bundle.type = jsonBundle.Get<string>("type").ToEnum<Bundle.Type>(true);
							bundle.key = e.Key;
							// build is the last dot segment of the version as an integer, e.g.
							// "1.0.12" gives 12 and a missing version gives 0; it is the cache
							// version passed to Caching and WWW in OpenBundle.
							bundle.build = (jsonBundle.Get<string>("version") ?? "0").Split('.').GetLast().ToInt();
							// Dictionary.Add throws on a key already present, so this method
							// expects empty maps; ResetAll clears them.
							bundles.Add(e.Key, bundle);
						}
					}

					// set depdencies/assets
					foreach (var e in jsonBundles)
					{
						var jsonBundle = e.Value.Get<JObject>("properties");
						if (jsonBundle != null)
						{
							var type = jsonBundle.Get<string>("type").ToEnum<Bundle.Type>(true);
							var bundle = bundles[e.Key];

							if (type == Bundle.Type.Asset)
							{
								var jsonDependencies = e.Value.Get<JArray>("dependencies");
								if (jsonDependencies != null)
								{
									bundle.dependencies = new List<Bundle>();
									foreach (var d in jsonDependencies)
									{
										// Dependency names in the table omit the suffix, so
										// "common" becomes the key "common.assets"; unresolved
										// names are logged and skipped, and the bundle later opens
										// without them.
										string temp = string.Format("{0}.assets", d.ToString());
										Bundle value = null;
										if (bundles.TryGetValue(temp, out value))
										{
											bundle.dependencies.Add(value);
										}
										else
										{
											Console.Error("unknown dependency: {0} in {1}", temp, e.Key);
										}
									}
								}
								var jsonAssets = e.Value.Get<JArray>("assets");
								if (jsonAssets != null)
								{
									bundle.assets = new List<Asset>();
									foreach (var d in jsonAssets)
									{
										Asset asset = new Asset();
										asset.name = d.ToString();
										asset.bundle = bundle;
										bundle.assets.Add(asset);
										// Registers the asset globally by name; a name shared by
										// two bundles stops the load with a duplicate-key
										// exception.
										assets.Add(asset.name, asset);
									}
								}
							}
							else
							{
								// Scene bundles store assets as an object keyed by scene path,
								// each entry holding its own dependency list.
								var jsonSceneList = e.Value.Get<JObject>("assets");
								if (jsonSceneList != null)
								{
									foreach (var f in jsonSceneList)
									{
										Scene scene = new Scene();
										// Only the file name is kept, e.g. "Scenes/Town.unity"
										// becomes "Town", which is the name LoadLevel receives.
										scene.name = Path.GetFileNameWithoutExtension(f.Key.ToString());
										scene.bundle = bundle;
										scenes.Add(scene.name, scene);

										var jsonDependencies = f.Value.Get<JArray>("dependencies");
										if (jsonDependencies != null)
										{
											scene.dependencies = new List<Bundle>();
											foreach (var d in jsonDependencies)
											{
												string temp = string.Format("{0}.assets", d.ToString());
												Bundle value = null;
												if (bundles.TryGetValue(temp, out value))
												{
													scene.dependencies.Add(value);
												}
												else
												{
													Console.Error("unknown dependency: {0} in {1}", temp, e.Key);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			
			Console.Log("bundle loaded: {0} bundles, {1} assets, {2} scenes.", bundles.Count, assets.Count, scenes.Count);
		}

		/// <summary>
		/// Adds flags to the bundle and, recursively, to every dependency before opening the bundle
		/// itself, so dependencies are loaded first; flags stay set even when opening fails, and an
		/// already open bundle is only re-flagged.
		/// </summary>
		private void OpenBundle(Bundle bundle, Bundle.Flags flags)
		{
			if (bundle != null)
			{
				bundle.flags |= flags;
				if (bundle.dependencies != null)
				{
					for (int i=0; i<bundle.dependencies.Count; i++)
					{
						Bundle dependency = bundle.dependencies[i];
						if (dependency != null)
						{
							OpenBundle(dependency, flags);
						}
					}
				}
				
				if ( ! bundle.opened)
				{
					// Bundles are never fetched here: a key and build not already in Unity's cache
					// is logged and skipped, leaving the bundle closed.
					if ( ! Caching.IsVersionCached(bundle.key, bundle.build))
					{
						Console.Error("bundle not cached. ({0}:{1})", bundle.key, bundle.build);
						return;
					}
					
					// The bundle key serves as the URL for LoadFromCacheOrDownload; only the
					// AssetBundle is kept and the WWW is disposed at once.
					bundle.www = WWW.LoadFromCacheOrDownload(bundle.key, bundle.build);
					if ( ! string.IsNullOrEmpty(bundle.www.error))
					{
						Console.Error("bundle has error. ({0}:{1})\n{2}", bundle.key, bundle.build, bundle.www.error);
						return;
					}
					
					bundle.binary = bundle.www.assetBundle;
					bundle.www.Dispose();
					bundle.www = null;
					
					bundle.d_openTime = Time.realtimeSinceStartup;
					// d_closeTime is 0 until the first close, so the reopen warning can only fire
					// on a second or later open.
					if (bundle.d_closeTime > 0 && bundle.d_openTime - bundle.d_closeTime < TooFastBundleReopenTime)
					{
						Console.Warning("bundle re-opened too fast. ({0})", bundle.key);
					}
				}
			}
		}
		
		/// <summary>
		/// Coroutine that opens every bundle whose key matches section before its first dot, e.g.
		/// section "common" matches "common.assets"; it steps once per bundle and marks each Fixed
		/// so CloseUnusedBundles skips it.
		/// </summary>
		public IEnumerator OpenFixedAssetBundles(string section)
		{
			Console.Log("ResourceManager.OpenFixedAssetBundles: {0}", section);

			var bundles = this.bundles.FindAll(e => e.key.Split('.').GetFirst().Equals(section));
			for (int i = 0; i < bundles.Count; i++)
			{
				var bundle = bundles[i];
				OpenBundle(bundle, Bundle.Flags.Fixed);
				yield return 0;
			}
		}

		/// <summary>
		/// Resets all flags, Fixed included, and drops the bundle's asset list; Unload(false) frees
		/// the bundle file but leaves objects already loaded from it alive, so Asset.obj references
		/// cached in the assets map stay usable.
		/// </summary>
		private void CloseBundle(Bundle bundle)
		{
			if (bundle != null && bundle.opened)
			{
				bundle.flags = Bundle.Flags.None;
				
				if (bundle.assets != null)
				{
					bundle.assets.Clear();
					bundle.assets = null;
				}
				
				if (bundle.binary != null)
				{
					bundle.binary.Unload(false);
					bundle.binary = null;
				}
				
				bundle.d_closeTime = Time.realtimeSinceStartup;
				// Warns when a bundle was open under a second, measured from its last successful
				// open.
				if (bundle.d_closeTime - bundle.d_openTime < TooFastBundleCloseTime)
				{
					Console.Warning("bundle closes too fast. ({0})", bundle.key);
				}
			}
		}

		/// <summary>
		/// Closes open bundles for which HasAnyone finds neither Fixed nor Accessed; Update runs it
		/// after scene changes, and callers may run it directly.
		/// </summary>
		public void CloseUnusedBundles()
		{
			foreach (var bundle in bundles.Values)
			{
				if (bundle != null && bundle.opened)
				{
					if ( ! bundle.flags.HasAnyone(Bundle.Flags.Fixed, Bundle.Flags.Accessed))
					{
						CloseBundle(bundle);
					}
				}
			}
		}
		
		/// <summary>
		/// Closes every open bundle regardless of flags and empties all maps, which LoadBundleData
		/// needs before it can run again.
		/// </summary>
		public void ResetAll()
		{
			foreach (var bundle in bundles.Values)
			{
				if (bundle != null && bundle.opened)
				{
					CloseBundle(bundle);
				}
			}
			scenes.Clear();
			assets.Clear();
			bundles.Clear();
		}
		
		/// <summary>
		/// Clears only the given bits, so clearing Accessed leaves Fixed set.
		/// </summary>
		public void ClearBundleFlags(Bundle.Flags flags)
		{
			foreach (var bundle in bundles.Values)
			{
				if (bundle != null)
				{
					bundle.flags &= ~flags;
				}
			}
		}

		/// <summary>
		/// Exact lookup first; on a miss, a case-insensitive linear scan finds the scene and logs a
		/// case warning. Returns null when nothing matches or no scenes are loaded.
		/// </summary>
		private Scene FindScene(string name)
		{
			Scene scene = null;
			
			if (scenes.Count > 0)
			{
				if ( ! scenes.TryGetValue(name, out scene))
				{
					scene = scenes.Find(e => name.Equals(e.name, StringComparison.OrdinalIgnoreCase));
					if (scene != null)
					{
						Console.Warning("scene name case not match. ({0}:{1})", name, scene.name);
					}
				}
			}
			
			return scene;
		}
		
		/// <summary>
		/// Returns the scene's stored name so a request with different casing still loads the right
		/// scene; a name not in any bundle is passed to Unity unchanged.
		/// </summary>
		private string PrepareLoadScene(string name)
		{
			Scene scene = FindScene(name);
			if (scene != null)
			{
				name = scene.name;
				OpenBundle(scene.bundle, Bundle.Flags.Accessed);
				if (scene.dependencies != null)
				{
					for (int i=0; i<scene.dependencies.Count; i++)
					{
						OpenBundle(scene.dependencies[i], Bundle.Flags.Accessed);
					}
				}
			}
			
			return name;
		}

		private void LoadScene(string name)
		{
			// Accessed is cleared before the new scene's bundles are marked, so after the switch
			// only bundles touched by this scene or later loads count as in use; the flag set at
			// the end makes the next Update close the rest.
			ClearBundleFlags(Bundle.Flags.Accessed);
			
			name = PrepareLoadScene(name);
			
			Application.LoadLevel(name);
			
			closeUnusedBundles = true;
		}
		
		private AsyncOperation LoadSceneAsync(string name)
		{
			ClearBundleFlags(Bundle.Flags.Accessed);
			
			name = PrepareLoadScene(name);
			
			// Stored so Update can detect completion and then schedule the bundle sweep.
			asyncOperation = Application.LoadLevelAsync(name);
			
			return asyncOperation;
		}
		
		/// <summary>
		/// Additive loads keep the existing Accessed marks and schedule no sweep, so bundles of
		/// scenes already loaded stay open.
		/// </summary>
		private void LoadSceneAdditive(string name)
		{
			name = PrepareLoadScene(name);
			
			Application.LoadLevelAdditive(name);
		}

		/// <summary>
		/// One named asset within a bundle; obj caches the loaded object so later loads skip the
		/// bundle read.
		/// </summary>
		public class Asset
		{
			public string name;
			public Bundle bundle;
			public UnityEngine.Object obj;
		}

		/// <summary>
		/// Besides its containing bundle, a scene carries its own dependency list; PrepareLoadScene
		/// opens both.
		/// </summary>
		public class Scene
		{
			public string name;
			public Bundle bundle;
			public List<Bundle> dependencies;
		}

		/// <summary>
		/// Runtime state of one bundle; opened is true while binary holds a loaded AssetBundle.
		/// </summary>
		public class Bundle
		{
			public enum Type
			{
				Asset,
				Scene,
			}
			
			/// <summary>
			/// Fixed bundles survive the unused-bundle sweep; Accessed marks use since the last
			/// non-additive scene load, which clears it.
			/// </summary>
			[Flags] public enum Flags
			{
				None		= 0,
				Fixed		= 1 << 0,
				Accessed	= 1 << 1,
			}

			public Type type;
			public string key;
			public int build;
			public List<Bundle> dependencies;
			public List<Asset> assets;
			public WWW www;
			public AssetBundle binary;
			public Flags flags;
			/// <summary>
			/// Timestamps from Time.realtimeSinceStartup, read only by the too-fast open and close
			/// warnings.
			/// </summary>
			public float d_openTime;
			public float d_closeTime;

			public bool opened
			{
				get
				{
					return binary != null;
				}
			}
		}
		
		/// <summary>
		/// Same exact-then-case-insensitive lookup as FindScene, over asset names.
		/// </summary>
		private Asset FindAsset(string name)
		{
			Asset asset = null;
			
			if (assets.Count > 0)
			{
				if ( ! assets.TryGetValue(name, out asset))
				{
					asset = assets.Find(e => name.Equals(e.name, StringComparison.OrdinalIgnoreCase));
					if (asset != null)
					{
						Console.Warning("asset name case not match. ({0}:{1})", name, asset.name);
					}
				}
			}
			
			return asset;
		}
		
		/// <summary>
		/// Bundle assets take priority; a name absent from the table is loaded from Resources
		/// instead.
		/// </summary>
		private UnityEngine.Object LoadAsset(string name)
		{
			Asset asset = FindAsset(name);
			if (asset != null)
			{
				return LoadAssetFromExternal(asset);
			}
			
			return LoadAssetFromInternal(name);
		}

		/// <summary>
		/// Opening with Accessed keeps the bundle through the next sweep. On failure the error is
		/// logged, a localized OK message box event is sent, and null is returned.
		/// </summary>
		private UnityEngine.Object LoadAssetFromExternal(Asset asset)
		{
			UnityEngine.Object obj = null;
			
			if (asset != null)
			{
				OpenBundle(asset.bundle, Bundle.Flags.Accessed);
				if (asset.obj == null && asset.bundle != null && asset.bundle.binary != null)
				{
					asset.obj = asset.bundle.binary.Load(asset.name);
				}

				obj = asset.obj;
				if (obj == null)
				{
					Console.Error("asset not found. ({0})", asset.name);
					EventManager.Send(new ShowMessage(Localization.Format("Error.NotFind.Asset", asset.name), MessageBox.Type.OK, null), false);
				}
			}
			
			return obj;
		}
		
		private UnityEngine.Object LoadAssetFromInternal(string name)
		{
			UnityEngine.Object obj = null;

			// The extension picks the typed Resources.Load overload and is stripped before
			// loading, e.g. "UI/Icon.png" loads Texture "UI/Icon"; a name without '.' makes
			// LastIndexOf return -1, which Substring rejects with an exception.
			string fileName = name.Substring(0, name.LastIndexOf('.'));
			string extension = name.Split('.').GetLast().ToLower();
			switch (extension)
			{
			case "prefab":
				obj = UnityEngine.Resources.Load<GameObject>(fileName);
				break;
			case "tga":
			case "jpg":
			case "png":
				obj = UnityEngine.Resources.Load<Texture>(fileName);
				break;
			default:
				obj = UnityEngine.Resources.Load(fileName);
				break;
			}

			if (obj == null)
			{
				Console.Error("prefab not found. ({0})", name);
				EventManager.Send(new ShowMessage(Localization.Format("Error.NotFind.Prefab", name), MessageBox.Type.OK, null), false);
			}
			
			return obj;
		}
		
		private UnityEngine.Object InstantiateAsset(string name, bool transform, Vector3 position, Quaternion rotation)
		{
			Asset asset = FindAsset(name);
			if (asset != null)
			{
				return InstantiateAssetFromExternal(asset, transform, position, rotation);
			}
			
			return InstantiateAssetFromInternal(name, transform, position, rotation);
		}

		/// <summary>
		/// Clones are renamed to the bare file name, so "Chara/Hero.prefab" yields an object named
		/// "Hero" instead of Unity's clone name; GameObjects from bundles also get their shaders
		/// rebound.
		/// </summary>
		private UnityEngine.Object InstantiateAssetFromExternal(Asset asset, bool transform, Vector3 position, Quaternion rotation)
		{
			UnityEngine.Object obj = null;
			
			UnityEngine.Object uo = LoadAssetFromExternal(asset);
			if (uo != null)
			{
				obj = transform ? UnityEngine.Object.Instantiate(uo, position, rotation) : UnityEngine.Object.Instantiate(uo);
				obj.name = Path.GetFileNameWithoutExtension(asset.name);

				GameObject go = obj as GameObject;
				if (go != null)
				{
					UpdateShader(go);
				}
			}
			
			return obj;
		}
		
		/// <summary>
		/// Objects from Resources keep their shaders as they are; only the renaming matches the
		/// bundle path.
		/// </summary>
		private UnityEngine.Object InstantiateAssetFromInternal(string name, bool transform, Vector3 position, Quaternion rotation)
		{
			UnityEngine.Object obj = null;
			
			UnityEngine.Object uo = LoadAssetFromInternal(name);
			if (uo != null)
			{
				obj = transform ? UnityEngine.Object.Instantiate(uo, position, rotation) : UnityEngine.Object.Instantiate(uo);
				obj.name = Path.GetFileNameWithoutExtension(name);
			}
			
			return obj;
		}

		/// <summary>
		/// パッチデータのバージョン
		/// </summary>
		public static string PatchVersion { get;set;}

		/// <summary>
		/// パッチデータ置き場のディレクトリパスを取得
		/// </summary>
		public static string PatchDataSaveDirPath
		{
			get
			{
				// Temporary cache path plus "/Patch"; each PatchFile.SavePath appends its
				// patchName to it.
				StringBuilder builder = new StringBuilder (256);
				builder.Append (Application.temporaryCachePath);
				builder.Append ("/Patch");
				return builder.ToString();
			}
		}

		/// <summary>
		/// Patch情報ファイルのURLを取得
		/// </summary>
		public static string PatchInfoServerURL
		{
			get
			{
				// With root R and PatchVersion "7" this gives R/7/PatchInfo.dat; an empty
				// PatchVersion gives R/PatchInfo.dat.
				StringBuilder builder = new StringBuilder (256);
				builder.Append (PublisherSDK.Instance.PatchDataRootURL);
				if(!string.IsNullOrEmpty(PatchVersion)) 
				{
					builder.Append ('/');
					builder.Append (PatchVersion);
				}
				builder.Append ("/PatchInfo.dat");
				return builder.ToString();
			}
		}


		/// <summary>
		/// Patch情報を更新する
		/// </summary>
		public void SetPatchInfo(byte[] bytes)
		{
			// The bytes use the same encrypt-and-compress format ReadDataFile reads; passing null
			// turns patching off so loads fall back to bundles and Resources.
			if(bytes != null)
			{
				string json = Encoding.UTF8.GetString(Crypto.DecryptDecompress(bytes));
				//JSON->C#変換
				patchInfo = JsonUtil.FromJson<PatchInfo>(json);
			}
			else
			{
				patchInfo = null;
			}

		}

		/// <summary>
		/// パッチファイル一覧を取得
		/// </summary>
		public PatchFile[] GetPatchFiles()
		{
			// Returns an empty array rather than null when no patch is active.
			if(patchInfo != null)
			{
				return patchInfo.files.ToArray ();
			}
			return new PatchFile[0];
		}


		/// <summary>
		/// パッチファイル情報
		/// </summary>
		public class PatchFile
		{
			/// <summary>
			/// 元ファイル
			/// </summary>
			public string filePath;
			/// <summary>
			/// 元ファイルサイズ
			/// </summary>
			public int fileSize;

			/// <summary>
			/// サーバーパッチファイル名
			/// </summary>
			public string patchName;
			/// <summary>
			/// パッチファイルサイズ
			/// </summary>
			public int patchSize;
			/// <summary>
			/// ダウンロード先にあるはずのファイルのSHA1
			/// </summary>
			public string patchSha1;

			/// <summary>
			/// Left out of the patch info JSON; built from the same root and version folder as
			/// PatchInfoServerURL, ending in patchName.
			/// </summary>
			[JsonIgnore]
			public string ServerURL
			{
				get
				{
					StringBuilder builder = new StringBuilder (256);
					builder.Append (PublisherSDK.Instance.PatchDataRootURL);
					if(!string.IsNullOrEmpty(PatchVersion)) 
					{
						builder.Append ('/');
						builder.Append (PatchVersion);
					}
					builder.Append ('/');
					builder.Append (patchName);
					return builder.ToString();
				}
			}


			/// <summary>
			/// パッチファイルの保存先パス
			/// </summary>
			[JsonIgnore]
			public string SavePath
			{
				// Local file for this patch; IsValidData and ReadData both read from here.
				get
				{
					StringBuilder builder = new StringBuilder (256);
					builder.Append (PatchDataSaveDirPath);
					builder.Append ('/');
					builder.Append (patchName);
					return builder.ToString();
				}
			}

			/// <summary>
			/// データがDLされてて中身が想定通りファイルならtrue
			/// </summary>
			public bool IsValidData()
			{
				// The hash is taken over the stored file as downloaded, before decryption, and
				// compared as an exact string, so letter case must match patchSha1.
				if(!File.Exists(SavePath))
				{
					return false;
				}
				//DL済みはチェック
				byte[] bytes = File.ReadAllBytes (SavePath);
				string newSha1 = Crypto.CalcSHA1 (bytes);
				//正しくないファイル
				if(newSha1 != patchSha1)
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// 復号化、解凍されたファイルデータを取得する
			/// </summary>
			public byte[] ReadData()
			{
				// Returns null when the patch has not been downloaded; LoadJson passes that null
				// on to its caller.
				if (!File.Exists (SavePath))
				{
					return null;
				}
				var rawBytes = File.ReadAllBytes (SavePath);
				var bytes = Crypto.DecryptDecompress (rawBytes);
				return bytes;
			}

		}

		/// <summary>
		/// パッチ情報
		/// </summary>
		public class PatchInfo
		{
			/// <summary>
			/// パッチバージョン
			/// </summary>
			public string version = string.Empty;
			/// <summary>
			/// ファイルリスト(キーはリソースパス)
			/// </summary>
			public Dictionary<string, PatchFile> files = new Dictionary<string, PatchFile>();

		}


		/// <summary>
		/// バージョンっぽいのを見れる
		/// </summary>
		public class Version
		{
			/// <summary>
			/// m_text holds the full string and is never null; m_upper and m_lower are its split at
			/// the last dot.
			/// </summary>
			private string m_text;
			private string m_upper;
			private int m_lower;

			public Version()
			{
				this.Set(null);
			}
			public Version(string text)
			{
				this.Set(text);
			}

			public string main
			{
				get { return m_upper; }
			}
			public int build
			{
				get { return m_lower; }
			}

			public override bool Equals(object obj)
			{
				// A string argument is compared with the full text, so version.Equals("1.2.3") can
				// be true; any other argument, including another Version, uses reference equality.
				return obj is string ? m_text.Equals(obj) : base.Equals(obj);
			}
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			private void Set(string text)
			{
				m_text = text ?? string.Empty;
				// Splits at the last dot only when there is text on both sides: "1.2.34" gives
				// main "1.2" and build 34, while "5", ".5" or "1." keep the whole text as main
				// with build 0.
				int i = m_text.LastIndexOf('.');
				if (i > 0 && i + 1 < m_text.Length)
				{
					m_upper = m_text.Substring(0, i);
					m_lower = m_text.Substring(i + 1).ToInt();
				}
				else
				{
					m_upper = m_text;
					m_lower = 0;
				}
			}

			/// <summary>
			/// Lets fields such as header.version be assigned straight from JSON strings; a null
			/// string becomes empty text.
			/// </summary>
			public static implicit operator Version(string text)
			{
				return new Version(text);
			}
			public static implicit operator string(Version version)
			{
				return version.m_text;
			}
		}

		/// <summary>
		/// Logger for this class: no console prefix, and Unity log lines tagged with the class name
		/// in brackets.
		/// </summary>
		public class Console : Coma.Console
		{
			protected override string prefix
			{
				get { return string.Empty; }
			}
			protected override string unityPrefix
			{
				get { return "[ResourceManager] "; }
			}
		}


		/// <summary>
		/// アセットバンドル管理のテーブルのデータを取り扱う
		/// </summary>
		public class BundleTable
		{
			/// <summary>
			/// ただのテーブル情報
			/// LoadBundleData参照
			/// </summary>
			public class Header
			{
				/// <summary>
				/// バージョン
				/// </summary>
				public Version version;

				/// <summary>
				/// タイプ
				/// </summary>
				public string type = string.Empty;

				/// <summary>
				/// プロファイル
				/// </summary>
				public string profile = string.Empty;

				/// <summary>
				/// プラットフォーム
				/// </summary>
				public string platform = string.Empty;
			}

			/// <summary>
			/// Bundleごとのテーブルデータ
			/// </summary>
			public class Element
			{
				/// <summary>
				/// プロパティ情報
				/// </summary>
				public Properties properties = new Properties();

				/// <summary>
				/// 依存先BundleKey
				/// </summary>
				public string[] dependencies = new string[0];

				/// <summary>
				/// 登録されているResource名
				/// </summary>
				public string[] assets = new string[0];

				/// <summary>
				/// プロパティ情報
				/// </summary>
				public class Properties
				{
					/// <summary>
					/// Bundleのタイプ(0:asset/1:scene)
					/// </summary>
					public Bundle.Type type;

					/// <summary>
					/// Bundleのバージョン
					/// </summary>
					public Version version;

					/// <summary>
					/// Bundleのハッシュ値
					/// </summary>
					public UInt32 hash;

					/// <summary>
					/// Bundleのファイルサイズ
					/// </summary>
					public Int64 size;

					/// <summary>
					/// Bundleのキャッシュサイズ
					/// </summary>
					public Int64 cache;

					/// <summary>
					/// 初期から組み込まれているかどうか
					/// </summary>
					public bool included;
				}
			}

			/// <summary>
			/// ヘッダー情報(LoadBundleData参照)
			/// </summary>
			public Header header = new Header();

			/// <summary>
			/// Bundleデータ
			/// </summary>
			public Dictionary<string, Element> elements = new Dictionary<string, Element>();


			/// <summary>
			/// データをばっさりと飛ばす
			/// </summary>
			private void Clear()
			{
				// A fresh Header has a null version until Load assigns one.
				header = new Header();
				elements.Clear();
			}

			/// <summary>
			/// ファイルを指定して読み込み
			/// ファイルがなかった時はfalseが返る
			/// </summary>
			/// <returns>true / ファイルなし時false</returns>
			public bool Load(string uri)
			{
				// A missing file gives null from ReadDataFile, which makes Load return false.
				JObject json = ReadDataFile(uri);
				return this.Load(json);
			}

			/// <summary>
			/// JSON objecctから読み込む
			/// </summary>
			/// <returns>true / 読み込み不可時false</returns>
			public bool Load(JObject json)
			{
				// Clears before validating, so a failed load leaves the table empty or partly
				// filled, never holding the previous data.
				this.Clear();

				//チェック
				if(json == null)
				{
					return false;
				}
				JObject jsonHeader = json.Get<JObject>("header");
				if (jsonHeader == null)
				{
					return false;
				}

				//ヘッダー情報確認
				this.header.type   = jsonHeader.Get<string>("type");
				this.header.profile = jsonHeader.Get<string>("profile");
				this.header.platform   = jsonHeader.Get<string>("platform");
				this.header.version   = jsonHeader.Get<string>("version");

				//各バンドルの情報
				JObject jsonBundles = json.Get<JObject>("bundles");
				if (jsonBundles == null)
				{
					return false;
				}

				foreach (var bundleInfoPair in jsonBundles)
				{
					var newElement = new Element();
					// The element is stored before its properties are checked, so a bundle without
					// properties stays in elements with default values when Load returns false.
					this.elements.Add (bundleInfoPair.Key, newElement);
					//バンドル情報取得
					var jsonBundle = bundleInfoPair.Value.Get<JObject>("properties");
					//データが壊れてる
					if (jsonBundle == null)
					{
						return false;
					}
					newElement.properties.type = jsonBundle.Get<string>("type").ToEnum<Bundle.Type>(true);
					newElement.properties.version = jsonBundle.Get<string>("version");
					newElement.properties.hash = jsonBundle.Get<uint>("hash");
					newElement.properties.size = jsonBundle.Get<long>("size");
					newElement.properties.cache = jsonBundle.Get<long>("cache");
					newElement.properties.included = jsonBundle.Get<bool>("included");
					//依存バンドルリスト取得
					var jsonDependencies = bundleInfoPair.Value.Get<JArray>("dependencies");
					//データがあったら追加
					if (jsonDependencies != null)
					{
						newElement.dependencies = jsonDependencies.ToArray<string>();
					}
					//アセットデータ
					if (newElement.properties.type == Bundle.Type.Asset)
					{
						//アセット情報取得
						var jsonAssets = bundleInfoPair.Value.Get<JArray>("assets");
						//データがあったら追加
						if (jsonAssets != null)
						{
							newElement.assets = jsonAssets.ToArray<string>();
						}
					}
					//シーンデータ
					else
					{
						//シーン情報取得
						var jsonSceneList = bundleInfoPair.Value.Get<JObject>("assets");
						//データがあったら追加
						if (jsonSceneList != null)
						{
							// For scene bundles only the scene path keys are kept as assets; the
							// per-scene dependency lists that LoadBundleData reads are not stored
							// in the table.
							List<string> tempSceneName = new List<string>();
							foreach (var scene in jsonSceneList)
							{
								tempSceneName.Add(scene.Key);
							}
							newElement.assets = tempSceneName.ToArray();
						}
					}

				}
				
				return true;
			}
		}
	}
}
