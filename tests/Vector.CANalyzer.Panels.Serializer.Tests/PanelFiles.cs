using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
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
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, fileName);
		}

		/// <summary>
		/// Makes a panel of the type with the controls "lamp" and "switch" in a designer host and saves it.
		/// </summary>
		public static bool Save(Type panelType, string path, ref IList<GeneralError> errors)
		{
			using (DesignSurface surface = new DesignSurface())
			{
				surface.BeginLoad(panelType);
				IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
				ExamplePanel panel = (ExamplePanel)host.RootComponent;
				panel.Name = "panel1";
				panel.PanelName = "Panel one";
				panel.Size = new Size(400, 300);
				panel.PanelList = "1;2;a.xvp;b.xvp";
				AddControl(host, panel, "lamp", new Point(10, 20), new Size(120, 30), "LampOn", new Point(3, 4));
				AddControl(host, panel, "switch", new Point(10, 80), new Size(100, 40), "SwitchOff", new Point(5, 6));
				return PanelSerializer.Serialize(panel, path, ref errors);
			}
		}

		/// <summary>
		/// Saves an ExamplePanel to a new file and returns its path.
		/// </summary>
		public static string SaveExamplePanel()
		{
			string path = NewPath("panel.xvp");
			IList<GeneralError> errors = new List<GeneralError>();
			Save(typeof(ExamplePanel), path, ref errors);
			return path;
		}

		/// <summary>
		/// Writes a panel file whose ExamplePanel holds the given objects and returns its path.
		/// </summary>
		public static string WritePanel(string children)
		{
			string path = NewPath("panel.xvp");
			File.WriteAllText(path, "<Panel><Object Type=\"" + typeof(ExamplePanel).AssemblyQualifiedName + "\" Name=\"panel1\">" + children + "</Object></Panel>");
			return path;
		}

		private static void AddControl(IDesignerHost host, ExamplePanel panel, string name, Point location, Size size, string symbol, Point point)
		{
			ExampleControl control = (ExampleControl)host.CreateComponent(typeof(ExampleControl), name);
			control.Name = name;
			control.ControlName = name + " control";
			control.Location = location;
			control.Size = size;
			control.Symbol = symbol;
			control.Point = point;
			panel.Controls.Add(control);
		}
	}
}
