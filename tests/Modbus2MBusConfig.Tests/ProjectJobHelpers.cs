/*
 * What ProjectHandler needs to run here as MainWindow joins it: the two WPF stand-ins handed to the
 * runtime, a main window that records what the handler tells it, and views that keep only what
 * they were last given to show.
 */
using System;
using System.Collections.Generic;
using Xunit;

// The message box stand-in keeps what it was shown in static members.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Modbus2MBusConfig.Tests
{
    internal static class WpfStandIns
    {
        static WpfStandIns()
        {
            // Mono has no PresentationFramework or PresentationCore; this assembly holds the
            // MessageBox and BitmapImage stand-ins.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                e.Name.StartsWith("PresentationFramework,") || e.Name.StartsWith("PresentationCore,") ? typeof(WpfStandIns).Assembly : null;
            // WPF registers the scheme of the nodes' image addresses; System.Uri refuses it before.
            if (!UriParser.IsKnownScheme("pack"))
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
        }

        public static void Use()
        {
        }
    }

    internal class RecordingMainWindow : IMainWindow
    {
        public RecordingMainWindow(Configuration configuration)
        {
            Configuration = configuration;
        }

        public Configuration Configuration { get; }

        public List<string> StatusMessages { get; } = new List<string>();

        public bool TitleSaysUnsaved { get; private set; }

        public void NotifyProjectSaved() { TitleSaysUnsaved = false; }
        public void NotifyProjectUnsaved() { TitleSaysUnsaved = true; }
        public void ShowStatusMessage(string message) { StatusMessages.Add(message); }

        public void ResetGUI() { }
        public void EnableSaveButtons() { }
        public void EnableNodeButtons(BaseNode node) { }
        public void EnableEditMenuButtons(bool cut, bool copy, bool paste) { }
        public void EnableEditMenuButtons(BaseNode node) { }
        public void EnableProjectMenuButtons(BaseNode node) { }
        public void SetListViewContent(BranchNode node) { }
        public void SetBasicPropertyViewContent(BranchNode node) { }
        public void ClearBasicPropertyViewContent() { }
        public void DisplayCopiedNode(BaseNode node) { }
    }

    internal class QuietView : IGUIView
    {
        public object Shown { get; private set; }

        public void Init() { }
        public void Reset() { Shown = null; }
        public void Update(object obj = null) { Shown = obj; }
        public void Reload() { }
        public void Default() { }
        public void Unselect() { }
    }
}
