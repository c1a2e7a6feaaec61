namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// An error of the serialization of a panel.
	/// </summary>
	public class SerializationError : GeneralError
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="severity">The severity of the error.</param>
		/// <param name="message">The error text.</param>
		public SerializationError(Severity severity, string message)
			: base(severity, message)
		{
		}
	}
}
