/*
 * Sends "AT+WC=ssid,password" to set the device's network credentials and handles the reply with a
 * new OkResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

/// <summary>
/// Its command starts with "AT+WC=", the prefix ObnoZaDevice.Send masks in the trace log.
/// </summary>
public class SetWiFiConfigCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "WC";

    private string Ssid { get; }
    
    private string Password { get; }

    /// <summary>
    /// Rejects an SSID or a password longer than 32 characters, so a length of exactly 32 is
    /// accepted. A null argument throws when its Length is read, before anything is stored.
    /// </summary>
    public SetWiFiConfigCmdFactory(string ssid, string password)
    {
        if (ssid.Length > 32) throw new ArgumentOutOfRangeException(nameof(ssid),
            "The length of the SSID cannot be longer than 32 characters");
        if (password.Length > 32) throw new ArgumentOutOfRangeException(nameof(password),
            "The length of the password cannot be longer than 32 characters");
        Ssid = ssid;
        Password = password;
    }

    public override ICommand CreateCommand()
    {
        // The values are joined by a comma exactly as given, so ssid "a" and password "b" produce
        // "AT+WC=a,b".
        return AtCommand.Prepare(Identifier, [Ssid, Password]);
    }

    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new OkResFactory();
    }
}
