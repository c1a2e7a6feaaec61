using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using Vector.CANalyzer.Panels;
using Vector.CANalyzer.Panels.Common;

namespace PanelExample
{
	/// <summary>
	/// The caller's designer loader: loads a panel file into the designer host.
	/// </summary>
	public class ExampleLoader : BasicDesignerLoader
	{
		private string m_FilePath;
		private IList<GeneralError> m_Errors = new List<GeneralError>();

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="filePath">The panel file to load.</param>
		public ExampleLoader(string filePath)
		{
			m_FilePath = filePath;
		}

		/// <summary>
		/// Gets the errors of the last load.
		/// </summary>
		public IList<GeneralError> Errors
		{
			get { return m_Errors; }
		}

		/// <summary>
		/// Loads the panel file through the designer host.
		/// </summary>
		protected override void PerformLoad(IDesignerSerializationManager serializationManager)
		{
			m_Errors = new List<GeneralError>();
			PanelSerializer.Deserialize(m_FilePath, LoaderHost, ref m_Errors);
		}

		/// <summary>
		/// Saving is done by the caller with PanelSerializer.Serialize.
		/// </summary>
		protected override void PerformFlush(IDesignerSerializationManager serializationManager)
		{
		}
	}
}
