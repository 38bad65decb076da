/*
 * A ControlExpression subtype that adds no members of its own.
 */
using System.Windows.Forms;
using Renci.SshNet;
            

namespace TallyConsoleApplication
{
    public class GlobalExpression : ControlExpression
    {
        public GlobalExpression():base()
        {
            
        }
        
    }
}
