/*
 * Sends "AT+SC=bits,hex" built from a SolidColor, where the hex part is ToHex() without its first
 * character. A new OkResFactory handles the reply. Among the factories shown, it is the only one
 * reporting Replaceable as true.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Commands;

public class SetSolidColorCmdFactory(SolidColor solidColor) : AnswerableAtCommandFactory
{

    public override string Identifier => "SC";
    
    public override bool Replaceable => true;

    private SolidColor SolidColor { get; } = solidColor;

    public override ICommand CreateCommand()
    {
        return AtCommand.Prepare(Identifier, [Convert.ToString(SolidColor.LedBits), SolidColor.Color.ToHex()[1..]]);
    }

    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new OkResFactory();
    }
}
