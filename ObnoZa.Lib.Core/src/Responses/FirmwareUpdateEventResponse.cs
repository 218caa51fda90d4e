/*
 * Carries the progress value from a firmware-update event.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class FirmwareUpdateEventResponse(double progress) : IResponse
{
    public double Progress => progress;
}
