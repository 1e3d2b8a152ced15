/*
 * NGUI helper routines that overwrite one sprite's pixels in an atlas texture from a loaded PNG,
 * keep a widget or tooltip inside the nearest clipping panel, and rebuild a UIGrid from a list.
 * The clamp and tooltip routines find the panel by walking up the transform parents. They do their
 * math in the anchor camera's local space, using corners 0 and 2 as the minimum and maximum.
 * RefreshGrid destroys and recreates every item on each call, and caller delegates choose and fill
 * the items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Utility {
	public sealed class SBGUI {
		public delegate bool				GridItemFilter<T>( T record );
		public delegate void				GridItemInitialize<T>( GameObject item, T record );


		public static void UIAtlasReplaceSprite(UIAtlas atlas, string spriteName, string textureFilename) {
			if( !string.IsNullOrEmpty( spriteName ) && !string.IsNullOrEmpty( textureFilename ) ) {
				Texture2D	textureNew		= ResourceManager.Load<Texture2D>( string.Format( "{0}.png", textureFilename ) );
				if( textureNew != null ) {
					// spriteName must name a sprite in the atlas, since spriteData is used
					// directly, and the atlas texture must be readable for SetPixel.
					UISpriteData	spriteData		= atlas.GetSprite( spriteName );
					Texture2D		texture			= atlas.texture as Texture2D;

					// The destination row is texture.height - sprite.y - sprite.height + row,
					// which treats sprite.y as measured from the atlas top. For example, atlas
					// height 1024, sprite y 100, height 64 and no padding put source row 0 at
					// atlas row 860. The copy spans the whole source width and height, starting at
					// the padding offsets.
					for(int x = spriteData.paddingLeft; x < textureNew.width; x++) {
						for(int y = spriteData.paddingTop; y < textureNew.height; y++) {
							texture.SetPixel(	x + spriteData.x - spriteData.paddingLeft, 
												texture.height - spriteData.y - spriteData.height + y - spriteData.paddingTop, 
												textureNew.GetPixel( x, y ) );
						}
					}
					// Apply uploads the edited pixels, and MarkAsChanged lets widgets that use the
					// atlas pick up the change.
					texture.Apply();

					atlas.MarkAsChanged();

					// Only the loaded source texture is released; the edited atlas texture stays
					// in memory.
					Resources.UnloadAsset( textureNew );
					textureNew		= null;
					Resources.UnloadUnusedAssets();
					GC.Collect();
				}
			}
		}

		/// <summary>
		/// Clamp position of the specified game object in the clipping region.
		/// </summary>
		/// <param name="go">Game object. GameObject or UWidget must be a child relation.</param>
		/// <param name="widget">Widget whose size is used. Looked up on the game object when null.</param>
		public static Vector3 ClampInScreen(GameObject go, UIWidget widget = null) {
			// The widget lookup falls back from the object to its children, inactive ones
			// included; if none is found, a 1x1 size is clamped.
			if( widget == null )
				widget		= go.GetComponent<UIWidget>();
			if( widget == null )
				widget		= go.GetComponentInChildren<UIWidget>( true );

			if( widget == null ) {
				return ClampInScreen( go, Vector2.one );
			}

			return ClampInScreen( go, widget.localSize );
		}

		public static Vector3 ClampInScreen(GameObject go, Vector2 localSize) {
			UIPanel				clippingPanel	= null;

			// The walk stops at the first ancestor panel that clips. If none clips, the loop ends
			// holding the root's UIPanel or null, and that panel is still used below when it has
			// an anchor camera.
			for(Transform t = go.transform; t != null; t = t.parent) {
				clippingPanel						= t.GetComponent<UIPanel>();

				if( clippingPanel != null && clippingPanel.clipping != UIDrawCall.Clipping.None )
					break;
			}

			// Without a panel and anchor camera, the position is returned unchanged.
			if( clippingPanel == null || clippingPanel.anchorCamera == null ) {
				return go.transform.position;
			}

			Vector3[]		clippingCorners		= clippingPanel.worldCorners;

			for(int i = 0; i < 4; ++i)
				clippingCorners[i]				= clippingPanel.anchorCamera.transform.InverseTransformPoint( clippingCorners[i] );


			// Clamping the center by half the size keeps the whole box inside; for example,
			// corners at x -400 and 400 with width 100 limit x to -350..350.
			Vector2			halfSize			= localSize * 0.5f;
			Vector3			localPosition		= clippingPanel.anchorCamera.transform.InverseTransformPoint( go.transform.position );

			localPosition.x						= Mathf.Clamp( localPosition.x, clippingCorners[0].x + halfSize.x, clippingCorners[2].x - halfSize.x );
			localPosition.y						= Mathf.Clamp( localPosition.y, clippingCorners[0].y + halfSize.y, clippingCorners[2].y - halfSize.y );

			// The result is converted back to world space for the caller; go itself is not moved.
			return clippingPanel.anchorCamera.transform.TransformPoint( localPosition );
		}

		// 툴팁을 이벤트 발생 위치에서 엘리먼트의 사이즈나 최상단과 최하단 떨어진 일정 간격 유지한 위치로 이동
		public static void adjustToolTipPosition(GameObject toolTipObject, GameObject relatedObject) {
			UIPanel				clippingPanel	= null;

			for(Transform t = toolTipObject.transform; t != null; t = t.parent) {
				clippingPanel						= t.GetComponent<UIPanel>();

				if( clippingPanel != null && clippingPanel.clipping != UIDrawCall.Clipping.None )
					break;
			}

			// Without a panel and anchor camera, the tooltip is left where it is.
			if( clippingPanel == null || clippingPanel.anchorCamera == null ) {
				return;
			}

			Vector3[]		clippingCorners		= clippingPanel.worldCorners;
			for(int i = 0; i < 4; ++i)
				clippingCorners[i]				= clippingPanel.anchorCamera.transform.InverseTransformPoint( clippingCorners[i] );

			// 로컬 포지션으로 바꾼다
			Vector3 localPosition = clippingPanel.anchorCamera.transform.InverseTransformPoint( relatedObject.transform.position );

			// 너비반만큼만 사용하므로 마스킹 영역에서 벗어나지 않게 제한
			Vector2			halfSize			= toolTipObject.GetComponentInChildren<UIWidget>().localSize * 0.5f;
			// The tooltip needs an active UIWidget below it, since its size is read without a null
			// check. Only x is clamped here; y is chosen below from the related object's position.
			localPosition.x						= Mathf.Clamp( localPosition.x, clippingCorners[0].x + halfSize.x, clippingCorners[2].x - halfSize.x );

			//엘리멘트 사이즈 구해옴
			Vector3 tempVec3 = new Vector3( -62, -62 );
			// The related object's height is measured by mapping two fixed local offsets through
			// its transform into camera space, so its scale is included.
			tempVec3 = relatedObject.transform.TransformPoint( tempVec3 );
			tempVec3 = clippingPanel.anchorCamera.transform.InverseTransformPoint( tempVec3 );

			Vector3 tempVec32 = new Vector3( 62, 62 );
			tempVec32 = relatedObject.transform.TransformPoint( tempVec32 );
			tempVec32 = clippingPanel.anchorCamera.transform.InverseTransformPoint( tempVec32 );

			float eleHalfHeight = ( tempVec32.y -  tempVec3.y ) * 0.5f;

			// 마스킹 반만큼 뺌
			float toolTipHalfHeight = halfSize.y;


			//만약 위로 올리면 툴팁 높이 + 엘리멘트 사이즈의 절반 + 툴팁 높이만큼 더해줌
			float toolTipY = localPosition.y + eleHalfHeight + toolTipHalfHeight;

			// The tooltip goes above by default. If its top would pass corner 1's y, it flips
			// below, and if it then passes the bottom, it is pinned against the top edge. For
			// example, with panel y -300..300, tooltip half height 100, element half height 40 and
			// related y 250: above gives 390 > 200, so below gives 110, which fits.
			if(toolTipY > clippingCorners[1].y - toolTipHalfHeight ) {
				toolTipY =  localPosition.y - eleHalfHeight - toolTipHalfHeight;
			}

			if(toolTipY < clippingCorners[0].y + toolTipHalfHeight ) {
				toolTipY = clippingCorners[1].y - toolTipHalfHeight;
			}

			localPosition.y = toolTipY;

			toolTipObject.transform.localPosition = localPosition;
		}



		/// <summary>
		/// Convenience overload taking the grid's GameObject, which must carry a UIGrid.
		/// </summary>
		public static void RefreshGrid<T>(	List<T>					table,
											GameObject				grid,
											GameObject				itemPrefab,
											GridItemFilter<T>		filter,
											GridItemInitialize<T>	initializer )
		{
			RefreshGrid<T>( table, grid.GetComponent<UIGrid>(), itemPrefab, filter, initializer );
		}

		/// <summary>
		/// Refreshs the grid.
		/// </summary>
		/// <param name="table">Table.</param>
		/// <param name="grid">UGrid.</param>
		/// <param name="itemPrefab">Item prefab.</param>
		/// <param name="filter">Filter. If the filter function returns true, the item will be displayed.</param>
		/// <param name="initializer">Initializer. Usually sets informations in the item.</param>
		public static void RefreshGrid<T>(	List<T>					table,
											UIGrid					grid,
											GameObject				itemPrefab,
											GridItemFilter<T>		filter,
											GridItemInitialize<T>	initializer )
		{
			// Every existing child is taken out of the grid and destroyed first. Object.Destroy is
			// deferred to the end of the frame, so RemoveChild is what detaches the old items
			// before the new ones are laid out.
			grid.GetChildList().ForEach( delegate( Transform t ) {
				 grid.RemoveChild( t );
				 UnityEngine.Object.Destroy( t.gameObject );
			} );

			for( int i = 0; i < table.Count; ++i ) {
				T record = table[i];

				// A null filter shows every record.
				if( filter == null || filter( record ) ) {
					// The item is cloned from the prefab reference.
					GameObject item = UnityEngine.Object.Instantiate( itemPrefab ) as GameObject;

					if( item != null ) {
						// Setting parent keeps the world transform, so local scale, rotation and
						// position are reset to place each item in the grid's own space.
						item.transform.parent		= grid.transform;
						item.transform.localScale	= Vector3.one;
						item.transform.localRotation = Quaternion.identity;
						item.transform.localPosition = Vector3.zero;

						// The item is activated so that an inactive prefab template still yields
						// visible items.
						item.SetActive( true );
					}

					// The initializer runs for every record that passed the filter, and receives
					// null as the item if the clone was not a GameObject.
					if( initializer != null )
						initializer( item, record );
				}
			}

			// Reposition lays out only the new items, since the old ones were already removed from
			// the grid.
			grid.Reposition();
		}
	}
}
