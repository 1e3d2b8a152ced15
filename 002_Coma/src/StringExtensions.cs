/*
 * String helpers for splitting at a separator, testing for several substrings, joining, repeated
 * replacement, cutting text between markers, reading numbers and converting to and from hex. Each
 * method works only on its arguments and keeps no state. Extract and ExtractFirst share the same
 * start and length arithmetic and differ only in which tail match they use.
 */
namespace Coma {
	public static class StringExtensions {

		/// <summary>
		/// Without the separator the whole string comes back, here and in GetLastToken.
		/// </summary>
		public static string GetFirstToken( this string _this, char separator ){

			int index = _this.IndexOf( separator );
			return	index >= 0 ? _this.Substring( 0, index ) : _this;
		}
		
		public static string GetLastToken( this string _this, char separator ){
			
			int index = _this.LastIndexOf( separator );
			return	index >= 0 ? _this.Substring( index + 1 ) : _this;
		}

		/// <summary>
		/// An empty list gives true here, while ContainsAnyone gives false for it.
		/// </summary>
		public static bool ContainsAll( this string _this, System.Collections.Generic.List<string> values ){
		
			for (int i = 0; i < values.Count; i++) {

				if ( !_this.Contains(values[i]) ){
					return false;
				}
			}

			return	true;
		}

		public static bool ContainsAll( this string _this, string[] values ){
		
			for (int i = 0; i < values.Length; i++) {

				if ( !_this.Contains(values[i]) ){
					return false;
				}
			}

			return	true;
		}

		public static bool ContainsAnyone( this string _this, System.Collections.Generic.List<string> values ){
			
			for (int i = 0; i < values.Count; i++) {
				
				if ( _this.Contains(values[i]) ){
					return	true;
				}
			}
			
			return	false;
		}

		public static bool ContainsAnyone( this string _this, string[] values ){
			
			for (int i = 0; i < values.Length; i++) {
				
				if ( _this.Contains(values[i]) ){
					return	true;
				}
			}
			
			return	false;
		}

		/// <summary>
		/// The separator goes in only once there is text, so an empty _this gets none before the
		/// first text.
		/// </summary>
		public static string Append( this string _this, string separator, params string[] texts ){
			
			if ( texts != null ) {
			
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder( _this );
				
				for (int i = 0; i < texts.Length; i++) {
					
					if (stringBuilder.Length > 0) {
						stringBuilder.Append( separator );
					}
					
					stringBuilder.Append(texts[i]);
				}
				
				return stringBuilder.ToString();
			}
			
			return	_this;
		}

		public static string Replace( this string _this, char[] oldChars, char newChar ){
			
			string text = _this;
			
			if ( oldChars != null ) {
				
				for (int i = 0; i < oldChars.Length; i++) {
					
					text = text.Replace( oldChars[i], newChar );
				}
			}
			
			return	text;
		}

		/// <summary>
		/// Replacements run in order on the running result, so a new value that contains a later
		/// old value is itself replaced.
		/// </summary>
		public static string Replace( this string _this, string[] oldValues, string newValue ){
			
			string text = _this;
			
			if ( oldValues != null ) {
				
				for (int i = 0; i < oldValues.Length; i++) {
					
					text = text.Replace( oldValues[i], newValue );
				}
			}
			
			return	text;
		}

		/// <summary>
		/// Start is just after the first head, or 0 if head is missing, and the length works out to
		/// tailIndex minus start, with tail taken from its last match: "[a][b]" with "[" and "]"
		/// gives "a][b".
		/// </summary>
		public static string Extract( this string _this, string head, string tail ){
			
			int headIndex = _this.IndexOf( head );
			int tailIndex = (tail != null) ? _this.LastIndexOf( tail ) : (_this.Length - 1);
			
			int s = (headIndex >= 0) ? (headIndex + head.Length) : 0;
			int l = _this.Length - ((headIndex >= 0) ? (headIndex + head.Length) : 0) - ((tailIndex >= 0) ? (_this.Length - tailIndex) : 0);
			
			return _this.Substring( s, l );
		}

		public static string ExtractFirst( this string _this, string head, string tail ){
			
			int headIndex = _this.IndexOf( head );
			// Tail is searched from the end of head, so the first match cannot fall inside head.
			int tailIndex = (headIndex >= 0) ? _this.IndexOf( tail, headIndex + head.Length ) : -1;
			
			// Here tail is the first match after head, so "[a][b]" gives "a"; if either marker is
			// missing the result is an empty string.
			if ( headIndex < 0 || tailIndex < 0 ) {
				return	string.Empty;
			}
			
			int s = (headIndex >= 0) ? (headIndex + head.Length) : 0;
			int l = _this.Length - ((headIndex >= 0) ? (headIndex + head.Length) : 0) - ((tailIndex >= 0) ? (_this.Length - tailIndex) : 0);
			
			return _this.Substring( s, l );
		}
		
		/// <summary>
		/// Only ASCII digits pass, so signs and decimal points fail, and an empty string gives
		/// true.
		/// </summary>
		public static bool IsNumeric( this string _this ){

			for (int i = 0; i < _this.Length; i++) {

				if ( _this[i]<'0' || _this[i]>'9' ) {
					return	false;
				}
			}

			return	true;
		}
		
		public static int ToInt( this string _this ){

			// Only the first run of digits is read, with no sign, so "-12" gives 12 and "a3b4"
			// gives 3.
			string numbers = System.Text.RegularExpressions.Regex.Match( _this, @"\d+" ).Value;

			return	string.IsNullOrEmpty(numbers) ? 0 : int.Parse(numbers);
		}
		
		public static float ToFloat( this string _this ){

			// The first number with its sign and fraction is read, so "-3.5" gives -3.5.
			string numbers = System.Text.RegularExpressions.Regex.Match( _this, @"-?\d*\.?\d+" ).Value;

			return	string.IsNullOrEmpty(numbers) ? 0 : float.Parse(numbers, System.Globalization.CultureInfo.InvariantCulture);
		}
	
		public static string ToHex( this string _this ){
			
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// This method and FromHex both use Encoding.Default, so each reverses the other's
			// bytes.
			byte[] bytes = System.Text.Encoding.Default.GetBytes( _this );
			
			for (int i = 0; i < bytes.Length; i++) {
				stringBuilder.Append( bytes[i].ToString("X2") );
			}
			
			return	stringBuilder.ToString();
		}
	
		public static string FromHex( this string _this ){
		
			// Each pair of characters, at offset i<<1, becomes one byte; an odd trailing character
			// is dropped.
			byte[] bytes = new byte [_this.Length / 2];
			
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = System.Convert.ToByte( _this.Substring( i<<1, 2 ), 16 );
			}
			
			return	System.Text.Encoding.Default.GetString( bytes );
		}
	}
}
