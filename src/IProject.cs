/*
 * Read-only view of the current project, as the ProjectHandler hands it to the views.
 */
using System.IO;

namespace Modbus2MBusConfig
{
    public interface IProject
    {
        string Title { get; }
        FileInfo XmlFile { get; }
        RootNode Root { get; }
        BaseNode CopiedNode { get; }
        BaseNode SelectedNode { get; }
        bool Saved { get; }
    }
}
