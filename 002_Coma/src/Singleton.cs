/*
 * Gives one MonoBehaviour of type T a global access point that persists across scene loads.
 * Instance finds an existing T, or creates a named GameObject holding one, inside a lock. Awake
 * and Start destroy any extra copy after notifying the first instance found through OnOverWrite.
 * The static replaceManager flag lets OnDestroy tell a duplicate removal apart from a real
 * shutdown. A real shutdown sets applicationIsQuitting, and Instance returns null from then on.
 */
using UnityEngine;

namespace Coma
{
	/***
	 * @brief 싱글톤의 기본적인 클래스
	 */
	public class Singleton<T>: MonoBehaviour where T : MonoBehaviour
	{
		#region exported fields
		#endregion

		#region interface attributes
		#endregion

		#region member fields
		private static T _instance;
		#endregion

		#region member attributes
		// public static members.
		public static T Instance
		{
			get	
			{
				if (applicationIsQuitting) 
				{
					Debug.LogWarning("[Singleton] Instance '"+ typeof(T) +
					                 "' already destoryed on OnDestory().");
					return null;
				}
			
				lock(_lock)
				{
					// ReferenceEquals checks the C# reference rather than Unity's destroyed-object
					// equality, so a search runs only while no reference is held.
					if (object.ReferenceEquals(null, _instance))
					{
						// Search for existing instance.
						_instance = (T)FindObjectOfType(typeof(T));

						// one instance restriction code.
						if (FindObjectsOfType(typeof(T)).Length > 1)
						{
                            // When several instances exist, the first one found is returned and
                            // nothing is created or marked persistent.
                            return _instance;
						}

						if (_instance == null)
						{
							GameObject singleton = new GameObject();
							_instance = singleton.AddComponent<T>();
							singleton.name = typeof(T).Name;

							// Make instance persistant.
							DontDestroyOnLoad(singleton);
						}
					}
					return _instance;
				}
			}
		}	
		#endregion

		#region public methods
		// Unity methods.
        protected virtual bool Awake() 
		{
			T[] objs = FindObjectsOfType<T>();
			if (objs.Length > 1)
			{
				Singleton<T> other = objs[0] as Singleton<T>;
                if (other != null)
                {
                    other.OnOverWrite(this);
                }
				// The flag is set before DestroyImmediate so that the OnDestroy it triggers clears
				// the flag instead of marking the application as quitting.
				replaceManager = true;
				DestroyImmediate (gameObject);
				return false;
			}
			DontDestroyOnLoad (gameObject);
			return true;
		}
        protected virtual bool Start() 
		{
			T[] objs = FindObjectsOfType<T>();
			if (objs.Length > 1)
			{
				Singleton<T> other = objs[0] as Singleton<T>;
                if (other != null)
                {
                    other.OnOverWrite(this);
                }
                replaceManager = true;
				DestroyImmediate (gameObject);
				return false;
			}
			DontDestroyOnLoad (gameObject);
			return true;
		}
		protected virtual void OnDestroy()
		{
			if (!replaceManager)
			{
				// These statics exist separately for each T, so one destroyed singleton only
				// blocks Instance for its own type.
				applicationIsQuitting = true;
			}
			else
			{
				replaceManager = false;
			}
		}

        // internal public methods.
        protected virtual void OnOverWrite(MonoBehaviour previous)
        {

        }
		#endregion

		#region private methods
        #endregion

        #region private fields
        private static object _lock = new object();
        private static bool replaceManager = false;
        private static bool applicationIsQuitting = false;
        #endregion
    }
}
