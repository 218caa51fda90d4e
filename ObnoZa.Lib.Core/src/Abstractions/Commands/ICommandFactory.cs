/*
 * Makes a command on each call, labelled by Identifier and flagged by Replaceable.
 */
namespace ObnoZa.Lib.Core.Abstractions.Commands;

public interface ICommandFactory
{

    string Identifier { get; }

    bool Replaceable { get; }

    ICommand CreateCommand();
}
