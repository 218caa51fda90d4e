/*
 * Carries a device reply saying whether a requested file exists.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class CheckFileExistsResponse(bool exists) : IResponse
{
    public bool Exists => exists;
}
