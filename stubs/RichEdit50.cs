// Local replacement for an outside control: the program's RichEdit 5.0 text box, which loads
// msftedit.dll ("RICHEDIT50W"), a Windows library that is not available under Mono. The program
// uses it off screen only, to convert between RTF and plain text (Text, Rtf, Font, Multiline),
// which the standard RichTextBox does.
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class RichEdit50 : RichTextBox
    {
    }
}
