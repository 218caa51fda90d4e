/*
 * Carries a dictionary that maps each picture name to a long value; the caller's dictionary
 * instance is stored as passed.
 */
using System.Collections.Generic;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetPictureListResponse : IResponse
    {
        public GetPictureListResponse(Dictionary<string, long> pictures) => Pictures = pictures;

        public Dictionary<string, long> Pictures { get; }
    }
}
