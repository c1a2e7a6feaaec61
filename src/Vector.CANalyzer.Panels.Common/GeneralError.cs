namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// An error with its severity and message, handed to the caller in a list of errors.
	/// </summary>
	public class GeneralError
	{
		private Severity m_Severity;		// The severity of the error
		private string m_Message;			// The error text

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="severity">The severity of the error.</param>
		/// <param name="message">The error text.</param>
		public GeneralError(Severity severity, string message)
		{
			m_Severity = severity;
			m_Message = message;
		}

		/// <summary>
		/// Gets the severity of the error.
		/// </summary>
		public Severity Severity
		{
			get { return m_Severity; }
		}

		/// <summary>
		/// Gets the error text.
		/// </summary>
		public string Message
		{
			get { return m_Message; }
		}
	}
}
