/*
 * Builds the "DB" AT command carrying a brightness level as decimal text, and reads the reply with
 * a new OkResFactory. The factory also marks itself as Replaceable.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class SetDisplayBrightnessCmdFactory : AnswerableAtCommandFactory
{
    public SetDisplayBrightnessCmdFactory(int brightness)
    {
        // A value above 100, such as 150, throws before the factory exists, while 100 is stored
        // and later sent as "100".
        if (brightness > 100)
            throw new ArgumentOutOfRangeException(nameof(brightness), "Brightness must be in range of 0 - 100");

        Brightness = brightness;
    }

    public override string Identifier => "DB";

    public override bool Replaceable => true;
    
    /// <summary>
    /// Value between 0 and 100.
    /// </summary>
    private int Brightness { get; }

    public override ICommand CreateCommand() => AtCommand.Prepare(Identifier, new[] { Brightness.ToString() });

    public override IResponseFactory<IResponse> CreateResponseFactory() => new OkResFactory();
}
