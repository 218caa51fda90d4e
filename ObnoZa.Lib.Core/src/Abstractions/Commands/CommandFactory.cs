/*
 * Base for command factories: subclasses supply Identifier and CreateCommand, and Replaceable
 * stays false unless a subclass overrides it.
 */
namespace ObnoZa.Lib.Core.Abstractions.Commands;

public abstract class CommandFactory : ICommandFactory
{
    
    public abstract string Identifier { get; }

    public abstract ICommand CreateCommand();

    public virtual bool Replaceable => false;
}
