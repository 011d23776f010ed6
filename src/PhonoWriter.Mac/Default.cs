/*
 * Gives the Mac project its own type deriving from the shared spy-service process Default, adding
 * nothing to it.
 */
using AppKit;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Shared.Classes;
using Jalmebex.PhonoWriter.Shared.Services.SpyService.Processes;

namespace Jalmebex.PhonoWriter.Mac
{
    public class Default : Shared.Services.SpyService.Processes.Default
    {
    }
}
