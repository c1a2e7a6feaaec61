/*
 * Exercises each job of PanelSerializer on files made the way the example program makes them:
 * saving a new panel, loading it at run time, loading it into a designer host and saving it again,
 * keeping a control whose type cannot be loaded, and listing referenced files and panels. Most
 * tests start from PanelFiles.SaveExamplePanel, which runs Program.SaveNewPanel, so changing that
 * panel's names, sizes, symbols or points changes what these tests expect. Each test gets its own
 * temporary folder, so no two tests share a file.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Xml;
using PanelExample;
using Vector.CANalyzer.Panels.Common;
using Xunit;

namespace Vector.CANalyzer.Panels.Serializer.Tests
{
	/// <summary>
	/// One test a job of PanelSerializer.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// An assembly-qualified name put in place of the lamp's type so that loading that control
		/// fails.
		/// </summary>
		private const string UnknownType = "Other.Lamp, Missing.Assembly, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null";

		[Fact]
		public void SaveWritesPanelAndSitedControls()
		{
			string path = PanelFiles.NewPath("panel.xvp");
			IList<GeneralError> errors = new List<GeneralError>();

			Assert.True(Program.SaveNewPanel(typeof(ExamplePanel), path, ref errors));

			Assert.Empty(errors);
			XmlDocument document = new XmlDocument();
			document.Load(path);
			// The panel's ControlName attribute holds PanelName ("Example panel"), while Name
			// holds the component name.
			XmlElement panel = (XmlElement)document.SelectSingleNode("/Panel/Object");
			Assert.Equal(typeof(ExamplePanel).AssemblyQualifiedName, panel.GetAttribute("Type"));
			Assert.Equal("ExamplePanel1", panel.GetAttribute("Name"));
			Assert.Equal("Example panel", panel.GetAttribute("ControlName"));
			Assert.Equal("Controls", panel.GetAttribute("Children"));
			Assert.Equal("400, 300", panel.SelectSingleNode("Property[@Name='Size']").InnerText);
			Assert.Equal("1;2;a.xvp;b.xvp", panel.SelectSingleNode("Property[@Name='PanelList']").InnerText);
			// Counts only the Object elements directly under the panel, one for each control that
			// SaveNewPanel added.
			Assert.Equal(2, panel.SelectNodes("Object").Count);
			XmlElement lamp = (XmlElement)panel.SelectSingleNode("Object[@Name='lamp']");
			Assert.Equal(typeof(ExampleControl).AssemblyQualifiedName, lamp.GetAttribute("Type"));
			Assert.Equal("lamp control", lamp.GetAttribute("ControlName"));
			Assert.Equal("120, 30", lamp.SelectSingleNode("Property[@Name='Size']").InnerText);
			Assert.Equal("10, 20", lamp.SelectSingleNode("Property[@Name='Location']").InnerText);
			Assert.Equal("LampOn", lamp.SelectSingleNode("Property[@Name='Symbol']").InnerText);
			// Point is written as an instance descriptor: a Member attribute and child nodes
			// holding the constructor arguments in order, here X=3 and Y=4 from
			// ExampleControl.Serialize.
			XmlElement point = (XmlElement)lamp.SelectSingleNode("Property[@Name='Point']");
			Assert.NotEmpty(point.GetAttribute("Member"));
			Assert.Equal(new[] { "3", "4" }, new[] { point.ChildNodes[0].InnerText, point.ChildNodes[1].InnerText });
		}

		[Fact]
		public void LoadAtRunTimeRebuildsPanelAndControls()
		{
			string path = PanelFiles.SaveExamplePanel();
			IList<GeneralError> errors = new List<GeneralError>();

			// Loading without a designer host returns the root object, which the cast expects to
			// be an ExamplePanel.
			ExamplePanel panel = (ExamplePanel)PanelSerializer.Deserialize(path, ref errors);

			Assert.Empty(errors);
			Assert.Equal("ExamplePanel1", panel.Name);
			Assert.Equal("Example panel", panel.PanelName);
			// PanelFile receives the path that was loaded, and the flags show that deserializing
			// is over and DeserializeIsEnding was called.
			Assert.Equal(path, panel.PanelFile);
			Assert.Equal(new Size(400, 300), panel.Size);
			Assert.Equal("1;2;a.xvp;b.xvp", panel.PanelList);
			Assert.False(panel.IsDeserializing);
			Assert.True(panel.IsDeserializeEnded);
			Assert.Equal(2, panel.Controls.Count);
			ExampleControl lamp = (ExampleControl)panel.Controls["lamp"];
			Assert.Equal("lamp control", lamp.Text);
			// The loader hands each control the panel that holds it.
			Assert.Same(panel, lamp.Panel);
			Assert.Equal(new Point(10, 20), lamp.Location);
			Assert.Equal(new Size(120, 30), lamp.Size);
			Assert.Equal("LampOn", lamp.Symbol);
			Assert.Equal(new Point(3, 4), lamp.Point);
			ExampleControl switchControl = (ExampleControl)panel.Controls["switch"];
			Assert.Equal(new Point(10, 80), switchControl.Location);
			Assert.Equal(new Point(5, 6), switchControl.Point);
		}

		[Fact]
		public void LoadIntoDesignerHostSitesComponentsAndSavesTheSame()
		{
			string path = PanelFiles.SaveExamplePanel();
			string savedPath = path + ".saved";
			IList<GeneralError> errors = new List<GeneralError>();

			using (DesignSurface surface = new DesignSurface())
			{
				ExampleLoader loader = new ExampleLoader(path);
				surface.BeginLoad(loader);
				IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));

				Assert.Empty(loader.Errors);
				// Three components: the root panel and the two controls, each sited under its
				// saved name.
				Assert.Equal(3, host.Container.Components.Count);
				Assert.IsType<ExamplePanel>(host.Container.Components["ExamplePanel1"]);
				Assert.Same(host.RootComponent, host.Container.Components["ExamplePanel1"]);
				Assert.IsType<ExampleControl>(host.Container.Components["lamp"]);
				Assert.IsType<ExampleControl>(host.Container.Components["switch"]);
				Assert.True(PanelSerializer.Serialize((IPanel)host.RootComponent, savedPath, ref errors));
			}

			Assert.Empty(errors);
			// The texts are compared whole, so any difference in order or formatting between the
			// first save and this save fails the test.
			Assert.Equal(File.ReadAllText(path), File.ReadAllText(savedPath));
		}

		[Fact]
		public void UnknownControlIsKeptAsPlaceHolder()
		{
			string path = PanelFiles.SaveExamplePanel();
			// The replacement only matches if the Type attribute comes right before Name, as the
			// serializer writes them.
			File.WriteAllText(path, File.ReadAllText(path).Replace("Type=\"" + typeof(ExampleControl).AssemblyQualifiedName + "\" Name=\"lamp\"", "Type=\"" + UnknownType + "\" Name=\"lamp\""));
			string savedPath = path + ".saved";
			IList<GeneralError> errors = new List<GeneralError>();

			using (DesignSurface surface = new DesignSurface())
			{
				ExampleLoader loader = new ExampleLoader(path);
				surface.BeginLoad(loader);
				IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));

				// The place holder is sited under the control's name and shows the saved
				// ControlName as its text.
				PlaceHolderControl placeHolder = Assert.IsType<PlaceHolderControl>(host.Container.Components["lamp"]);
				Assert.Equal("lamp control", placeHolder.Text);
				// A single error means the switch control still loaded normally.
				SerializationUnknownControlError error = Assert.IsType<SerializationUnknownControlError>(Assert.Single(loader.Errors));
				Assert.Equal(Severity.SevSevere, error.Severity);
				Assert.Same(placeHolder, error.Control);
				Assert.Equal("lamp control", error.ControlName);
				Assert.StartsWith("The type '" + UnknownType + "' could not be loaded: ", error.Message);
				Assert.True(PanelSerializer.Serialize((IPanel)host.RootComponent, savedPath, ref errors));
			}

			XmlDocument original = new XmlDocument();
			original.Load(path);
			XmlDocument saved = new XmlDocument();
			saved.Load(savedPath);
			XmlNode originalLamp = original.SelectSingleNode("//Object[@Name='lamp']");
			XmlNode savedLamp = saved.SelectSingleNode("//Object[@Name='lamp']");
			// Every attribute and Property element of the unknown control must come back unchanged
			// in the new save; Contains checks only that each one is present, not its order.
			foreach (XmlAttribute attribute in originalLamp.Attributes)
			{
				Assert.Equal(attribute.Value, savedLamp.Attributes[attribute.Name].Value);
			}
			foreach (XmlNode property in originalLamp.SelectNodes("Property"))
			{
				Assert.Contains(property.OuterXml, savedLamp.InnerXml);
			}
		}

		[Fact]
		public void GetReferencedFilesListsWhatControlTypesAdd()
		{
			string path = PanelFiles.SaveExamplePanel();
			string folder = Path.GetDirectoryName(path);
			IList<GeneralError> errors = new List<GeneralError>();
			List<string> refFiles = new List<string>();
			List<string> refPanels = new List<string>();

			PanelSerializer.GetReferencedFiles(path, ref errors, ref refFiles, ref refPanels);

			// The entries come from ExampleControl.GetReferencedFiles: the panel's folder, the
			// symbol and ".png", in control order (lamp, then switch).
			Assert.Equal(new[] { Path.Combine(folder, "LampOn.png"), Path.Combine(folder, "SwitchOff.png") }, refFiles);
		}

		/// <summary>
		/// With a first field of 1, the entries after the second field (a.xvp, b.xvp) are returned;
		/// with 2, none are.
		/// </summary>
		[Theory]
		[InlineData("1;2;a.xvp;b.xvp", new[] { "a.xvp", "b.xvp" })]
		[InlineData("2;2;a.xvp;b.xvp", new string[0])]
		public void GetReferencedPanelFilesReadsVersionOnePanelList(string panelList, string[] expected)
		{
			// A minimal file holding only the PanelList property and no controls.
			string path = PanelFiles.WritePanel("<Property Name=\"PanelList\">" + panelList + "</Property>");
			IList<GeneralError> errors = new List<GeneralError>();
			List<string> refPanels = new List<string>();

			PanelSerializer.GetReferencedPanelFiles(path, ref errors, ref refPanels);

			Assert.Equal(expected, refPanels);
		}
	}
}
