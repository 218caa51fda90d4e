/*
 * Builds a "UF" AT command whose single argument is the whole text of the given memory stream,
 * read from its start.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;

namespace ObnoZa.Lib.Core.Commands;

public class SendFileDataCmdFactory : AtCommandFactory
{
    public SendFileDataCmdFactory(MemoryStream data) => Data = data;

	public override string Identifier => "UF";

    private MemoryStream Data { get; }

	public override ICommand CreateCommand()
    {
		 Data.Seek(0, SeekOrigin.Begin);

		using (var sr = new StreamReader(Data)) 
		{
			string fileContent = sr.ReadToEnd();
			// Closing the stream means a second CreateCommand call on this factory throws at Seek.
			Data.Close();

			return AtCommand.Prepare(Identifier, [fileContent], additionalPart: false);
		}
    }
}
