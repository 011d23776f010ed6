using System.CodeDom.Compiler;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
	partial class WordImageView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
