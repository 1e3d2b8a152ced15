/*
 * Lazily parses two JSON resources, the global UI settings and the master illustration table, and
 * caches them in static fields. Reset clears the caches so the next access reloads them. Every
 * lookup helper reads through these caches: grade, tab, core and resource styling, popup paths,
 * illustration placement on a UITexture, and typed boolean, string and array options keyed by enum
 * member names. Missing entries are handled per helper, with fallbacks such as false, null, an
 * empty string or white in some helpers and an error message for resource types.
 */
using System.Collections.Generic;
using CommonDataClass;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Coma.Utility;

namespace Coma.Data
{
	/// <summary>
	/// 빈도 or 성능상 런타임 중(inGame)에 사용할 UI Data을 모아둔 것.
	/// </summary>
	public static class UISetting
	{
		static JObject _setting = null;
		public static JObject Setting
		{
			get
			{
				if( _setting == null )
				{
					var json = ResourceManager.LoadJson( "UI/Setting/Global" );
					_setting = JObject.Parse( json );
				}

				return _setting;
			}
		}

		static JObject _illust = null;
		public static JObject Illust
		{
			get
			{
				if( _illust == null )
				{
					var json = ResourceManager.LoadJson( "UI/Setting/MasterIllust" );
					_illust = JObject.Parse( json );
				}

				return _illust;
			}
		}

		/// <summary>
		/// Drops both caches; the following Setting or Illust access reloads and reparses the JSON.
		/// </summary>
		public static void Reset()
		{
			_setting = null;
			_illust = null;
		}

		public static JObject ItemGrade( int index )
		{
			return ( JObject )Setting["itemgrade"][index];
		}

		public static JObject TabGroup( bool enable )
		{
			// Entry 0 holds the enabled style and entry 1 the disabled one.
			return enable ? ( JObject )Setting["tabbutton"][0] : ( JObject )Setting["tabbutton"][1];
		}

		public enum IllustType
		{
			None,
			Large,
			List,
			Face
		}

		public static JObject MasterIllust( string name, IllustType type )
		{
			switch( type )
			{
				case IllustType.Face:
					return ( JObject )Illust[name]["face"];
				case IllustType.Large:
					return ( JObject )Illust[name]["large"];
				case IllustType.List:
					return ( JObject )Illust[name]["list"];
				default:
					return null;
			}
		}

		public static void SetMasterIllust( UITexture texture, string name, IllustType type )
		{
			if( texture == null )
				return;

			// An unknown name clears the texture and logs an error instead of applying placement.
			if( Illust[name] == null )
			{
				texture.mainTexture = null;
				Debug.LogError( string.Format( "Wrong master name : {0}", name ) );
				return;
			}
			// The image is loaded before the placement block is read. If there is no block for the
			// type, the texture shows the new image but keeps its previous scale, uv rect and
			// border.
			texture.mainTexture = ResourceManager.LoadPNG( Illust[name]["illust"].ToString() );

			var setting = MasterIllust( name, type );
			if( setting == null )
				return;

			// Scale
			Vector2 scale = new Vector2( 1f, 1f );
			// Scale keys are optional and default to 1.
			scale.x = setting["sx"] != null ? ( float )setting["sx"] : 1f;
			scale.y = setting["sy"] != null ? ( float )setting["sy"] : 1f;

			// Rect
			Rect rect = new Rect( 0f, 0f, 1f, 1f );
			rect.x = ( float )setting["x"];
			rect.y = ( float )setting["y"];
			// x and y are required, while a missing w or h keeps the texture's current uv size.
			rect.width = setting["w"] != null ? ( float )setting["w"] : texture.uvRect.width;
			rect.height = setting["h"] != null ? ( float )setting["h"] : texture.uvRect.height;

			texture.transform.localScale = scale;
			texture.uvRect = rect;
			texture.border = new Vector4( ( float )setting["left"], ( float )setting["bottom"], ( float )setting["right"], ( float )setting["top"] );
		}

		public static string GetItemBG( int grade )
		{
			// Grade 0 has no background and returns an empty string; other grades put the
			// ItemGradeType member name into the path.
			if( grade == 0 )
				return string.Empty;
			return string.Format( "UI/Common/ItemIcon/Item_{0}", ( ( CommonDataClass.ItemGradeType )grade ).ToString() );
		}

		public static string GetCoreBG( int grade )
		{
			JArray types = ( JArray )Setting["coretype"];
			// Grade is 1-based and clamped into the array: with three entries, grade 0 maps to
			// index 0 and grade 5 maps to index 2.
			grade = Mathf.Clamp( grade - 1, 0, types.Count - 1 );
			return Setting["coretype"][grade]["sprite"].ToString();
		}

		public static void SetCoreTextColor( UILabel text, int grade )
		{
			JArray types = ( JArray )Setting["coretype"];
			grade = Mathf.Clamp( grade - 1, 0, types.Count - 1 );
			text.gradientTop = types[grade]["gradient_top"].ToString().ToColor();
			text.gradientBottom = types[grade]["gradient_bottom"].ToString().ToColor();
		}

		public static string GetPopupPath(string key)
		{
			var popups = (JObject)Setting["popup"];
			return popups[key].ToString();
		}

		public static string GetResourceIcon( GameResourceType type )
		{
			var icons = ( JObject )Setting["resourceicon"];
			if ( icons[type.ToString()] == null)
			{
				// A missing resource type shows an OK message box with the localized error and
				// yields an empty icon name.
				EventManager.Send( new OutGame.Event.ShowMessage( Localization.Format("Error.NotFind.Resource", type.ToString()), OutGame.MessageBox.Type.OK, null ) );
				return string.Empty;
			}
			return icons[type.ToString()]["icon"].ToString();
		}

		public static Color GetResourceColor( GameResourceType type )
		{
			return GetResourceColorString (type).ToColor();
		}

		public static string GetResourceColorString( GameResourceType type )
		{
			var resourceIcon = ( JObject )Setting ["resourceicon"];
			if ( resourceIcon [type.ToString ()] == null)
			{
				EventManager.Send( new OutGame.Event.ShowMessage( Localization.Format("Error.NotFind.Resource", type.ToString()), OutGame.MessageBox.Type.OK, null ) );
				// Falls back to white after reporting the missing type.
				return "FFFFFF";
			}

			return resourceIcon [type.ToString ()] ["color"].ToString ();
		}

		public static Color GetMasterTypeColor( MasterType type )
		{
			var masterType = (JObject)Setting["mastertype"];
			return masterType [type.ToString()] ["color"].ToString ().ToColor ();
		}

		public static string GetGradeColor( int itemGradeType )
		{
			// itemGradeType is 1-based: grade 1 reads index 0, and any grade outside the array
			// returns white.
			int gradeIndex = itemGradeType - 1;
			JArray itemGradeColorArray =  (JArray)Setting ["item_grade_color"];

			if( gradeIndex < 0 ||  gradeIndex > itemGradeColorArray.Count - 1)
			{
				return "FFFFFF";
			}

			return itemGradeColorArray[gradeIndex].ToString();
		}

		public static string moreGameURL()
		{
			string storeName = PublisherSDK.Instance.StoreName;
			string moreGameURL = null;
			
			// Only the two recognized store names pick a URL key; any other store, or a missing
			// key, gives an empty string.
			if(storeName.Equals("apple"))
			{
				moreGameURL = getStringValue(UISetting.StringValueType.more_game_url_apple);
			}
			else if(storeName.Equals("google"))
			{
				moreGameURL = getStringValue(UISetting.StringValueType.more_game_url_google);
			}
			
			if(moreGameURL == null)
			{
				return string.Empty;
			}
			
			return moreGameURL;
		}

		/// <summary>
		/// The member names of these enums are used verbatim as JSON keys, so renaming a member
		/// changes which setting is read.
		/// </summary>
		public enum ArrayValueType
		{
			large_number_10000,	// 만이상 숫자를 지원하지 않는 언어
		}

		public enum BooleanValueType
		{
			official_community,	// 공식카페 노출
			more_game,			// 다른게임하기 버튼 노출
			skip_story,			// 스킵버튼 노출여부
		}

		public enum StringValueType
		{
			more_game_url_apple,
			more_game_url_google,
		}

		/// <summary>
		/// 만 단위 숫자를 사용하는 언어인지 체크하여 준다.
		/// </summary>
		public static bool isLargeNumber10000()
		{
			List<string> languageList = getArrayValue<string>(UISetting.ArrayValueType.large_number_10000);
			if(languageList == null || languageList.Count == 0)
			{
				return false;
			}

			// True only when the current language string exactly equals one of the entries listed
			// under large_number_10000.
			return languageList.Exists((string x)=>{ return x.Equals(Localization.language); });
		}

		/// <summary>
		/// A missing category or key reads as false; a present value is cast straight to bool.
		/// </summary>
		public static bool getBooleanValue(UISetting.BooleanValueType type)
		{
			JToken baseCategory = Setting ["boolean_values"];
			if(baseCategory == null)
			{
				return false;
			}

			JToken item = baseCategory [type.ToString ()];
			if(item == null)
			{
				return false;
			}

			return (bool)item;
		}

		/// <summary>
		/// Returns null when either the category or the key is absent.
		/// </summary>
		public static string getStringValue(UISetting.StringValueType type)
		{
			JToken baseCategory = Setting ["string_values"];
			if(baseCategory == null)
			{
				return null;
			}

			JToken item = baseCategory [type.ToString ()];
			if(item == null)
			{
				return null;
			}

			return item.ToString();
		}

		public static List<T> getArrayValue<T>(UISetting.ArrayValueType type)
		{
			JToken baseCategory = Setting ["array_values"];
			if(baseCategory == null)
			{
				return null;
			}

			JToken item = baseCategory [type.ToString ()];
			if(item == null)
			{
				return null;
			}

			// Anything that is not a non-empty JSON array yields null rather than an empty list,
			// so callers must check for null.
			JArray array = item as JArray;
			if(array == null || array.Count == 0)
			{
				return null;
			}

			return array.ToObject<List<T>>();
		}
	}
}
