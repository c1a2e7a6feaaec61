using System;
using System.Globalization;

namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// The serialized properties of one control or panel, with the version of the assembly whose control wrote or reads them.
	/// </summary>
	public class SerializationComponent
	{
		private Version m_Version;							// Version of the control's assembly
		private SerializationProperties m_Properties;		// The component's properties

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="version">The version of the assembly whose control writes or reads the component.</param>
		public SerializationComponent(Version version)
		{
			m_Version = version;
			m_Properties = new SerializationProperties();
		}

		/// <summary>
		/// Gets the version of the assembly whose control wrote or reads the component.
		/// </summary>
		public Version Version
		{
			get { return m_Version; }
		}

		/// <summary>
		/// Gets the component's properties.
		/// </summary>
		public SerializationProperties Properties
		{
			get { return m_Properties; }
		}

		/// <summary>
		/// Reads an int written as text in the invariant culture.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="value">Receives the number; unchanged if the text is no number.</param>
		/// <returns>True if the text is a number.</returns>
		public static bool Deserialize(string text, ref int value)
		{
			int result;
			if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return false;
			}
			value = result;
			return true;
		}
	}
}
