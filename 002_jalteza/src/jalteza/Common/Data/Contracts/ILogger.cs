/*
 * Contract for recording an error with its source, reference, description and exception.
 */
using System;

namespace jalteza.Common.Data.Contracts
{
    internal interface ILogger
    {
        void LogError(string source, string reference, string description, Exception exception);
    }
}
