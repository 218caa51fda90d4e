/*
 * Checks the library's reply rules without a serial port. It covers how ResponseParts parses
 * single lines, the text AtCommand.Prepare builds, and how the multi-line reply factories collect
 * lines fed through the local Feed helper. A ManagedObnoZaDevice subclass also checks how
 * firmware-progress events are raised from raw reads.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Devices;
using ObnoZa.Lib.Core.Responses;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Tests.Library;

public class ReplyRulesTests
{
    [Fact]
    public void RegularReplySplitsAtTheFirstColonOnly()
    {
        // Only the first colon separates the identifier, and the rest is split at commas, so
        // "my:net" keeps its colon.
        var parts = ResponseParts.ParseResponse("+WC:my:net,pass");
        Assert.False(parts.IsEvent);
        Assert.Equal("+WC", parts.Identifier);
        Assert.Equal(["my:net", "pass"], parts.Parameters);

        var ok = ResponseParts.ParseResponse("OK");
        Assert.Equal("OK", ok.Identifier);
        Assert.Empty(ok.Parameters);
    }

    [Fact]
    public void EventKeepsItsFirstFieldAsIdentifierAndFailsWhenMalformed()
    {
        // For +evn lines the first comma field after the colon becomes the identifier, and a line
        // with no colon or no comma throws.
        var parts = ResponseParts.ParseResponse("+evn:FU,42%");
        Assert.True(parts.IsEvent);
        Assert.Equal("FU", parts.Identifier);
        Assert.Equal(["42%"], parts.Parameters);

        Assert.Throws<InvalidOperationException>(() => ResponseParts.ParseResponse("+evn:FU"));
        Assert.Throws<InvalidOperationException>(() => ResponseParts.ParseResponse("+evn"));
    }

    [Fact]
    public void PrepareBuildsCommandAndAdditionalPart()
    {
        Assert.Equal("AT+GDN", AtCommand.Prepare("GDN").Data);
        Assert.Equal("AT+SC=3,FF0000", AtCommand.Prepare("SC", ["3", "FF0000"]).Data);
        // With the third argument true the text gets no AT prefix and uses a colon instead of an
        // equals sign.
        Assert.Equal("+CP:3,FF0000,10,200", AtCommand.Prepare("CP", ["3", "FF0000", "10", "200"], true).Data);
    }

    [Fact]
    public void FileListCollectsFilesAndDirectoriesUntilOk()
    {
        var factory = new GetFileListResFactory();
        GetFileListResponse? response = null;
        factory.ResponseReceived += r => response = r;

        Feed(factory, "+FL:a.png,file,12", "+FL:photos,dir,0");
        // The factory reports nothing until OK arrives, and OK also marks it as completed.
        Assert.Null(response);
        Feed(factory, "OK");

        Assert.NotNull(response);
        Assert.Equal(new Dictionary<string, long> { ["a.png"] = 12 }, response.Files);
        Assert.Equal(["photos"], response.Directories);
        Assert.True(factory.Completed);
    }

    [Fact]
    public void DeleteFileFailsWhenOkComesWithoutItsInfoLine()
    {
        var factory = new DeleteFileResFactory();
        // OK alone, without the info line that should come before it, throws.
        Assert.Throws<InvalidOperationException>(() => Feed(factory, "OK"));
    }

    [Fact]
    public async Task EveryEventOfOneReadIsRaisedWithNoCommandPendingOrAfterAReply()
    {
        using var device = new ReadFeeder();
        var progress = new List<double>();
        device.FirmwareUpdateProgress += (_, value) => progress.Add(value);

        // Two events in one read with no command pending must both be raised.
        await device.Feed("+evn:FU,90%\r\n+evn:FU,100%\r\n");
        // The next Send is answered with OK and an event in the same read, and the event after the
        // reply must still be raised.
        device.Reply = "OK\r\n+evn:FU,10%\r\n";
        await device.ActivateFileStorageScan();
        device.Reply = "+FL:a.txt,file,1\r\nOK\r\n";
        await device.GetFileList();
        await device.Feed("+evn:FU,20%\r\n+evn:FU,30%\r\n");

        // The percentages become fractions, in the order in which they were read.
        Assert.Equal([0.9, 1.0, 0.1, 0.2, 0.3], progress);
    }

    private class ReadFeeder : ManagedObnoZaDevice
    {
        public string Reply = "";

        public Task Feed(string read) => ProcessData(read);

        /// <summary>
        /// The device's reply to anything sent, read in one piece.
        /// </summary>
        public override void Send(string data) => _ = ProcessData(Reply);
    }

    /// <summary>
    /// Mimics the read loop: a line is passed on only when the factory says it expects that
    /// identifier.
    /// </summary>
    private static void Feed<T>(ICompositeAtResponseFactory<T> factory, params string[] lines)
    {
        foreach (var line in lines)
        {
            var parts = ResponseParts.ParseResponse(line);
            if (factory.ExpectingResponse(parts.Identifier))
                factory.ProcessSubResponse(parts.Identifier, parts.Parameters);
        }
    }
}
