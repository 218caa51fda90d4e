/*
 * Decides whether a serial device is an ObnoZa unit by sending a device-name query and waiting for
 * the reply, which arrives through ProcessData. MatchesObnoZa creates a new response factory,
 * subscribes to its event and sends the command. ProcessData then splits incoming data into
 * CRLF-separated lines and passes each line whose identifier matches that factory to it. The
 * factory's event stores Name and completes the pending task, so MatchesObnoZa must first be
 * called on an open port before ProcessData can resolve it.
 */
using System.Diagnostics;
using ObnoZa.Lib.Core.Abstractions.Devices;
using ObnoZa.Lib.Core.Commands;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Devices;

public class DiscoverableObnoZaDevice : ObnoZaDevice
{
    /// <summary>
    /// Replaced on each MatchesObnoZa call and read by ProcessData; it stays null until the first
    /// call.
    /// </summary>
    private GetDeviceNameResFactory? _getDeviceNameResponseFactory;

    /// <summary>
    /// Holds the most recently received name and stays null until a reply arrives.
    /// </summary>
    public string Name { get; private set; } = null!;

    /// <summary>
    /// Sends a name query and reports whether the name starts with "obnoza-". The port must be
    /// open. Returns false if the command cannot be sent.
    /// </summary>
    public async Task<bool> MatchesObnoZa(CancellationToken cancellationToken = default)
    {
        if (SerialPort == null) throw new InvalidOperationException("SerialPort is not initialized.");
        if (!SerialPort.IsOpen) throw new InvalidOperationException("SerialPort is not open.");

        // Completed by the response event or cancelled by the token; the method awaits it after
        // the command is sent.
        TaskCompletionSource<bool> getDeviceNameCompletionSource = new();

        // Disposing the registration when the method exits stops a later cancellation from
        // reaching this source.
        using var registration = cancellationToken.Register(() => { getDeviceNameCompletionSource.TrySetCanceled(); });

        GetDeviceNameCmdFactory commandFactory = new();
        // The cast throws InvalidCastException if the command factory returns any other response
        // factory type.
        _getDeviceNameResponseFactory = (GetDeviceNameResFactory)commandFactory.CreateResponseFactory();
        _getDeviceNameResponseFactory.ResponseReceived += response =>
        {
            Trace.WriteLine("   " + SerialPort.PortName + " Received " + response.Name);
            Name = response.Name;
            // TrySetResult ignores repeat replies, so only the first name decides the result,
            // while Name keeps updating with later ones; "obnoza-01" gives true and "other" gives
            // false.
            getDeviceNameCompletionSource.TrySetResult(response.Name.StartsWith("obnoza-"));
        };
        var command = commandFactory.CreateCommand();
        try
        {
            await command.Execute(this);
        }
        catch (Exception)
        {
            Trace.WriteLine("   " + SerialPort.PortName + " Couldn't send command");
            // A send failure returns false instead of throwing, so callers see it the same way as
            // a device that does not match.
            return false;
        }

        // There is no timeout here: only a reply or the token ends the wait, and cancellation
        // surfaces as TaskCanceledException.
        return await getDeviceNameCompletionSource.Task;
    }


    protected override async Task ProcessData(string res)
    {
        await base.ProcessData(res);
        // Until MatchesObnoZa has run, only the base handling applies.
        if (_getDeviceNameResponseFactory == null) return;

        // One chunk can hold several replies; "A\r\nB\r\n" yields ["A","B"], and the empty
        // trailing entry is dropped.
        string[] responses = res.Split(["\r\n"], StringSplitOptions.RemoveEmptyEntries);

        foreach (string response in responses)
        {
            Utils.ResponseParts responseParts = Utils.ResponseParts.ParseResponse(response);
            if (!_getDeviceNameResponseFactory.MatchesIdentifier(responseParts.Identifier))
            {
                continue;
            }

            _getDeviceNameResponseFactory.ProcessResponse(responseParts.Parameters);
        }
    }
}
