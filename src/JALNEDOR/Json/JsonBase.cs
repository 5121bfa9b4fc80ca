/*
 * These are the common reply fields. JsonController requires eof to be true and error to be empty
 * before it reports success.
 */
using System;

namespace JALNEDOR.Json
{
    [Serializable]
    public class JsonBase
    {
        public bool eof;
        public string error;
        public string serverDateTime;
    }
}
