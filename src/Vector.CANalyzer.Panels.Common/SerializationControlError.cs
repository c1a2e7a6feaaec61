using System.Windows.Forms;

namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// An error of the serialization of a control of a panel.
	/// </summary>
	public class SerializationControlError : SerializationError
	{
		private Control m_Control;			// The control generating the error
		private string m_ControlName;		// The control's name

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="severity">The severity of the error.</param>
		/// <param name="control">The control generating the error; may be null.</param>
		/// <param name="controlName">The control's name.</param>
		/// <param name="message">The error text.</param>
		public SerializationControlError(Severity severity, Control control, string controlName, string message)
			: base(severity, message)
		{
			m_Control = control;
			m_ControlName = controlName;
		}

		/// <summary>
		/// Gets the control generating the error.
		/// </summary>
		public Control Control
		{
			get { return m_Control; }
		}

		/// <summary>
		/// Gets the control's name.
		/// </summary>
		public string ControlName
		{
			get { return m_ControlName; }
		}
	}
}
