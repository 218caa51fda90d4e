/*
 * Creates commands that search the host's drives for the one whose readme names the given local
 * host. A single GetDriveNameResFactory is shared by every command and returned to the caller, so
 * each drive root that is found reaches the factory the caller reads.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetDriveNameCmdFactory : AnswerableCommandFactory
{
    private readonly GetDriveNameResFactory _responseFactory;
    
    public GetDriveNameCmdFactory(string localhost)
    {
        Localhost = localhost;
        _responseFactory = new GetDriveNameResFactory();
    }

    public override string Identifier => "Filesystem-GetDrive";

    private string Localhost { get; }

    public override ICommand CreateCommand() => new GetDriveNameCommand(Localhost, _responseFactory);

    public override IResponseFactory<IResponse> CreateResponseFactory() => _responseFactory;
}
