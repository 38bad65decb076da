/*
 * Declares an empty Tsitest class with only a parameterless constructor and no state.
 */
using System.Net.Sockets;
using System.Windows.Forms;
using TallyConsoleApplication;
using System.Security.AccessControl;
using Newtonsoft.Json;
using TallyConsoleApplication.SSH_handler;
using System.Security.Principal;

namespace TallyConsoleApplication
{
  class Tsitest
  {
    public Tsitest()
    {

    }
  }
}
