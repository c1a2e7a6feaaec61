using System.Windows.Forms;

namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// An error of a control that could not be loaded and was replaced by a place holder control.
	/// </summary>
	public class SerializationUnknownControlError : SerializationControlError
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="severity">The severity of the error.</param>
		/// <param name="control">The place holder control.</param>
		/// <param name="controlName">The control's name.</param>
		/// <param name="message">The error text.</param>
		public SerializationUnknownControlError(Severity severity, Control control, string controlName, string message)
			: base(severity, control, controlName, message)
		{
		}
	}
}
