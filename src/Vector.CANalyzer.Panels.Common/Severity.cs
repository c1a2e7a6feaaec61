namespace Vector.CANalyzer.Panels.Common
{
	/// <summary>
	/// How grave an error is.
	/// </summary>
	public enum Severity
	{
		/// <summary>The error is a warning; the job went on.</summary>
		SevNormal,
		/// <summary>The error spoils the job or a part of it.</summary>
		SevSevere
	}
}
