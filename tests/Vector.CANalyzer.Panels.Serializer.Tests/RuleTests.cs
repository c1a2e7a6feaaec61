using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml;
using PanelExample;
using Vector.CANalyzer.Panels.Common;
using Xunit;

namespace Vector.CANalyzer.Panels.Serializer.Tests
{
	/// <summary>
	/// A control that refuses to read its properties.
	/// </summary>
	public class RefusingControl : ExampleControl
	{
		public override bool Deserialize(SerializationComponent serializationComponent)
		{
			// Refusing must keep the control but report a severe control error.
			return false;
		}
	}

	/// <summary>
	/// A panel shown at twice its size.
	/// </summary>
	public class DoubledPanel : ExamplePanel
	{
		public DoubledPanel()
		{
			// With a factor of 2, sizes and locations are saved halved and doubled again on
			// loading.
			ScaleFactor = new SizeF(2, 2);
		}
	}

	/// <summary>
	/// A serializable class that notes when binary data creates it.
	/// </summary>
	[Serializable]
	public class NotedObject
	{
		/// <summary>
		/// Static so the test can see it after loading; it is set only if the formatter actually
		/// creates an object.
		/// </summary>
		public static bool Created = false;

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			Created = true;
		}
	}

	/// <summary>
	/// The rules and error paths that the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		/// <summary>
		/// A null content writes no file at all. The last case has an Object node without a Type.
		/// </summary>
		[Theory]
		[InlineData(null, "The panel file '{0}' does not exist.")]
		[InlineData("<Board/>", "The root node of the panel file '{0}' is not 'Panel'.")]
		[InlineData("<Panel><Object Name=\"x\"/></Panel>", "The panel file '{0}' holds no valid panel node 'Object'.")]
		public void FileWithoutPanelGivesNullAndError(string content, string message)
		{
			string path = PanelFiles.NewPath("panel.xvp");
			if (content != null)
			{
				File.WriteAllText(path, content);
			}
			IList<GeneralError> errors = new List<GeneralError>();

			Assert.Null(PanelSerializer.Deserialize(path, ref errors));

			SerializationError error = Assert.IsType<SerializationError>(Assert.Single(errors));
			Assert.Equal(Severity.SevSevere, error.Severity);
			Assert.Equal(string.Format(message, path), error.Message);
		}

		[Theory]
		[InlineData("", "The control's type could not be determined: the attribute 'Type' is missing.")]
		[InlineData("Type=\"System.Windows.Forms.Label, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\"",
			"The type 'System.Windows.Forms.Label, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089' is neither a panel nor a panel control.")]
		public void ObjectThatIsNoPanelControlBecomesPlaceHolder(string typeAttribute, string message)
		{
			string path = PanelFiles.WritePanel("<Object " + typeAttribute + " Name=\"lamp\" ControlName=\"lamp control\"/>");
			IList<GeneralError> errors = new List<GeneralError>();

			IPanel panel = PanelSerializer.Deserialize(path, ref errors);

			PlaceHolderControl placeHolder = Assert.IsType<PlaceHolderControl>(((Control)panel).Controls["lamp"]);
			Assert.Equal("lamp control", placeHolder.Text);
			SerializationUnknownControlError error = Assert.IsType<SerializationUnknownControlError>(Assert.Single(errors));
			Assert.Equal(Severity.SevSevere, error.Severity);
			Assert.Equal("lamp control", error.ControlName);
			Assert.Equal(message, error.Message);
		}

		[Theory]
		[InlineData("PanelExample.ExampleControl, PanelExample", Severity.SevNormal, "The version of the control's type could not be determined.")]
		[InlineData("Vector.CANalyzer.Panels.Serializer.Tests.RefusingControl, Vector.CANalyzer.Panels.Serializer.Tests, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
			Severity.SevSevere, "The control could not read its properties.")]
		public void ControlLoadsWithControlError(string type, Severity severity, string message)
		{
			string path = PanelFiles.WritePanel("<Object Type=\"" + type + "\" Name=\"lamp\" ControlName=\"lamp control\"/>");
			IList<GeneralError> errors = new List<GeneralError>();

			IPanel panel = PanelSerializer.Deserialize(path, ref errors);

			Control lamp = Assert.IsAssignableFrom<ExampleControl>(((Control)panel).Controls["lamp"]);
			// The exact type shows the control was kept and not replaced by a place holder.
			SerializationControlError error = Assert.IsType<SerializationControlError>(Assert.Single(errors));
			Assert.Equal(severity, error.Severity);
			Assert.Same(lamp, error.Control);
			Assert.Equal("lamp control", error.ControlName);
			Assert.Equal(message, error.Message);
		}

		[Fact]
		public void BinaryDataOfAnotherTypeIsNotRead()
		{
			string noted = Binary(new NotedObject());
			// The lamp's Member holds a NotedObject rather than a member. The switch's Member is a
			// constructor of a type other than Point, with NotedObject arguments. Both must be
			// rejected before any NotedObject is created.
			string entryConstructor = Binary(typeof(DictionaryEntry).GetConstructor(new Type[] { typeof(object), typeof(object) }));
			string type = "Type=\"" + typeof(ExampleControl).AssemblyQualifiedName + "\"";
			string path = PanelFiles.WritePanel(
				"<Object " + type + " Name=\"lamp\"><Property Name=\"Point\" Member=\"" + noted + "\"/></Object>" +
				"<Object " + type + " Name=\"switch\"><Property Name=\"Point\" Member=\"" + entryConstructor + "\"><Argument>" + noted + "</Argument><Argument>" + noted + "</Argument></Property></Object>");
			IList<GeneralError> errors = new List<GeneralError>();

			PanelSerializer.Deserialize(path, ref errors);

			Assert.False(NotedObject.Created);
			// One error per control, in file order.
			Assert.Equal(new[] { "lamp", "switch" }, errors.Cast<SerializationControlError>().Select(error => error.ControlName));
			Assert.All(errors, error => Assert.Equal("A property held as an instance descriptor could not be read.", error.Message));
		}

		private static string Binary(object value)
		{
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, value);
			return Convert.ToBase64String(stream.ToArray());
		}

		[Fact]
		public void ScaledPanelSavesUnscaledAndLoadsScaled()
		{
			string path = PanelFiles.NewPath("panel.xvp");
			IList<GeneralError> errors = new List<GeneralError>();

			Program.SaveNewPanel(typeof(DoubledPanel), path, ref errors);

			XmlDocument document = new XmlDocument();
			document.Load(path);
			// The panel's 400 by 300 is saved as 200 by 150, the lamp's 120 by 30 at 10, 20 as 60
			// by 15 at 5, 10.
			Assert.Equal("200, 150", document.SelectSingleNode("/Panel/Object/Property[@Name='Size']").InnerText);
			XmlNode lampNode = document.SelectSingleNode("//Object[@Name='lamp']");
			Assert.Equal("60, 15", lampNode.SelectSingleNode("Property[@Name='Size']").InnerText);
			Assert.Equal("5, 10", lampNode.SelectSingleNode("Property[@Name='Location']").InnerText);

			DoubledPanel panel = (DoubledPanel)PanelSerializer.Deserialize(path, ref errors);

			Assert.Empty(errors);
			Assert.Equal(new Size(400, 300), panel.Size);
			Control lamp = panel.Controls["lamp"];
			Assert.Equal(new Size(120, 30), lamp.Size);
			Assert.Equal(new Point(10, 20), lamp.Location);
		}
	}
}
