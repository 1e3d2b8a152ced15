using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class DataTests
	{
		static readonly string Resources = Host.DataFolder;

		/// <summary>
		/// Job 103: FileWriter packs the shipped CSVs, reads the file back and checks every row; the
		/// result is the committed table.bytes.
		/// </summary>
		[Fact]
		public void TablePackerRoundTrip()
		{
			string work = Path.Combine(Path.GetTempPath(), "coma-tables-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(work, "Assets", "Resources", "Table"));
			string cwd = Directory.GetCurrentDirectory();
			List<string> errors = new List<string>();
			Host.Reset();
			Host.DataFolder = Resources;
			Application.RegisterLogCallback((text, stack, type) => { if (type != LogType.Log) errors.Add(text); });
			try
			{
				Directory.SetCurrentDirectory(work);
				Assert.NotNull(typeof(FileWriter));
				Host.LoadScene("FileWriter");
				Host.RunFrames(1);
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
			}

			Assert.Empty(errors);
			byte[] packed = File.ReadAllBytes(Path.Combine(work, "Assets", "Resources", "Table", "table.bytes"));
			Assert.Equal(File.ReadAllBytes(Path.Combine(Resources, "Table", "table.bytes")), packed);
			Directory.Delete(work, true);
		}
	}
}
