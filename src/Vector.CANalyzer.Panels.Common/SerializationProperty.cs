using System.ComponentModel.Design.Serialization;

namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// A serialized property: a plain value written as text, or an instance descriptor.
	/// </summary>
	public class SerializationProperty
	{
		private string m_Name;									// The property's name
		private string m_Value;									// The plain value
		private InstanceDescriptor m_InstanceDescriptor;		// The instance descriptor; null for a plain value

		/// <summary>
		/// Constructor for a plain value.
		/// </summary>
		/// <param name="name">The property's name.</param>
		/// <param name="value">The value as text.</param>
		public SerializationProperty(string name, string value)
		{
			m_Name = name;
			m_Value = value;
		}

		/// <summary>
		/// Constructor for a value held as an instance descriptor.
		/// </summary>
		/// <param name="name">The property's name.</param>
		/// <param name="instanceDescriptor">The instance descriptor that makes the value.</param>
		public SerializationProperty(string name, InstanceDescriptor instanceDescriptor)
		{
			m_Name = name;
			m_InstanceDescriptor = instanceDescriptor;
		}

		/// <summary>
		/// Gets the property's name.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
		}

		/// <summary>
		/// Gets the plain value.
		/// </summary>
		public string Value
		{
			get { return m_Value; }
		}

		/// <summary>
		/// Gets the instance descriptor, or null for a plain value.
		/// </summary>
		public InstanceDescriptor InstanceDescriptor
		{
			get { return m_InstanceDescriptor; }
		}
	}
}
