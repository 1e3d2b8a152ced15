/*
 * Extension methods that cut and join string token arrays and fold a list of enum names into one
 * value. Every Merge overload that takes a separator forwards to the four-argument form, which
 * alone clips the range.
 */
namespace Coma {
	public static class StringArrayExtensions {

		public static string[] Slice( this string[] tokens, int begin ){

			// Clamping to Length - 1 means a begin past the end still returns the last element; an
			// empty array keeps this at 0.
			begin = UnityEngine.Mathf.Clamp(begin,0,UnityEngine.Mathf.Max(0,tokens.Length-1));

			string[] slice = new string[tokens.Length-begin];

			for (int i = begin; i < tokens.Length; i++) {

				slice[i-begin] = tokens[i];
			}

			return	slice;
		}

		public static string Merge( this string[] _this ){
			
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			
			for (int i = 0; i < _this.Length; i++) {
				stringBuilder.Append( _this[i] );
			}
			
			return stringBuilder.ToString();
		}
		
		public static string Merge( this string[] tokens, char separator ){

			return Merge( tokens, separator, 0, tokens.Length );
		}
		
		public static string Merge( this string[] tokens, char separator, int begin ){
			
			return Merge( tokens, separator, begin, tokens.Length );
		}
		/// <summary>
		/// A negative begin shortens length by the same amount, so begin -2 with length 5 joins
		/// tokens 0 to 2, and the end is clipped to the array. The separator is added only once the
		/// builder holds text, so leading empty tokens add no separator: {"", "a"} gives "a".
		/// </summary>
		public static string Merge( this string[] tokens, char separator, int begin, int length ){

			if ( begin<0 ) {
				length += begin;
				begin = 0;
			}
			
			if ( begin>=tokens.Length || length<=0 ) {
				return	string.Empty;
			}
			
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			
			int end = UnityEngine.Mathf.Min( begin + length, tokens.Length );
			
			for (int i = begin; i < end; i++) {
				
				if (stringBuilder.Length > 0) {
					stringBuilder.Append( separator );
				}
				
				stringBuilder.Append(tokens[i]);
			}
			
			return stringBuilder.ToString();
		}

		public static T ToEnum<T>( this string[] _this ){
			
			int ret = 0;

			for (int i = 0; i < _this.Length; i++) {
				// Each name is parsed and OR-ed into ret, so names whose values are 1 and 4 give
				// 5.
				ret |= System.Convert.ToInt32(System.Enum.Parse( typeof(T), _this[i] ));
			}
			
			return	EnumExtensions.ToEnum<T>( ret );
		}

	}
}
