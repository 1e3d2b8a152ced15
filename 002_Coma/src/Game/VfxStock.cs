/*
 * AssetID derives a Resources-relative path, a file name and an extension from a project uri;
 * VfxID loads the AudioClip from path plus extension on first access and caches it.
 */
using System;
using System.IO;
using UnityEngine;

using Coma.Utility;

using Coma.Data;

namespace Coma.Game
{
	public abstract class AssetID<T> where T : UnityEngine.Object
	{
		public	string	uri;
	
		public string	path
		{
			get { return uri.Extract("Assets/Resources/", "."); }
		}

		public string	name
		{
			get { return Path.GetFileNameWithoutExtension(uri); }
		}

		public string	ext
		{
			get { return Path.GetExtension(uri); }
		}

		public abstract T	asset
		{
			get;
		}
	}
	
	[Serializable]
	public class VfxID : AssetID<AudioClip>
	{
		AudioClip	clip;

		public VfxID()
		{
		}

		public override AudioClip	asset
		{
			// A null load result is not cached, so the next access tries to load again.
			get { return clip == null ? clip = ResourceManager.Load<AudioClip>(path + ext) : clip; }
		}
	}
	
	public class VfxStock : ActorStock<VfxOrder>
	{
		public VfxStock()
		{
		}
	}
}
