/*
 * Builds flat meshes that show a range and hangs them under an actor. Each Create method first
 * clears the held meshes, then stores vertex, UV and triangle data with a material, offset and
 * scale read from the game manager's range settings. Nothing is shown until AttachMesh turns each
 * stored entry into a child GameObject with a MeshFilter and MeshRenderer. DetachMesh destroys
 * those objects but keeps the data, so the same shape can be attached again, while building a new
 * shape discards it.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Coma.Game
{
	public class ActorShape
	{
		/// <summary>
		/// Stored geometry for one child object; go is null while detached.
		/// </summary>
		private class MeshData
		{
			public GameObject go;
			public Vector3[] vertices;
			public Vector2[] uv;
			public int[] triangles;
			public Material material;
			public Vector3 translate;
			public float scale;
		}

		private List<MeshData> meshes = new List<MeshData>();

		public ActorShape()
		{
		}

		/// <summary>
		/// Read on every use, so each mesh built picks up the current settings.
		/// </summary>
		private Data.GameManager.Settings.Range Config
		{
			get
			{
				return Singleton<Data.GameManager>.Instance.settings.range;
			}
		}

		/// <summary>
		/// Detaching first destroys the old entries' GameObjects before the list forgets them.
		/// </summary>
		private void ClearMesh()
		{
			DetachMesh();
			meshes.Clear();
		}

		public void CreateCircleMesh(Vector3 translate, float radius)
		{
			CreateCircleMesh(translate, radius, Config.fanHeight, Config.fanSegmentDensity);
		}

		public void CreateCircleMesh(Vector3 translate, float radius, float y, int density)
		{
			ClearMesh();
			
			MeshData meshData = new MeshData();
			
			// vertices
			float angle = 360.0f / density * Mathf.Deg2Rad;
			
			// A triangle fan: one centre vertex, then density + 1 rim points from angle 0 round to
			// 360, the last repeating the first to close the ring; density 4 gives 6 vertices and
			// 4 triangles. Sine gives x and cosine gives z, so the rim starts on +z.
			List<Vector3> ls1 = new List<Vector3>();
			ls1.Add(new Vector3(0.0f, y, 0.0f));
			
			for ( int i = 0; i <= density; i++ )
			{
				float x = Mathf.Sin(angle * i) * radius;
				float z = Mathf.Cos(angle * i) * radius;

				ls1.Add(new Vector3(x, y, z));
			}
			
			meshData.vertices = ls1.ToArray();
			
			// uvs
			List<Vector2> ls2 = new List<Vector2>();
			
			ls2.Add(Config.fanCenterUV);
			
			for ( int i = 0; i <= density; i++ )
			{
				// Rim UVs alternate between the left and right UV on even and odd points.
				ls2.Add(i % 2 == 0 ? Config.fanLeftUV : Config.fanRightUV);
			}
			
			meshData.uv = ls2.ToArray();
			
			// triangles
			List<int> ls3 = new List<int>();
			
			for ( int i = 0; i < density; i++ )
			{
				// Each triangle joins the centre with two neighbouring rim points.
				ls3.Add(0);
				ls3.Add(i + 1);
				ls3.Add(i + 2);
			}
			
			meshData.triangles = ls3.ToArray();
			meshData.material = Config.fanMaterial;
			meshData.translate = translate;
			meshData.scale = Config.fanViewScale;

			meshes.Add(meshData);
		}

		public void CreateFanMesh(Vector3 translate, float angle, float radius)
		{
			CreateFanMesh(translate, angle, radius, Config.fanHeight, Config.fanSideHeight, Config.fanSegmentDensity);
		}

		public void CreateFanMesh(Vector3 translate, float angle, float radius, float y, float sideY, int density)
		{
			ClearMesh();
			
			MeshData meshData = new MeshData();
			List<float> ls = new List<float>();
			// Segments keep about the circle's segment size: with density 36 each is 10 degrees,
			// so a 90 degree fan gets 9; the count is made whole and at least 1.
			float density2 = angle / (360.0f / density);
			density2 = Mathf.Max(density2.ToInt(), 1);
			
			// vertices
			float start = (angle * -0.5f) * Mathf.Deg2Rad;
			// start is the left edge at -angle/2 and end is the step per segment in radians, so
			// the rim runs from -angle/2 to +angle/2.
			float end = (angle / density2) * Mathf.Deg2Rad;
			
			List<Vector3> ls1 = new List<Vector3>();
			ls1.Add(new Vector3(0.0f, y, 0.0f));
			
			for ( int i = 0; i <= density2; i++ )
			{
				float x = Mathf.Sin(start + end * i) * radius;
				float z = Mathf.Cos(start + end * i) * radius;
				
				ls1.Add(new Vector3(x, y, z));
			}
			
			meshData.vertices = ls1.ToArray();
			
			
			// uvs
			List<Vector2> ls2 = new List<Vector2>();
			
			ls2.Add(Config.fanCenterUV);
			
			for ( int i = 0; i <= density2; i++ )
			{
				ls2.Add(i % 2 == 0 ? Config.fanLeftUV : Config.fanRightUV);
			}
			
			meshData.uv = ls2.ToArray();
			
			
			// triangles
			List<int> ls3 = new List<int>();
			
			for ( int i = 0; i < density2; i++ )
			{
				ls3.Add(0);
				ls3.Add(i + 1);
				ls3.Add(i + 2);
			}
			
			meshData.triangles = ls3.ToArray();
			meshData.material = Config.fanMaterial;
			meshData.translate = translate;
			meshData.scale = Config.fanViewScale;


			// The fan surface is the first entry; two edge quads follow.
			meshes.Add(meshData);
			
			
			// vertices
			MeshData meshData2 = new MeshData();

			ls1.Clear();
			// An edge quad fanSideWidth wide runs along +z from the centre to radius, listed
			// far-left, far-right, near-right, near-left to match the UV corners below.
			ls1.Add(new Vector3(Config.fanSideWidth * -0.5f, sideY, radius));
			ls1.Add(new Vector3(Config.fanSideWidth *  0.5f, sideY, radius));
			ls1.Add(new Vector3(Config.fanSideWidth *  0.5f, sideY, 0.0f));
			ls1.Add(new Vector3(Config.fanSideWidth * -0.5f, sideY, 0.0f));
			
			meshData2.vertices = ls1.ToArray();

			// Turning by start lays this quad along the fan's left edge at -angle/2.
			Quaternion quaternion1 = Quaternion.Euler(0.0f, start * Mathf.Rad2Deg, 0.0f);

			for ( int i = 0; i < meshData2.vertices.Length; i++ )
			{
				meshData2.vertices[i] = quaternion1 * meshData2.vertices[i];
			}
			
			
			// uvs
			ls2.Clear();
			ls2.Add(Config.fanSideLeftTopUV);
			// The two mixed corners are built from the left-top and right-bottom UVs.
			ls2.Add(new Vector2(Config.fanSideRightBottomUV.x, Config.fanSideLeftTopUV.y));
			ls2.Add(Config.fanSideRightBottomUV);
			ls2.Add(new Vector2(Config.fanSideLeftTopUV.x, Config.fanSideRightBottomUV.y));

			meshData2.uv = ls2.ToArray();
			
			
			// triangles
			ls3.Clear();

			// Two triangles, (0,1,2) and (0,2,3), cover the quad.
			for ( int i = 0; i < 2; i++ )
			{
				ls3.Add(0);
				ls3.Add(i + 1);
				ls3.Add(i + 2);
			}
			
			meshData2.triangles = ls3.ToArray();
			meshData2.material = Config.fanSideMaterial;
			// No translate is set for the edge quads, so they keep the default zero offset.
			meshData2.scale = Config.fanSideViewScale;

			meshes.Add(meshData2);



			// vertices for other side
			MeshData meshData3 = new MeshData();
			
			// ls1 still holds the unturned quad, because ToArray copied it before the first
			// rotation, so this copy can be turned to the opposite edge at +angle/2.
			meshData3.vertices = ls1.ToArray();
			
			Quaternion quaternion2 = Quaternion.Euler(0.0f, start * Mathf.Rad2Deg * -1.0f, 0.0f);
			
			for ( int i = 0; i < meshData3.vertices.Length; i++ )
			{
				meshData3.vertices[i] = quaternion2 * meshData3.vertices[i];
			}
			
			
			// uvs for other side
			meshData3.uv = ls2.ToArray();
			
			
			// triangles for other side
			meshData3.triangles = ls3.ToArray();
			meshData3.material = Config.fanSideMaterial;
			meshData3.scale = Config.fanSideViewScale;
		
			meshes.Add(meshData3);
		}

		public void CreateStickMesh(Vector3 translate, float width, float height)
		{
			CreateStickMesh(translate, width, height, Config.stickHeight);
		}

		public void CreateStickMesh(Vector3 translate, float width, float height, float y)
		{
			ClearMesh();

			MeshData meshData = new MeshData();

			List<Vector3> ls1 = new List<Vector3>();
			// A rectangle width wide, centred on x, reaching from z 0 to height at the configured
			// y, in the same corner order and triangles as the fan edges.
			ls1.Add(new Vector3(width * -0.5f, y, height));
			ls1.Add(new Vector3(width *  0.5f, y, height));
			ls1.Add(new Vector3(width *  0.5f, y, 0.0f));
			ls1.Add(new Vector3(width * -0.5f, y, 0.0f));
			
			meshData.vertices = ls1.ToArray();

			List<Vector2> ls2 = new List<Vector2>();
			ls2.Add(Config.stickLeftTopUV);
			ls2.Add(new Vector2(Config.stickRightBottomUV.x, Config.stickLeftTopUV.y));
			ls2.Add(Config.stickRightBottomUV);
			ls2.Add(new Vector2(Config.stickLeftTopUV.x, Config.stickRightBottomUV.y));

			meshData.uv = ls2.ToArray();

			List<int> ls3 = new List<int>();

			for ( int i = 0; i < 2; i++ )
			{
				ls3.Add(0);
				ls3.Add(i + 1);
				ls3.Add(i + 2);
			}
			
			meshData.triangles = ls3.ToArray();
			meshData.material = Config.stickMaterial;
			meshData.translate = translate;
			meshData.scale = Config.stickViewScale;

			meshes.Add(meshData);
		}

		public void AttachMesh(Actor owner)
		{
			// Detaching first keeps repeated calls from leaving duplicate child objects.
			DetachMesh();

			if ( owner == null || meshes == null )
			{
				return;
			}

			for ( int i = 0; i < meshes.Count; i++ )
			{
				MeshData meshData = meshes[i];

				if ( meshData != null )
				{
					meshData.go = new GameObject();
					meshData.go.transform.parent = owner.transform;

					MeshFilter meshFilter = meshData.go.AddComponent<MeshFilter>();

					if ( meshFilter != null )
					{
						// Setting a component's name renames its GameObject.
						meshFilter.name = "shape";
						meshFilter.mesh = new Mesh();
						meshFilter.mesh.vertices = meshData.vertices;
						meshFilter.mesh.uv = meshData.uv;
						// Triangles are set after vertices because their indices must fit the
						// vertex array already on the mesh.
						meshFilter.mesh.triangles = meshData.triangles;
						meshFilter.mesh.Optimize();
						meshFilter.mesh.RecalculateNormals();
					}

					MeshRenderer meshRenderer = meshData.go.AddComponent<MeshRenderer>();

					if ( meshRenderer != null )
					{
						meshRenderer.material = meshData.material;
					}

					meshData.go.transform.localPosition = meshData.translate;
					meshData.go.transform.localRotation = Quaternion.identity;
					// Scale is uniform on all three axes.
					meshData.go.transform.localScale = Vector3.one * meshData.scale;

					ResourceManager.UpdateShader(meshData.go);
				}
			}
		}

		public void DetachMesh()
		{
			if ( meshes == null )
			{
				return;
			}

			for ( int i = 0; i < meshes.Count; i++ )
			{
				MeshData meshData = meshes[i];
				
				if ( meshData != null && meshData.go != null )
				{
					GameObject.DestroyObject(meshData.go);
					// Clearing the reference makes a second detach do nothing for this entry.
					meshData.go = null;
				}
			}
		}
	}

}
