using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Vector.CANalyzer.Panels;
using Vector.CANalyzer.Panels.Common;

namespace PanelExample
{
	/// <summary>
	/// Plays the calling program: saves a new panel, loads it at run time and into a designer host,
	/// saves it again and lists the files and panels it refers to.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Usage: PanelExample.exe FILE [OUT]
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("Usage: PanelExample.exe FILE [OUT]");
				return 2;
			}
			string file = Path.GetFullPath(args[0]);
			string outFile = Path.GetFullPath(args.Length > 1 ? args[1] : args[0] + ".saved");
			IList<GeneralError> errors;

			if (!File.Exists(file))
			{
				Console.WriteLine("1. New panel saved to " + file);
				errors = new List<GeneralError>();
				Console.WriteLine("   result: " + SaveNewPanel(typeof(ExamplePanel), file, ref errors));
				PrintErrors(errors);
			}

			Console.WriteLine("2. Loaded at run time from " + file);
			errors = new List<GeneralError>();
			PrintPanel(PanelSerializer.Deserialize(file, ref errors) as ExamplePanel);
			PrintErrors(errors);

			Console.WriteLine("3. Loaded into a designer host, saved to " + outFile);
			DesignSurface designSurface = new DesignSurface();
			ExampleLoader loader = new ExampleLoader(file);
			designSurface.BeginLoad(loader);
			IDesignerHost designerHost = (IDesignerHost)designSurface.GetService(typeof(IDesignerHost));
			Console.WriteLine("   components in the host: " + designerHost.Container.Components.Count);
			PrintErrors(loader.Errors);
			IPanel designedPanel = designerHost.RootComponent as IPanel;
			if (designedPanel == null)
			{
				Console.WriteLine("   no panel");
			}
			else
			{
				errors = new List<GeneralError>();
				Console.WriteLine("   result: " + PanelSerializer.Serialize(designedPanel, outFile, ref errors));
				PrintErrors(errors);
			}
			designSurface.Dispose();

			Console.WriteLine("4. Files and panels referenced by " + file);
			errors = new List<GeneralError>();
			List<string> refFiles = new List<string>();
			List<string> refPanels = new List<string>();
			PanelSerializer.GetReferencedFiles(file, ref errors, ref refFiles, ref refPanels);
			Console.WriteLine("   files: " + string.Join(", ", refFiles));
			PrintErrors(errors);
			errors = new List<GeneralError>();
			refPanels = new List<string>();
			PanelSerializer.GetReferencedPanelFiles(file, ref errors, ref refPanels);
			Console.WriteLine("   panels: " + string.Join(", ", refPanels));
			PrintErrors(errors);
			return 0;
		}

		/// <summary>
		/// Makes a new panel of the type with two controls in a designer host and saves it.
		/// </summary>
		/// <param name="panelType">ExamplePanel or a class derived from it.</param>
		/// <param name="file">The panel file to write.</param>
		/// <param name="errors">Receives the errors of PanelSerializer.Serialize.</param>
		/// <returns>What PanelSerializer.Serialize returns.</returns>
		public static bool SaveNewPanel(Type panelType, string file, ref IList<GeneralError> errors)
		{
			using (DesignSurface surface = new DesignSurface())
			{
				surface.BeginLoad(panelType);
				IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
				ExamplePanel panel = (ExamplePanel)host.RootComponent;
				panel.Name = "ExamplePanel1";
				panel.PanelName = "Example panel";
				panel.Size = new Size(400, 300);
				panel.PanelList = "1;2;a.xvp;b.xvp";
				AddControl(host, panel, "lamp", new Point(10, 20), new Size(120, 30), "LampOn", new Point(3, 4));
				AddControl(host, panel, "switch", new Point(10, 80), new Size(100, 40), "SwitchOff", new Point(5, 6));
				return PanelSerializer.Serialize(panel, file, ref errors);
			}
		}

		/// <summary>
		/// Creates a control through the designer host and adds it to the panel.
		/// </summary>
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

		/// <summary>
		/// Prints the panel and each of its controls.
		/// </summary>
		private static void PrintPanel(ExamplePanel panel)
		{
			if (panel == null)
			{
				Console.WriteLine("   no panel");
				return;
			}
			Console.WriteLine("   panel {0} Name={1} PanelName={2} PanelFile={3} Size={4} PanelList={5}",
				panel.GetType().Name, panel.Name, panel.PanelName, panel.PanelFile, panel.Size, panel.PanelList);
			foreach (Control control in panel.Controls)
			{
				Console.Write("   control {0} Name={1} Text={2} Location={3} Size={4}",
					control.GetType().Name, control.Name, control.Text, control.Location, control.Size);
				ExampleControl exampleControl = control as ExampleControl;
				if (exampleControl != null)
				{
					Console.Write(" Symbol={0} Point={1}", exampleControl.Symbol, exampleControl.Point);
				}
				Console.WriteLine();
			}
		}

		/// <summary>
		/// Prints each error with its class, severity, control name and message.
		/// </summary>
		private static void PrintErrors(IList<GeneralError> errors)
		{
			foreach (GeneralError error in errors)
			{
				SerializationControlError controlError = error as SerializationControlError;
				Console.WriteLine("   error {0} {1}{2}: {3}", error.GetType().Name, error.Severity,
					controlError != null ? " " + controlError.ControlName : "", error.Message);
			}
		}
	}
}
