namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// A control of a panel.
	/// </summary>
	public interface IPanelControl
	{
		/// <summary>
		/// Gets or sets the control's display name.
		/// </summary>
		string ControlName { get; set; }

		/// <summary>
		/// Gets or sets the panel hosting the control.
		/// </summary>
		IHostPanel Panel { get; set; }

		/// <summary>
		/// Gets whether the control's height is scaled with the panel.
		/// </summary>
		bool IsHeightScalable { get; }

		/// <summary>
		/// Scales the control by the scale factor of its panel.
		/// </summary>
		void ScaleControl();
	}
}
