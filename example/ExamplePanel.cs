using System.Drawing;
using System.Windows.Forms;
using Vector.CANalyzer.Panels.Common;

namespace PanelExample
{
	/// <summary>
	/// The caller's panel: a user control that the panel serializer saves and loads.
	/// </summary>
	public class ExamplePanel : UserControl, IPanel, IHostPanel, ISerializableControl
	{
		private string m_PanelName = "";
		private string m_PanelFile = "";
		private SizeF m_ScaleFactor = new SizeF(1, 1);
		private bool m_IsDeserializing = false;
		private bool m_IsDeserializeEnded = false;
		private string m_PanelList = "";

		/// <summary>
		/// Gets or sets the panel's display name.
		/// </summary>
		public string PanelName
		{
			get { return m_PanelName; }
			set { m_PanelName = value; }
		}

		/// <summary>
		/// Gets or sets the factor by which the panel and its controls are scaled; (1, 1) unless set.
		/// </summary>
		public SizeF ScaleFactor
		{
			get { return m_ScaleFactor; }
			set { m_ScaleFactor = value; }
		}

		/// <summary>
		/// Gets or sets whether the panel is being deserialized.
		/// </summary>
		public bool IsDeserializing
		{
			get { return m_IsDeserializing; }
			set { m_IsDeserializing = value; }
		}

		/// <summary>
		/// Gets or sets the panel file the panel was loaded from.
		/// </summary>
		public string PanelFile
		{
			get { return m_PanelFile; }
			set { m_PanelFile = value; }
		}

		/// <summary>
		/// Gets whether the serializer signalled the end of the deserialization.
		/// </summary>
		public bool IsDeserializeEnded
		{
			get { return m_IsDeserializeEnded; }
		}

		/// <summary>
		/// Gets or sets the panel files this panel refers to, such as "1;2;a.xvp;b.xvp".
		/// </summary>
		public string PanelList
		{
			get { return m_PanelList; }
			set { m_PanelList = value; }
		}

		/// <summary>
		/// Signals that the panel and all its controls are deserialized.
		/// </summary>
		public void DeserializeIsEnding()
		{
			m_IsDeserializeEnded = true;
		}

		/// <summary>
		/// Adds the panel's own property "PanelList".
		/// </summary>
		public bool Serialize(SerializationComponent serializationComponent)
		{
			serializationComponent.Properties.Add(new SerializationProperty("PanelList", m_PanelList));
			return true;
		}

		/// <summary>
		/// Reads the panel's own property "PanelList".
		/// </summary>
		public bool Deserialize(SerializationComponent serializationComponent)
		{
			SerializationProperty property = serializationComponent.Properties["PanelList"];
			if (property != null)
			{
				m_PanelList = property.Value;
			}
			return true;
		}
	}
}
