/*
 * Contract for a serial device that sends text lines and reports text read back. In ObnoZaDevice,
 * Initialize must come before Open and Open before Send, or they throw.
 */
using System.IO.Ports;

namespace ObnoZa.Lib.Core.Abstractions.Devices;

public interface IObnoZaDevice
{
    SerialPort? SerialPort { get; }
    
    event EventHandler<string>? DataReceived;

    bool Initialize(string port);
    bool Open();
    void Close();
    void Send(string data);
}
