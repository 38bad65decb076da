using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using TallyConsoleApplication.SSH_handler;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
  /// <summary>
  /// Count is set apart from the list, so it has to be kept in step by hand whenever items are
  /// added or removed.
  /// </summary>
  internal class ResourceTable                                      // Store an active list of resources in the Control Session File
  {
    public int Count;
    public List<ResourceItem> resourceTableList;

    public ResourceTable()
    {                                                              // Initial empty table
      resourceTableList = new List<ResourceItem>();
      Count = 0;
    }
  }
}
