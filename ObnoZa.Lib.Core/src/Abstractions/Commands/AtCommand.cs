/*
 * Holds one text line for the device. Execute passes that line to the device's Send and completes
 * at once, without waiting for any reply. The static Prepare helpers build the line from an
 * identifier.
 */
using ObnoZa.Lib.Core.Abstractions.Devices;

namespace ObnoZa.Lib.Core.Abstractions.Commands;

public class AtCommand(string data) : ICommand
{
  
    public virtual string Data { get; } = data;

    public virtual Task Execute(IObnoZaDevice device)
    {
        device.Send(Data);
        return Task.CompletedTask;
    }

    public static AtCommand Prepare(string identifier)
    {
        return new AtCommand($"AT+{identifier}");
    }
    
    public static AtCommand Prepare(string identifier, string[] parameters, bool additionalPart = false)
    {
        // For identifier "X" and parameters ["a","b"], this gives "AT+X=a,b"; with additionalPart
        // set it gives "+X:a,b", with no AT prefix and a colon in place of the equals sign.
        return new AtCommand($"{(additionalPart ? "" : "AT")}+{identifier}{(additionalPart ? ":" : "=")}{string.Join(",", parameters)}");
    }
}
