using System;
using System.Collections.Generic;
using System.IO;
using PanelExample;
using Vector.CANalyzer.Panels.Common;
using Xunit;

// Windows Forms under Mono wants one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Vector.CANalyzer.Panels.Serializer.Tests
{
	/// <summary>
	/// Makes panel files for the tests, as the calling program would.
	/// </summary>
	internal static class PanelFiles
	{
		/// <summary>
		/// Returns the path of a file in a new temporary folder.
		/// </summary>
		public static string NewPath(string fileName)
		{
			// A new folder for each file, so tests never share or overwrite each other's files.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, fileName);
		}

		/// <summary>
		/// Saves an ExamplePanel to a new file and returns its path.
		/// </summary>
		public static string SaveExamplePanel()
		{
			string path = NewPath("panel.xvp");
			IList<GeneralError> errors = new List<GeneralError>();
			// The result and the errors are ignored; the tests that use this file check them on
			// loading.
			Program.SaveNewPanel(typeof(ExamplePanel), path, ref errors);
			return path;
		}

		/// <summary>
		/// Writes a panel file whose ExamplePanel holds the given objects and returns its path.
		/// </summary>
		public static string WritePanel(string children)
		{
			string path = NewPath("panel.xvp");
			// The panel node has only Type and a Name, so each test adds just the child objects it
			// needs.
			File.WriteAllText(path, "<Panel><Object Type=\"" + typeof(ExamplePanel).AssemblyQualifiedName + "\" Name=\"panel1\">" + children + "</Object></Panel>");
			return path;
		}
	}
}
