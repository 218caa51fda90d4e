using ObnoZa.Lib.Core.Abstractions.Commands;

using System.Text.Json;

namespace ObnoZa.Lib.Core.Commands;

public class SendFileDataCmdFactory : AtCommandFactory
{
    private readonly MemoryStream _data;

    public SendFileDataCmdFactory(MemoryStream data) => _data = data;

	public override string Identifier => "UF";

    private MemoryStream Data => _data;

	public override ICommand CreateCommand()
    {
		 // Rewind: a just-written stream sits at its end and would read empty.
		 Data.Seek(0, SeekOrigin.Begin);

		using (var sr = new StreamReader(Data)) 
		{
			string fileContant = sr.ReadToEnd();
			// Closes the stream, so a second call throws.
			Data.Close();

			return AtCommand.Prepare(Identifier, [fileContant], additionalPart: false);
		}
    }
}
