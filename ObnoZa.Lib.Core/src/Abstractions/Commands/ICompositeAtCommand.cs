namespace ObnoZa.Lib.Core.Abstractions.Commands;

/// <summary>
/// A command made of several command factories, sent one after another.
/// </summary>
public interface ICompositeAtCommand : ICommand
{
    IEnumerable<ICommandFactory> Commands { get; }
}
