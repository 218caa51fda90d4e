/*
 * Builds a ReceiveFileInfoResponse from the three parameters of a "+FL" line: name, entry kind and
 * a long value.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class ReceiveFileInfoResFactory : AtResponseFactory<ReceiveFileInfoResponse>
    {
        public override string Identifier => "+FL";

        public override void ProcessResponse(string[] parameters)
        {
            // Only the exact lowercase "file" maps to FileType.File; any other text, including
            // "File", maps to Directory. The third parameter throws if it is not an Int64.
            ReceiveFileInfoResponse response =
                new ReceiveFileInfoResponse(parameters[0], parameters[1] == "file" ? FileType.File : FileType.Directory,
                    Convert.ToInt64(parameters[2]));
            OnResponseReceived(response);
        }
    }
}
