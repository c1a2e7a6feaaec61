using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Vector.CANalyzer.Panels.Common;

namespace PanelExample
{
	/// <summary>
	/// The caller's panel control: a button that keeps a symbol name and a point.
	/// </summary>
	public class ExampleControl : Button, IPanelControl, ISerializableControl
	{
		private string m_ControlName = "";
		private IHostPanel m_Panel = null;
		private string m_Symbol = "";
		private Point m_Point = Point.Empty;

		/// <summary>
		/// Gets or sets the control's display name, shown as its text.
		/// </summary>
		public string ControlName
		{
			get { return m_ControlName; }
			set
			{
				m_ControlName = value;
				Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the panel hosting the control.
		/// </summary>
		public IHostPanel Panel
		{
			get { return m_Panel; }
			set { m_Panel = value; }
		}

		/// <summary>
		/// Gets whether the control's height is scaled with the panel.
		/// </summary>
		public bool IsHeightScalable
		{
			get { return true; }
		}

		/// <summary>
		/// Gets or sets the symbol the control shows; saved as a plain property.
		/// </summary>
		public string Symbol
		{
			get { return m_Symbol; }
			set { m_Symbol = value; }
		}

		/// <summary>
		/// Gets or sets a point; saved as an instance descriptor.
		/// </summary>
		public Point Point
		{
			get { return m_Point; }
			set { m_Point = value; }
		}

		/// <summary>
		/// Scales the control by the scale factor of its panel.
		/// </summary>
		public void ScaleControl()
		{
			if (Panel != null)
			{
				Width = (int)Math.Round(Width * Panel.ScaleFactor.Width);
				Height = (int)Math.Round(Height * Panel.ScaleFactor.Height);
			}
		}

		/// <summary>
		/// Adds the properties "Symbol" and "Point".
		/// </summary>
		public bool Serialize(SerializationComponent serializationComponent)
		{
			serializationComponent.Properties.Add(new SerializationProperty("Symbol", m_Symbol));
			InstanceDescriptor point = new InstanceDescriptor(typeof(Point).GetConstructor(new Type[] { typeof(int), typeof(int) }), new object[] { m_Point.X, m_Point.Y });
			serializationComponent.Properties.Add(new SerializationProperty("Point", point));
			return true;
		}

		/// <summary>
		/// Reads the properties "Symbol" and "Point".
		/// </summary>
		public virtual bool Deserialize(SerializationComponent serializationComponent)
		{
			SerializationProperty symbol = serializationComponent.Properties["Symbol"];
			if (symbol != null)
			{
				m_Symbol = symbol.Value;
			}
			SerializationProperty point = serializationComponent.Properties["Point"];
			if (point != null && point.InstanceDescriptor != null)
			{
				m_Point = (Point)point.InstanceDescriptor.Invoke();
			}
			return true;
		}

		/// <summary>
		/// Adds the file that the control's symbol names, in the panel's folder.
		/// </summary>
		public static void GetReferencedFiles(SerializationComponent component, string panelPath, List<string> refFiles, List<string> refPanels)
		{
			SerializationProperty symbol = component.Properties["Symbol"];
			if (symbol != null && symbol.Value != "")
			{
				refFiles.Add(Path.Combine(panelPath, symbol.Value + ".png"));
			}
		}
	}
}
