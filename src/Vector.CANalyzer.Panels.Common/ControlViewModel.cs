namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// The view model of a display control.
	/// </summary>
	public class ControlViewModel
	{
	}
}
