/*
 * Builds the "AASS" AT command with one flag parameter, "1" when enabled and "0" when not, and
 * reads the reply with a new OkResFactory on each call.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class SetAllowAutoScanCmdFactory : AnswerableAtCommandFactory
{
    public SetAllowAutoScanCmdFactory(bool enabled) => Enabled = enabled;

    public override string Identifier => "AASS";

    private bool Enabled { get; }

    public override ICommand CreateCommand() => AtCommand.Prepare(Identifier, new[] { Enabled ? "1" : "0"});

    public override IResponseFactory<IResponse> CreateResponseFactory() => new OkResFactory();
}
