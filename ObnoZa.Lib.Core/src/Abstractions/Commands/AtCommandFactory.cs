/*
 * Builds a command with no parameters from Identifier, so Identifier "GFSS" becomes "AT+GFSS".
 */
namespace ObnoZa.Lib.Core.Abstractions.Commands;

public abstract class AtCommandFactory : CommandFactory
{
    
    public override ICommand CreateCommand()
    {
        return AtCommand.Prepare(Identifier);
    }
}
