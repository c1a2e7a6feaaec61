using System.Windows.Forms.Design;

namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// The designer of a panel control that may hold other controls.
	/// </summary>
	public class SingleSymbolPanelParentControlDesigner : ParentControlDesigner
	{
	}
}
