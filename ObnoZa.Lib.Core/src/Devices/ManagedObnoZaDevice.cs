/*
 * Drives a serial-attached device through a single command queue. Callers build a command factory,
 * EnqueueCommandAndWait appends it under _commandSemaphore, and the ProcessCommands loop started
 * in the constructor sends one command at a time through ProcessCommand. Replies arrive through
 * ProcessData, which splits each received chunk into lines. Each line goes to the registered event
 * factories and to the AT response factory of the command in flight, held in
 * _currentAtCommandResFactory under _responseSemaphore. A factory's ResponseReceived completes the
 * caller's task, and a per-command timeout cancels it. Open starts a periodic check that disposes
 * the device once the port is no longer open.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Devices;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Commands;
using ObnoZa.Lib.Core.Responses;
using ObnoZa.Lib.Core.Responses.WiFi;
using ObnoZa.Lib.Core.Utils;
using Nito.AsyncEx;

namespace ObnoZa.Lib.Core.Devices;

public class ManagedObnoZaDevice : ObnoZaDevice
{
    /// <summary>
    /// Each AsyncLazy runs its query once, on first await, and gives every later await the same
    /// result, so these values are cached for the life of the object; the Get methods below query
    /// the device on every call.
    /// </summary>
    public AsyncLazy<string> Name { get; private set; }

    public AsyncLazy<string> Manufacturer { get; private set; }

    public AsyncLazy<string> Id { get; private set; }

    public AsyncLazy<Version> FirmwareVersion { get; private set; }

    public AsyncLazy<string> LocalhostAddress { get; private set; }

    public AsyncLazy<string> DriveName { get; private set; }

    /// <summary>
    /// Raised with true after a successful Open, and with false when the port check finds the port
    /// closed, just before disposal.
    /// </summary>
    public event EventHandler<bool>? ConnectionStateChanged;
    public event EventHandler<FileUploadProgress>? FileUploadProgress;
    /// <summary>
    /// Forwards the Progress of each firmware update event line matched by the factory registered
    /// in the constructor.
    /// </summary>
    public event EventHandler<double>? FirmwareUpdateProgress;

    /// <summary>
    /// Cancelled by Dispose(bool) to stop the port check started in Open.
    /// </summary>
    private readonly CancellationTokenSource _connectionCancellationTokenSource = new();

    /// <summary>
    /// Pending commands in send order, read and changed only while _commandSemaphore is held; the
    /// command being sent has already been removed from it.
    /// </summary>
    private readonly List<EnqueuedCommand> _commandQueue = new();
    private readonly CancellationTokenSource _commandProcessingCancellationTokenSource = new();
    private readonly SemaphoreSlim _commandSemaphore = new(1, 1);
    /// <summary>
    /// Guards _currentAtCommandResFactory and serializes ProcessData, so the pending factory is
    /// never swapped while a chunk is being matched.
    /// </summary>
    private readonly SemaphoreSlim _responseSemaphore = new(1, 1);
    /// <summary>
    /// Non-null only while the processing loop is parked on an empty queue; completing it wakes the
    /// loop.
    /// </summary>
    private TaskCompletionSource<object>? _newCommandCompletionSource;
    /// <summary>
    /// Factories for unsolicited event lines; ProcessData throws if any entry is not an
    /// IAtResponseFactory.
    /// </summary>
    public readonly List<IResponseFactory<IResponse>> EventResponseFactories = new();
    /// <summary>
    /// Factory of the AT command whose reply is awaited; ProcessData clears it once a simple
    /// factory takes its line or a composite one reports Completed.
    /// </summary>
    private IAtResponseFactory<IResponse>? _currentAtCommandResFactory;

    public ManagedObnoZaDevice()
    {
        // Firmware update progress comes as event lines, so its factory is registered once here
        // rather than per command.
        FirmwareUpdateEventResFactory firmwareUpdateEventResFactory = new();
        firmwareUpdateEventResFactory.ResponseReceived += OnFirmwareUpdateProgress;
        EventResponseFactories.Add(firmwareUpdateEventResFactory);

        // The loop runs on the thread pool for the life of the object and stops only when
        // Dispose(bool) cancels its token.
        _ = Task.Run(() => ProcessCommands(_commandProcessingCancellationTokenSource.Token));

        Name = new(async () =>
        {
            GetDeviceNameCmdFactory commandFactory = new();
            GetDeviceNameResponse response = (GetDeviceNameResponse)await EnqueueCommandAndWait(commandFactory);
            return response.Name;
        });
        Manufacturer = new(async () =>
        {
            GetManufacturerCmdFactory commandFactory = new();
            GetManufacturerResponse response = (GetManufacturerResponse)await EnqueueCommandAndWait(commandFactory);
            return response.Manufacturer;
        });
        Id = new(async () =>
        {
            GetDeviceIdCmdFactory commandFactory = new();
            GetDeviceIdResponse response = (GetDeviceIdResponse)await EnqueueCommandAndWait(commandFactory);
            return response.Id;
        });
        FirmwareVersion = new(async () =>
        {
            GetFirmwareVersionCmdFactory commandFactory = new();
            GetFirmwareVersionResponse response = (GetFirmwareVersionResponse)await EnqueueCommandAndWait(commandFactory);
            return response.Version;
        });
        LocalhostAddress = new(async () =>
        {
            GetLocalAddressCmdFactory commandFactory = new();
            GetLocalAddressResponse response = (GetLocalAddressResponse)await EnqueueCommandAndWait(commandFactory);
            return response.Address;
        });
        DriveName = new(async () =>
        {
            // The drive-name command needs the local address, so the first await of DriveName also
            // resolves LocalhostAddress, queuing the two commands in turn; later awaits reuse both
            // cached values.
            GetDriveNameCmdFactory commandFactory = new(await LocalhostAddress);
            GetDriveNameResponse response = (GetDriveNameResponse)await EnqueueCommandAndWait(commandFactory);
            return response.Drive;
        });
    }

    /// <summary>
    /// Polls the port at the given interval. When the port is no longer open, it raises
    /// ConnectionStateChanged with false and disposes the device. Dispose(bool) cancels this token,
    /// so the loop then ends at its next check or inside Task.Delay.
    /// </summary>
    private void ConnectionTask(int milliseconds, CancellationToken token)
    {
        _ = Task.Run(async () =>
        {
            while (!token.IsCancellationRequested)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), token);
                // A null port counts as disconnected, the same as a closed one.
                if (SerialPort is { IsOpen: true })
                    continue;

                ConnectionStateChanged?.Invoke(this, false);
                Dispose();
            }
        }, token);
    }

    /// <summary>
    /// Only a successful base.Open raises the connected event and starts the port check; on failure
    /// nothing is started.
    /// </summary>
    public override bool Open()
    {
        var res = base.Open();
        if (!res)
            return false;

        ConnectionStateChanged?.Invoke(this, true);

        // Start checking whether the device is still connected
        ConnectionTask(1000, _connectionCancellationTokenSource.Token);

        return res;
    }

    /// <summary>
    /// Queues a command and waits for its response. The completion source runs continuations
    /// asynchronously, so completing it from ProcessCommand or ProcessData, while their locks are
    /// held, does not run the caller's code inline there. The returned task faults or is cancelled
    /// when the command does, for example after its timeout.
    /// </summary>
    private async Task<IResponse?> EnqueueCommandAndWait(ICommandFactory commandFactory, TimeSpan timeout)
    {
        var taskCompletionSource =
            new TaskCompletionSource<IResponse?>(TaskCreationOptions.RunContinuationsAsynchronously);
        EnqueuedCommand? enqueuedCommand = null;
        await _commandSemaphore.WaitAsync();
        // A device that is being disposed sends nothing more, so the command is cancelled at once.
        if (_commandProcessingCancellationTokenSource.IsCancellationRequested)
            taskCompletionSource.TrySetCanceled();
        // A queued command of the same factory type takes the new factory, so only the newest
        // parameters are sent, once. Example: with A replaceable, queue [A(1), B] plus A(2)
        // becomes [A(2), B, placeholder], and both A callers receive the one reply.
        if (commandFactory.Replaceable)
        {
            enqueuedCommand = _commandQueue
                .FirstOrDefault(eQ => eQ.CommandFactory.GetType() == commandFactory.GetType());
        }

        if (enqueuedCommand is not null)
        {
            enqueuedCommand.CommandFactory = commandFactory;
            // The placeholder keeps this caller's place in order: its task completes with null
            // only when the loop reaches it, after any commands queued in between.
            _commandQueue.Add(new(new PlaceholderCmdFactory(), taskCompletionSource, timeout));
        }
        else
        {
            _commandQueue.Add(new(commandFactory, taskCompletionSource, timeout));
        }

        // Wakes the loop if it is parked on an empty queue.
        if (_newCommandCompletionSource is not null)
        {
            _newCommandCompletionSource.TrySetResult(null);
        }

        // Released before waiting, so the loop can take the command.
        _commandSemaphore.Release();

        IResponse? res;
        // The result comes from the replaced command, but the method also waits for its own
        // placeholder, so it returns only after the commands queued ahead of that placeholder have
        // been processed.
        if (enqueuedCommand is not null)
        {
            res = await enqueuedCommand.CompletionSource.Task;
            await taskCompletionSource.Task;
        }
        else
        {
            res = await taskCompletionSource.Task;
        }
        return res;
    }

    /// <summary>
    /// The default timeout of three seconds covers the whole exchange of one command.
    /// </summary>
    private async Task<IResponse?> EnqueueCommandAndWait(ICommandFactory commandFactory)
    {
        return await EnqueueCommandAndWait(commandFactory, TimeSpan.FromSeconds(3));
    }

    /// <summary>
    /// Takes commands from the front of the queue and awaits each exchange before the next, so at
    /// most one command is in flight. If the token is cancelled while waiting for the lock,
    /// WaitAsync throws and the loop's task ends.
    /// </summary>
    private async Task ProcessCommands(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            await _commandSemaphore.WaitAsync(cancellationToken);

            if (_commandQueue.Count == 0)
            {
                // The waiter is created under the lock, and EnqueueCommandAndWait checks it under
                // the same lock, so a new command either finds and completes it or is already
                // queued before the loop looks again.
                _newCommandCompletionSource ??= new();
                _commandSemaphore.Release();
                await _newCommandCompletionSource.Task;

                await _commandSemaphore.WaitAsync(cancellationToken);
                // Cleared under the lock, so the next empty queue gets a fresh waiter instead of
                // one that is already complete.
                _newCommandCompletionSource = null;
            }

            // After a wake-up from Dispose the token is cancelled, so the lock is released and the
            // loop leaves at the while check without sending anything.
            if (cancellationToken.IsCancellationRequested || _commandQueue.Count == 0)
            {
                _commandSemaphore.Release();
                continue;
            }

            var enqueuedCommand = _commandQueue[0];
            _commandQueue.RemoveAt(0);

            // The lock is dropped before the exchange, so callers can keep queuing while a command
            // is sent.
            _commandSemaphore.Release();
            await ProcessCommand(enqueuedCommand);
        }
    }

    /// <summary>
    /// Sends one command and settles its caller's task. Placeholders complete with null at once,
    /// answerable commands wait for their response factory, and others complete once sent. The
    /// exchange is then padded to at least 20 ms: an exchange of 7 ms is followed by a 13 ms delay,
    /// and one of 25 ms by none.
    /// </summary>
    private async Task ProcessCommand(EnqueuedCommand enqueuedCommand)
    {
        if (enqueuedCommand.CommandFactory is PlaceholderCmdFactory)
        {
            enqueuedCommand.CompletionSource.TrySetResult(null);
            return;
        }

        var watch = Stopwatch.StartNew();

        // The timeout covers the whole exchange, including waiting for the response lock. When it
        // fires, the caller's task is cancelled, and the awaiting line below throws; the catch
        // leaves it cancelled. Any other failure of the command ends the caller's task with it.
        using var cancellationTokenSource = new CancellationTokenSource(enqueuedCommand.Timeout);
        var registration = cancellationTokenSource.Token.Register(
            () => enqueuedCommand.CompletionSource.TrySetCanceled());

        IResponseFactory<IResponse>? responseFactory = null;
        Action<IResponse?>? responseHandler = null;
        if (enqueuedCommand.CommandFactory is IAnswerableCommandFactory answerableCommandFactory)
        {
            responseFactory = answerableCommandFactory.CreateResponseFactory();

            // An AT reply is matched by ProcessData, so its factory is published under the
            // response lock before the command goes out.
            if (responseFactory is IAtResponseFactory<IResponse> atResponseFactory)
            {
                await _responseSemaphore.WaitAsync(cancellationTokenSource.Token);
                _currentAtCommandResFactory = atResponseFactory;
                _responseSemaphore.Release();
            }

            // The handler detaches itself on the first response, so the caller's task is completed
            // from here only once.
            responseHandler = response =>
            {
                responseFactory.ResponseReceived -= responseHandler;
                enqueuedCommand.CompletionSource.TrySetResult(response);
            };
            // Subscribed before Execute, so a reply arriving right after sending is not missed.
            responseFactory.ResponseReceived += responseHandler;
        }

        var command = enqueuedCommand.CommandFactory.CreateCommand();
        try
        {
            await command.Execute(this);

            if (enqueuedCommand.CommandFactory is IAnswerableCommandFactory)
            {
                await enqueuedCommand.CompletionSource.Task;
            }
            else
                enqueuedCommand.CompletionSource.TrySetResult(null);
        }
        catch (Exception e)
        {
            // The exception is logged and passed on; TrySetException has no effect when the task
            // has already ended.
            Console.WriteLine(e);
            enqueuedCommand.CompletionSource.TrySetException(e);
        }

        // Disposing the registration keeps a later timeout from touching the finished task, and
        // the handler is detached in case no response came.
        registration.Dispose();
        if (responseFactory is not null)
            responseFactory.ResponseReceived -= responseHandler;

        watch.Stop();
        if (watch.ElapsedMilliseconds < 20)
            await Task.Delay(20 - (int)watch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Runs for each received chunk after the base processing. An event line is offered to the
    /// event factories, and then every line, event or not, is offered to the pending AT factory.
    /// Example: the chunk "X\r\n\r\nY\r\n" gives the lines X and Y, with the empty entry dropped.
    /// </summary>
    protected override async Task ProcessData(string res)
    {
        await base.ProcessData(res);

        // Holding the response lock for the whole chunk keeps ProcessCommand from installing a new
        // factory midway; the finally releases it even when the event factory check throws.
        await _responseSemaphore.WaitAsync();
        try
        {
            var responses = res.Split(["\r\n"], StringSplitOptions.RemoveEmptyEntries);
            foreach (var response in responses)
            {
                var responseParts = ResponseParts.ParseResponse(response);
                if (responseParts.IsEvent)
                {
                    // Every matching event factory gets the line, not just the first one.
                    foreach (var responseFactory in EventResponseFactories)
                    {
                        if (responseFactory is not IAtResponseFactory<IResponse> atResponseFactory)
                            throw new InvalidOperationException(
                                "An event response factory in list is not an IAtResponseFactory.");

                        if (!atResponseFactory.MatchesIdentifier(responseParts.Identifier))
                            continue;

                        atResponseFactory.ProcessResponse(responseParts.Parameters);
                    }
                }

                var currentResponseFactory = _currentAtCommandResFactory;
                switch (currentResponseFactory)
                {
                    case null:
                        // With no pending command, the rest of the lines in this chunk are only
                        // offered to the event factories.
                        continue;
                    case ICompositeAtResponseFactory<IResponse> compositeResponseFactory:
                    {
                        // A composite factory that has already finished is cleared. The line that
                        // revealed this is not processed, and the remaining lines in the chunk are
                        // only offered to the event factories.
                        if (compositeResponseFactory.Completed)
                        {
                            _currentAtCommandResFactory = null;
                            continue;
                        }

                        // Lines the composite factory does not expect are skipped, leaving it
                        // pending.
                        if (!compositeResponseFactory.ExpectingResponse(responseParts.Identifier))
                            continue;

                        compositeResponseFactory.ProcessSubResponse(responseParts.Identifier, responseParts.Parameters);
                        // Leaving the switch moves on to the next line with the composite still
                        // installed, so it can take more sub-responses.
                        break;
                    }
                    // A non-matching line leaves the simple factory pending for later lines or
                    // chunks.
                    case not null when !currentResponseFactory.MatchesIdentifier(responseParts.Identifier):
                        continue;
                    // A simple factory takes exactly one matching line and is then cleared. Any
                    // later lines in the same chunk are only offered to the event factories.
                    case not null:
                        currentResponseFactory.ProcessResponse(responseParts.Parameters);
                        _currentAtCommandResFactory = null;
                        continue;
                }
            }
        }
        finally
        {
            _responseSemaphore.Release();
        }
    }

    private void OnFirmwareUpdateProgress(FirmwareUpdateEventResponse firmwareUpdateEventResponse)
    {
        FirmwareUpdateProgress?.Invoke(this, firmwareUpdateEventResponse.Progress);
    }

    /// <summary>
    /// Unlike the Name property, each call sends the query again and returns the fresh value.
    /// </summary>
    public async Task<string> GetName()
    {
        GetDeviceNameCmdFactory commandFactory = new();
        GetDeviceNameResponse response = (GetDeviceNameResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Name;
    }

    public async Task<string> GetManufacturer()
    {
        GetManufacturerCmdFactory commandFactory = new();
        GetManufacturerResponse response = (GetManufacturerResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Manufacturer;
    }

    public async Task<string> GetId()
    {
        GetDeviceIdCmdFactory commandFactory = new();
        GetDeviceIdResponse response = (GetDeviceIdResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Id;
    }

    public async Task<Version> GetFirmwareVersion()
    {
        GetFirmwareVersionCmdFactory commandFactory = new();
        GetFirmwareVersionResponse response =
            (GetFirmwareVersionResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Version;
    }

    /// <summary>
    /// Blocks the calling thread until the reply arrives or the timeout fires; a failed or
    /// cancelled command surfaces through Result as an AggregateException.
    /// </summary>
    public Dictionary<string, long> GetPictureList()
    {
        GetPictureListCmdFactory commandFactory = new();
        GetPictureListResponse response = (GetPictureListResponse)EnqueueCommandAndWait(commandFactory).Result;
        return response.Pictures;
    }

    public async Task<Dictionary<string, long>> GetFileList()
    {
        GetFileListCmdFactory commandFactory = new();
        GetFileListResponse response = (GetFileListResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Files;
    }

    /// <summary>
    /// Sends the same file-list command as GetFileList and returns its Directories instead of its
    /// Files.
    /// </summary>
    public IEnumerable<string> GetDirectoryList()
    {
        GetFileListCmdFactory commandFactory = new();
        GetFileListResponse response = (GetFileListResponse)EnqueueCommandAndWait(commandFactory).Result;
        return response.Directories;
    }

    /// <summary>
    /// Queries on each call, unlike the cached LocalhostAddress property.
    /// </summary>
    public string GetLocalhostAddress()
    {
        GetLocalAddressCmdFactory commandFactory = new();
        GetLocalAddressResponse response = (GetLocalAddressResponse)EnqueueCommandAndWait(commandFactory).Result;
        return response.Address;
    }

    public async Task<long> GetFreeStorageSpace()
    {
        GetFreeSpaceCmdFactory commandFactory = new();
        GetFreeSpaceResponse response = (GetFreeSpaceResponse)await EnqueueCommandAndWait(commandFactory);
        return response.FreeSpace;
    }

    public async Task<long> GetTotalStorageSpace()
    {
        GetTotalSpaceCmdFactory commandFactory = new();
        GetTotalSpaceResponse response = (GetTotalSpaceResponse)await EnqueueCommandAndWait(commandFactory);
        return response.TotalSpace;
    }

    public async Task SetSolidColor(SolidColor solidColor)
    {
        SetSolidColorCmdFactory commandFactory = new(solidColor);
        await EnqueueCommandAndWait(commandFactory);
    }

    public async Task<SolidColor> GetSolidColor()
    {
        GetSolidColorCmdFactory commandFactory = new();
        GetSolidColorResponse response = (GetSolidColorResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Color;
    }

    public async Task SetPattern(IEnumerable<PatternLine> patternLines)
    {
        SetCustomPatternCmdFactory commandFactory = new(patternLines);
        await EnqueueCommandAndWait(commandFactory);
    }

    public async Task<IEnumerable<PatternLine>> GetPattern()
    {
        GetCustomPatternCmdFactory commandFactory = new();
        GetCustomPatternResponse response = (GetCustomPatternResponse)await EnqueueCommandAndWait(commandFactory);
        return response.PatternLines;
    }

    public async Task SetDisplayBrightness(int brightness)
    {
        SetDisplayBrightnessCmdFactory commandFactory = new(brightness);
        await EnqueueCommandAndWait(commandFactory);
    }

    public async Task<int> GetDisplayBrightness()
    {
        GetDisplayBrightnessCmdFactory commandFactory = new();
        GetDisplayBrightnessResponse response =
            (GetDisplayBrightnessResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Brightness;
    }

    /// <summary>
    /// Blocks on Wait, and any response to the set command is discarded.
    /// </summary>
    public void SetShowAfterDrop(bool enabled)
    {
        SetShowAfterDropCmdFactory commandFactory = new(enabled);
        EnqueueCommandAndWait(commandFactory).Wait();
    }

    public bool GetShowAfterDrop()
    {
        GetShowAfterDropCmdFactory commandFactory = new();
        GetShowAfterDropResponse response = (GetShowAfterDropResponse)EnqueueCommandAndWait(commandFactory).Result;
        return response.Enabled;
    }

    public void SetAllowWebFileServer(bool enabled)
    {
        SetAllowWebFileServerCmdFactory commandFactory = new(enabled);
        EnqueueCommandAndWait(commandFactory).Wait();
    }

    public bool GetAllowWebFileServer()
    {
        GetAllowWebFileServerCmdFactory commandFactory = new();
        GetAllowWebFileServerResponse response =
            (GetAllowWebFileServerResponse)EnqueueCommandAndWait(commandFactory).Result;
        return response.Enabled;
    }

    public void SetAllowMassStorage(bool enabled)
    {
        SetAllowMassStorageCmdFactory commandFactory = new(enabled);
        EnqueueCommandAndWait(commandFactory).Wait();
    }

    public bool GetAllowMassStorage()
    {
        GetAllowMassStorageCmdFactory commandFactory = new();
        GetAllowMassStorageResponse response =
            (GetAllowMassStorageResponse)EnqueueCommandAndWait(commandFactory).Result;
        return response.Enabled;
    }

    public void SetWiFiConfig(string ssid, string password)
    {
        SetWiFiConfigCmdFactory commandFactory = new(ssid, password);
        EnqueueCommandAndWait(commandFactory).Wait();
    }

    /// <summary>
    /// Returns only the SSID from the reply.
    /// </summary>
    public string GetWiFiConfig()
    {
        GetWiFiConfigCmdFactory commandFactory = new();
        GetWiFiConfigResponse response = (GetWiFiConfigResponse)EnqueueCommandAndWait(commandFactory).Result;
        return response.Ssid;
    }

    public async Task ShowPicture(string fileName)
    {
        ShowPictureCmdFactory commandFactory = new(fileName);
        await EnqueueCommandAndWait(commandFactory);
    }

    public async Task PlayPattern(int repeatCount)
    {
        PlayPatternCmdFactory commandFactory = new(repeatCount);
        await EnqueueCommandAndWait(commandFactory);
    }

    /// <summary>
    /// Awaiting DriveName first makes sure the address and drive-name queries have completed once
    /// before the file command is queued; later calls find them cached.
    /// </summary>
    public async Task<MemoryStream> GetFile(string fileName)
    {
        await DriveName;
        GetFileCmdFactory commandFactory = new(fileName);
        GetFileResponse response = (GetFileResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Data;
    }

    public async Task UploadFile(string fileName, Stream data)
    {
        await DriveName;
        UploadFileCmdFactory commandFactory = new(fileName, data);
        commandFactory.Progress += OnUploadFileCmdProgressUpdate;
        // Uploads get a 60-second timeout in place of the default three seconds.
        await EnqueueCommandAndWait(commandFactory, TimeSpan.FromSeconds(60));
    }

    /// <summary>
    /// Forwards upload progress and detaches itself once progress is within 0.0005 of 100, so
    /// 99.9996 counts as done while 99.999 does not.
    /// </summary>
    private void OnUploadFileCmdProgressUpdate(object? sender, FileUploadProgress e)
    {
        if (sender is null)
            return;

        FileUploadProgress?.Invoke(this, e);

        if (Math.Abs(e.Progress - 100) < 0.0005)
        {
            ((UploadFileCmdFactory)sender).Progress -= OnUploadFileCmdProgressUpdate;
        }
    }

    public async Task<bool> FileExists(string fileName)
    {
        await DriveName;
        CheckFileExistsCmdFactory commandFactory = new(fileName);
        var response = (CheckFileExistsResponse)await EnqueueCommandAndWait(commandFactory);
        return response.Exists;
    }

    public async Task DeleteFile(string fileName)
    {
        await DriveName;
        DeleteFileCmdFactory commandFactory = new(fileName);
        await EnqueueCommandAndWait(commandFactory);
    }

    public async Task Restart()
    {
        RestartDeviceCmdFactory commandFactory = new();
        await EnqueueCommandAndWait(commandFactory);
    }

    public async Task FormatDisk()
    {
        FormatDiskCmdFactory commandFactory = new();
        await EnqueueCommandAndWait(commandFactory);
    }

    public async Task ActivateFileStorageScan()
    {
        ActivateStorageScanCmdFactory commandFactory = new();
        await EnqueueCommandAndWait(commandFactory);
    }

    public async Task SetAllowAutoStorageScan(bool enabled)
    {
        SetAllowAutoScanCmdFactory commandFactory = new(enabled);
        await EnqueueCommandAndWait(commandFactory);
    }

    /// <summary>
    /// Runs its teardown once, guarded by Disposed. The port check and the command loop are
    /// cancelled first, so the loop takes no further command once it next checks its token.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (Disposed)
            return;

        if (disposing)
        {
            _connectionCancellationTokenSource.Cancel();

            _commandProcessingCancellationTokenSource.Cancel();

            // Completing the waiter under the command lock releases a loop that is parked on an
            // empty queue, so it can observe the cancellation and exit. The commands still queued
            // are never sent, so their callers are cancelled.
            _commandSemaphore.Wait();
            _newCommandCompletionSource?.TrySetResult(null);
            _commandQueue.ForEach(eQ => eQ.CompletionSource.TrySetCanceled());
            _commandSemaphore.Release();

            if (SerialPort is not null)
            {
                // The handler is detached before Close, so no further data reaches ProcessData; an
                // IOException from Close is ignored.
                SerialPort.DataReceived -= OnDataReceived;
                try
                {
                    SerialPort.Close();
                }
                catch (IOException)
                {
                }
            }
        }

        // Set even when disposing is false, so any later call returns at once.
        Disposed = true;
    }
}
