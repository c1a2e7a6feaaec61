using System.Drawing;

namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// A panel that hosts panel controls.
	/// </summary>
	public interface IHostPanel
	{
		/// <summary>
		/// Gets or sets the panel's display name.
		/// </summary>
		string PanelName { get; set; }

		/// <summary>
		/// Gets the factor by which the panel and its controls are scaled.
		/// </summary>
		SizeF ScaleFactor { get; }

		/// <summary>
		/// Gets or sets whether the panel is being deserialized.
		/// </summary>
		bool IsDeserializing { get; set; }

		/// <summary>
		/// Gets or sets the panel file the panel was loaded from.
		/// </summary>
		string PanelFile { get; set; }

		/// <summary>
		/// Signals that the panel and all its controls are deserialized.
		/// </summary>
		void DeserializeIsEnding();
	}
}
