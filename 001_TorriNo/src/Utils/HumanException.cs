/*
 * Exception type that only passes its message to the base constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System;

namespace TorriNo.Utils
{
    [ExcludeFromCodeCoverage]
    public class HumanException : Exception
    {
        public HumanException(string message) : base(message) { }
    }
}
