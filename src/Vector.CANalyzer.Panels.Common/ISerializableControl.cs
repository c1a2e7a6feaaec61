namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// A control or panel that saves its own properties to a serialization component and reads them back.
	/// </summary>
	public interface ISerializableControl
	{
		/// <summary>
		/// Adds the control's properties to the component.
		/// </summary>
		/// <param name="serializationComponent">The component to write to.</param>
		/// <returns>True if the properties were written.</returns>
		bool Serialize(SerializationComponent serializationComponent);

		/// <summary>
		/// Reads the control's properties from the component.
		/// </summary>
		/// <param name="serializationComponent">The component to read from.</param>
		/// <returns>True if the properties were read.</returns>
		bool Deserialize(SerializationComponent serializationComponent);
	}
}
