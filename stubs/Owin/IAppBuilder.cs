// Stand-in for OWIN's application builder (package Owin, not available here): what a Startup class
// configures; the self-host reads it back.
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }
}
