using System.Collections;
using System.Collections.Generic;

namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// The properties of a serialization component, in the order they were added.
	/// </summary>
	public class SerializationProperties : IEnumerable<SerializationProperty>
	{
		private List<SerializationProperty> m_Properties = new List<SerializationProperty>();

		/// <summary>
		/// Appends a property.
		/// </summary>
		/// <param name="property">The property.</param>
		public void Add(SerializationProperty property)
		{
			m_Properties.Add(property);
		}

		/// <summary>
		/// Gets the first property of a name.
		/// </summary>
		/// <param name="name">The property's name.</param>
		/// <returns>The property, or null if there is none of that name.</returns>
		public SerializationProperty this[string name]
		{
			get { return m_Properties.Find(property => property.Name == name); }
		}

		/// <summary>
		/// Returns an enumerator over the properties in order.
		/// </summary>
		public IEnumerator<SerializationProperty> GetEnumerator()
		{
			return m_Properties.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
