/*
 * A command that does its work through the given device and returns a task that callers can await.
 */
using ObnoZa.Lib.Core.Abstractions.Devices;

namespace ObnoZa.Lib.Core.Abstractions.Commands;

public interface ICommand
{
    Task Execute(IObnoZaDevice device);
}
