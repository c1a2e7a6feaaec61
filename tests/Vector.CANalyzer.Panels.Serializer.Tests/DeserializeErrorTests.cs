using System.Collections.Generic;
using System.IO;
using Vector.CANalyzer.Panels.Common;
using Xunit;

namespace Vector.CANalyzer.Panels.Serializer.Tests
{
	public class DeserializeErrorTests
	{
		[Fact]
		public void MissingFileGivesNullAndFileNotExistsError()
		{
			string path = Path.Combine(Path.GetTempPath(), "no-such-panel.xvp");
			IList<GeneralError> errors = new List<GeneralError>();

			IPanel panel = PanelSerializer.Deserialize(path, ref errors);

			Assert.Null(panel);
			SerializationError error = Assert.IsType<SerializationError>(Assert.Single(errors));
			Assert.Equal(Severity.SevSevere, error.Severity);
			Assert.Equal("The panel file '" + path + "' does not exist.", error.Message);
		}
	}
}
