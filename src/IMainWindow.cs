/*
 * The part of the main window that the ProjectHandler drives: its settings, its buttons and menus,
 * its status bar and the views it hosts for the selected node.
 */
namespace Modbus2MBusConfig
{
    public interface IMainWindow
    {
        Configuration Configuration { get; }
        void ResetGUI();
        void NotifyProjectSaved();
        void NotifyProjectUnsaved();
        void EnableSaveButtons();
        void ShowStatusMessage(string message);
        void EnableNodeButtons(BaseNode node);
        void EnableEditMenuButtons(bool cut, bool copy, bool paste);
        void EnableEditMenuButtons(BaseNode node);
        void EnableProjectMenuButtons(BaseNode node);
        void SetListViewContent(BranchNode node);
        void SetBasicPropertyViewContent(BranchNode node);
        void ClearBasicPropertyViewContent();
        void DisplayCopiedNode(BaseNode node);
    }
}
