using System.Diagnostics;
using System.IO.Ports;
using System.Text;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Abstractions.Devices;

/// <summary>
/// Serial connection to the light. Call Initialize, then Open, then Send. After Close or Dispose
/// the port stays set, so Initialize throws on the same instance.
/// </summary>
public class ObnoZaDevice : IObnoZaDevice, IDisposable
{
    protected bool Disposed;

    protected string CurrentResponse = "";
    
    public virtual SerialPort? SerialPort { get; private set; }
    
    public event EventHandler<string>? DataReceived;

    public bool Initialize(string port)
    {
        if (SerialPort != null) throw new InvalidOperationException("SerialPort is already initialized.");

        try
        {
            // Fixed link settings: 460800 baud, 8 data bits, no parity, one stop bit. Reads and
            // writes time out after 500 ms, with 8 KiB buffers.
            SerialPort = new SerialPort(port, 460800, Parity.None, 8, StopBits.One)
            {
                ReadTimeout = 500,
                WriteTimeout = 500,
                WriteBufferSize = 8 * 1024,
                ReadBufferSize = 8 * 1024
            };
            // Subscribed before Open so no incoming data is missed.
            SerialPort.DataReceived += OnDataReceived;
            SerialPort.ErrorReceived +=
                (sender, args) => { Trace.WriteLine($"ERR! {args}"); };
        }
        catch (Exception)
        {
            Trace.WriteLine($"   {port} Couldn't create port");
            // Construction failure is reported as false rather than thrown, and SerialPort stays
            // null.
            return false;
        }

        return true;
    }
    
    public virtual bool Open()
    {
        if (SerialPort == null) throw new InvalidOperationException("SerialPort is not initialized.");
        if (SerialPort.IsOpen) throw new InvalidOperationException("SerialPort is already open.");
    
        try
        {
            // Any failure here is logged and turned into false, leaving the port initialised so
            // Open can be retried.
            SerialPort.Open();
        }
        catch (OperationCanceledException)
        {
            Trace.WriteLine("Timeout opening port: " + SerialPort.PortName);
            return false;
        }
        catch (Exception e)
        {
            Trace.WriteLine("Error: " + e.Message);
            return false;
        }
        
        return SerialPort.IsOpen;
    }

    public void Close()
    {
        Dispose(true);
    }
    
    public virtual void Send(string data)
    {
        if (SerialPort == null) throw new InvalidOperationException("SerialPort is not initialized.");
        if (!SerialPort.IsOpen) throw new InvalidOperationException("SerialPort is not open.");

        // The Wi-Fi command carries the SSID and password, so the whole line is masked in the
        // trace log.
        var loggedData = data.StartsWith("AT+WC=") ? "AT+WC=<redacted>" : data;
        Trace.WriteLine($"[{DateTimeOffset.Now:HH:mm:ss.fff}]TX:{Escaper.EscapeString(loggedData)}");
        // WriteLine appends SerialPort.NewLine, by default "\n", as the terminator.
        SerialPort.WriteLine(data);
    }

    /// <summary>
    /// Runs on the port's event thread. It reads all the bytes waiting (at least a 512-byte buffer)
    /// and accumulates text until the buffer ends with "\r\n". One event may therefore carry
    /// several reply lines.
    /// </summary>
    protected virtual async void OnDataReceived(object sender, SerialDataReceivedEventArgs args)
    {
        // Events can still arrive while or after the port closes, or after an earlier event has
        // already read their data; those are ignored.
        if (SerialPort is not { IsOpen: true, BytesToRead: > 0 }) return;

        byte[] buf;
        int len;
        try
        {
            // No further event comes for bytes left unread, so everything waiting is read now.
            buf = new byte[Math.Max(512, SerialPort.BytesToRead)];
            len = SerialPort.Read(buf, 0, buf.Length);
        }
        catch (Exception) when (SerialPort is not { IsOpen: true })
        {
            // The port closed while this event was reading.
            return;
        }
        var responsePart = Encoding.UTF8.GetString(buf, 0, len);
        CurrentResponse += responsePart;
        
        if (!CurrentResponse.EndsWith("\r\n")) return;
        // Copied and cleared before awaiting, so data from the next event starts a fresh buffer.
        var fullResponse = CurrentResponse;
        CurrentResponse = "";
        
        Trace.WriteLine($"[{DateTimeOffset.Now:HH:mm:ss.fff}]RX:{Escaper.EscapeString(fullResponse)}");

        await ProcessData(fullResponse);
    }
    
    /// <summary>
    /// Subclasses override this to parse replies; the base only raises DataReceived.
    /// </summary>
    protected virtual Task ProcessData(string response)
    {
        DataReceived?.Invoke(this, response);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Makes repeated Close or Dispose calls harmless.
        if (Disposed) return;
        
        // The finalizer path skips the port, since other managed objects may already be finalized.
        if (disposing)
            if (SerialPort != null)
            {
                SerialPort.DataReceived -= OnDataReceived;
                SerialPort.Close();
            }

        Disposed = true;
    }

    ~ObnoZaDevice()
    {
        Dispose(false);
    }
}
