/*
 * Builds a string from a format and string arguments, through Localization or string.Format
 * depending on the localizedFormat input.
 */
using System;
using System.Collections.Generic;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Variable")]
	[Serializable()]
	public class MakeFormatString : Decorator<String>
	{
		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool localizedFormat;

		[ValueInput(typeof(IValue<String>))]
		public NodeInputString format;

		[ValueInput(typeof(IValue<String>))]
		public NodeInputString[] args;

		public MakeFormatString() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(localizedFormat);
			RegisterNodeInput(format);
			RegisterNodeInput(args);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var localized = localizedFormat.value;
			var formats = format.value;
			
			var arguments = new List<Object>();
			foreach (var a in args)
				arguments.Add(a.value);

			if (localized)
			{
				// A key Localization does not know comes out wrapped as $<key>, the same marker
				// used when plain formatting throws.
				if (Localization.Exists(formats))
					m_value = Localization.Format(formats, arguments.ToArray());
				else
					m_value = string.Format("$<{0}>", formats);
			}
			else
			{
				// 문자열 포맷 에러를 걸러냅니다.
				try
				{
					m_value = string.Format(formats, arguments.ToArray());
				}
				catch
				{
					// A bad placeholder, such as {3} with two arguments, throws a FormatException,
					// and the raw format is returned wrapped in $< > instead.
					m_value = string.Format("$<{0}>", formats);
				}
			}

			return true;
		}
		#endregion
	}
}
