/*
 * Declares an empty, sealed marker attribute that carries no data.
 */
using System;

namespace Virtuosity
{
    /// <summary>
    /// Only classes accept it, and by default it cannot repeat.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DoNotVirtualizeAttribute : Attribute
    {
    }
}
