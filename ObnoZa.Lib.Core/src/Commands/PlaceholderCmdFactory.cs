using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Commands;

/// <summary>
/// This class is a placeholder for anything that requires an AT command factory.
/// Just return PlaceholderCmdFactory instance when a factory is required.
/// </summary>
public class PlaceholderCmdFactory : AtCommandFactory
{
    public override string Identifier => "Placeholder";

    /// <summary>
    /// Throws on purpose, so a placeholder that gets executed fails at once instead of sending an
    /// unknown command.
    /// </summary>
    public override ICommand CreateCommand() => throw new InvalidOperationException("Placeholder command factory is not supposed to be called.");
}
