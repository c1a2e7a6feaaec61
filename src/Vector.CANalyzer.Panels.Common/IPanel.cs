namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// Marks the class of a panel; the panel serializer finds the panel's object in a file by it.
	/// </summary>
	public interface IPanel
	{
	}
}
