using System.CodeDom.Compiler;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
    partial class NSViewFirstMouse
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
