using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Piigab.Wpf.Localization;
using Xunit;

namespace Modbus2MBusConfig.Tests
{
    public class ProjectJobTests : IDisposable
    {
        /// <summary>
        /// These base names are what the tests assign to a device's Base. Under Plc, register 0 is
        /// refused and 65536 is accepted; under the protocol base it is the other way round.
        /// </summary>
        private static readonly string Plc = "1 PLC";
        private static readonly string ProtocolBase = "0 Protocol";

        /// <summary>
        /// The random folder name keeps the files of different tests apart.
        /// </summary>
        private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        private readonly ProjectHandler handler = new ProjectHandler();
        private readonly RecordingMainWindow window;
        private readonly QuietView channelList = new QuietView();

        /// <summary>
        /// Touching WpfStandIns runs its static constructor first. That registers the assembly
        /// redirect and the pack scheme before any node creates its image.
        /// </summary>
        static ProjectJobTests()
        {
            WpfStandIns.Use();
        }

        /// <summary>
        /// The settings file is created before Configuration reads it.
        /// </summary>
        public ProjectJobTests()
        {
            // As MainWindow.InitializeApplication: settings, language, the ini tables, the views.
            FileInfo settings = Temp("ConfigurationFile.xml");
            Configuration.InsertDefaultContent(settings);
            window = new RecordingMainWindow(new Configuration(settings));
            ResourceLanguageHandler.InitLanguageHandler("English (English)");
            // The ini file is read from the test output directory, and its tables are stored in
            // the static lists the properties and converters read.
            IniFile ini = new IniFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MBusConf.ini"));
            DeviceProperties.Mediums = ini.ReadSection("MEDIA_VARIABLE");
            ObjectProperties.VIFs = ini.ReadSection("VIF");
            ObjectProperties.VifFBs = ini.ReadSection("VIFE_FB");
            ObjectProperties.VifFDs = ini.ReadSection("VIFE_FD");
            // The channel list view is kept in a field so a removal test can check what it was
            // last given.
            handler.SetGuiViews(window, new QuietView(), channelList, new QuietView(), new QuietView(),
                new QuietView(), new QuietView(), new QuietView(), new QuietView());
            MessageBox.Text = null;
            MessageBox.Caption = null;
            // None is the answer a test gets unless it sets one.
            MessageBox.Answer = MessageBoxResult.None;
            // NewProject comes last, once the views it reports to are in place.
            handler.NewProject();
        }

        public void Dispose()
        {
            folder.Delete(true);
        }

        private FileInfo Temp(string name)
        {
            return new FileInfo(Path.Combine(folder.FullName, name));
        }

        private ChannelNode Channel
        {
            get { return handler.Project.Root.ChannelNode; }
        }

        /// <summary>
        /// Taking the last branch assumes AddNode appends the new device at the end of the channel.
        /// </summary>
        private DeviceNode AddDevice()
        {
            handler.AddNode(Channel);
            return (DeviceNode)Channel.Branches.Last();
        }

        /// <summary>
        /// Adding to a device places the object under its telegram node, not under the device
        /// itself.
        /// </summary>
        private ObjectNode AddObject(DeviceNode device)
        {
            handler.AddNode(device);
            return (ObjectNode)device.TelegramNode.Branches.Last();
        }

        private static DeviceProperties Device(DeviceNode node)
        {
            return (DeviceProperties)node.Properties;
        }

        private static ObjectProperties Object(BranchNode node)
        {
            return (ObjectProperties)node.Properties;
        }

        private static string[] Headers(BranchNode node)
        {
            return node.Branches.Select(branch => branch.Header).ToArray();
        }

        private static int[] Ids(DeviceNode device)
        {
            return device.TelegramNode.Branches.Select(obj => (int)Object(obj).ObjectId).ToArray();
        }

        private static string Text(int id)
        {
            // The text for a resource id in the language set by the constructor.
            return ResourceLanguageHandler.getValue(id);
        }

        [Fact]
        public void NewProjectAndAddNameAndNumberTheNodes()
        {
            DeviceNode first = AddDevice();
            DeviceNode second = AddDevice();
            // AddNode without an argument works on the current selection. Here a selected device,
            // a selected telegram and a selected list object each receive one new object.
            handler.TreeNodeSelected(first);
            handler.AddNode();
            handler.TreeNodeSelected(first.TelegramNode);
            handler.AddNode();
            handler.ListNodeSelected(first.TelegramNode.Branches[0]);
            handler.AddNode();

            // Headers count from 1, but DeviceID counts from 0.
            Assert.Equal(new[] { "Device_1", "Device_2" }, Headers(Channel));
            Assert.Equal(new[] { 0, 1 }, new[] { (int)first.DeviceID, (int)second.DeviceID });
            Assert.Equal(new[] { "Object_1", "Object_2", "Object_3" }, Headers(first.TelegramNode));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(first));
            // One message from NewProject, then one per device, then one per object, in call
            // order.
            Assert.Equal(new[] { Text(2400), Text(2404), Text(2404), Text(2406), Text(2406), Text(2406) }, window.StatusMessages);
            Assert.True(handler.ProjectOpenAndNotSaved());
            Assert.True(window.TitleSaysUnsaved);
        }

        [Fact]
        public void SaveAsThenOpenGivesTheSameDevicesAndObjects()
        {
            // Removing the first device leaves Device_2 and Device_3. They are written with ids 00
            // and 01.
            DeviceNode removed = AddDevice();
            AddDevice();
            DeviceNode second = AddDevice();
            handler.RemoveNode(removed);
            // The index 0x06 matches the code the entry begins with, "06".
            Device(second).Medium = DeviceProperties.Mediums[0x06].ToString();
            // Base is set to Plc before the registers, because register 65536 is accepted only
            // under that base.
            Device(second).Base = Plc;
            ObjectProperties obj = Object(AddObject(second));
            obj.VIB = VIB.VIF_FB;
            obj.VIF = ObjectProperties.VifFBs[0x22].ToString();
            obj.RegisterRead = 65536;
            obj.RegisterWrite = 2;
            obj.ModbusDT = ModbusDataTypes.FLOAT;
            FileInfo file = Temp("project.xml");

            handler.SaveProjectAs(file);
            // Reopening the file just written must give back the same devices and settings.
            handler.OpenProject(new FileInfo(file.FullName));

            // DeviceId is saved as two hex digits that follow the devices' current order, not
            // their names.
            Assert.Equal(new[] { "00", "01" }, XDocument.Load(file.FullName).Root.Elements("Device").Select(device => device.Attribute("DeviceId").Value));
            Assert.Equal(new[] { "Device_2", "Device_3" }, Headers(Channel));
            DeviceProperties opened = Device((DeviceNode)Channel.Branches[1]);
            Assert.Equal("06 Warm water (30C-90C)", opened.Medium);
            Assert.Equal(Plc, opened.Base);
            Assert.Equal(Protocol.Modbus, opened.Protocol);
            ObjectProperties openedObject = Object(((DeviceNode)Channel.Branches[1]).TelegramNode.Branches.Single());
            Assert.Equal(VIB.VIF_FB, openedObject.VIB);
            Assert.Equal("22 Volume (american gallon*0.1)", openedObject.VIF);
            Assert.Equal(65536u, openedObject.RegisterRead);
            Assert.Equal(2u, openedObject.RegisterWrite);
            Assert.Equal(ModbusDataTypes.FLOAT, openedObject.ModbusDT);
            Assert.Equal(MBusDataTypes.REAL32, openedObject.MBusDT);
            FileInfo alone = Temp("alone.xml");
            // An object saved alone and a device saved alone both carry their device's id on the
            // root element.
            handler.SaveNodeIndividually(((DeviceNode)Channel.Branches[1]).TelegramNode.Branches.Single(), alone);
            Assert.Equal("01", XDocument.Load(alone.FullName).Root.Attribute("DeviceId").Value);
            handler.SaveNodeIndividually(Channel.Branches[1], alone);
            Assert.Equal("01", XDocument.Load(alone.FullName).Root.Attribute("DeviceId").Value);
            // After a save and an open, the title is the file name and the project counts as
            // saved.
            Assert.Equal("project.xml", handler.Project.Title);
            Assert.False(handler.ProjectOpenAndNotSaved());
            Assert.False(window.TitleSaysUnsaved);
        }

        [Fact]
        public void CopyCutAndPastePutDevicesAndObjectsWhereTheyBelong()
        {
            DeviceNode first = AddDevice();
            DeviceNode second = AddDevice();
            AddObject(first);
            ObjectNode moved = AddObject(first);

            // Pasting a device onto a channel or onto another device both append a copy to the
            // channel. The copy's name gets the position it lands at, giving Device_1_3 and
            // Device_1_4, and it brings its objects along.
            handler.CopyNode(first);
            handler.PasteNode(Channel);
            handler.PasteNode(second);
            handler.CopyNode(moved);
            // An object pasted onto a device lands in that device's telegram. Pasted onto the
            // channel, it adds nothing.
            handler.PasteNode(second);
            handler.PasteNode(Channel);
            // The cut object leaves the first device, whose remaining object is renumbered to 1.
            handler.CutNode(first.TelegramNode.Branches[0]);
            handler.PasteNode(second.TelegramNode.Branches[0]);

            Assert.Equal(new[] { "Device_1", "Device_2", "Device_1_3", "Device_1_4" }, Headers(Channel));
            Assert.Equal(new[] { "Object_1", "Object_2" }, Headers(((DeviceNode)Channel.Branches[3]).TelegramNode));
            Assert.Equal(new[] { "Object_2" }, Headers(first.TelegramNode));
            Assert.Equal(new[] { 1 }, Ids(first));
            Assert.Equal(new[] { "Object_2_1", "Object_1_2" }, Headers(second.TelegramNode));
            Assert.Equal(new[] { 1, 2 }, Ids(second));
            // The model pastes nothing on an object, so a cut object stays where it is.
            handler.CutNode(second.TelegramNode.Branches[0]);
            ((Project)handler.Project).Paste(second.TelegramNode.Branches[1]);
            Assert.Equal(2, second.TelegramNode.Branches.Count);
        }

        [Fact]
        public void AFullChannelRefusesAnotherDeviceAddedOrPasted()
        {
            // 256 devices take DeviceIDs 0 to 255.
            DeviceNode first = AddDevice();
            while (Channel.Branches.Count < 256)
                handler.AddNode(Channel);
            Assert.Equal(255, ((DeviceNode)Channel.Branches[255]).DeviceID);

            handler.AddNode(Channel);
            Assert.Equal(Text(2250), MessageBox.Text);
            Assert.Equal("Add device", MessageBox.Caption);
            // Clearing the text shows that the refused paste raised the message again.
            MessageBox.Text = null;
            handler.CopyNode(first);
            handler.PasteNode(Channel);

            Assert.Equal(Text(2250), MessageBox.Text);
            Assert.Equal(256, Channel.Branches.Count);
        }

        [Fact]
        public void RemoveTakesNodesOnlyWhenAnsweredYes()
        {
            DeviceNode first = AddDevice();
            DeviceNode second = AddDevice();
            DeviceNode third = AddDevice();
            ObjectNode removed = AddObject(first);
            AddObject(first);
            AddObject(first);

            // A single object is removed while Answer is still None. Removing several nodes at
            // once depends on the answer: No keeps them and Yes removes them.
            handler.RemoveNode(removed);
            MessageBox.Answer = MessageBoxResult.No;
            handler.RemoveNode(new BranchNode[] { second, third });
            Assert.Equal(3, Channel.Branches.Count);
            MessageBox.Answer = MessageBoxResult.Yes;
            handler.RemoveNode(new BranchNode[] { second, third });

            Assert.Equal(new[] { "Device_1" }, Headers(Channel));
            Assert.Equal(new[] { "Object_2", "Object_3" }, Headers(first.TelegramNode));
            // Object ids close the gap left by the removed object.
            Assert.Equal(new[] { 1, 2 }, Ids(first));
            // Removing a telegram removes its device and shows the channel's list again.
            handler.RemoveNode(first.TelegramNode);
            Assert.Empty(Channel.Branches);
            Assert.Same(Channel, channelList.Shown);
        }

        [Fact]
        public void MovesReorderRenumberAndLeaveTheProjectUnsaved()
        {
            DeviceNode first = AddDevice();
            DeviceNode second = AddDevice();
            ObjectNode dragged = AddObject(first);
            AddObject(first);
            ObjectNode last = AddObject(first);
            AddObject(second);
            // The project is saved first, so the unsaved flag afterwards shows it was set by the
            // moves.
            handler.SaveProjectAs(Temp("moves.xml"));

            // Moving the last object up swaps it with the one before. Ids follow the new
            // positions, while the headers stay unchanged.
            handler.MoveNodeUp(last);
            Assert.Equal(new[] { "Object_1", "Object_3", "Object_2" }, Headers(first.TelegramNode));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(first));
            Assert.True(handler.ProjectOpenAndNotSaved());
            handler.MoveNodeDown(first);
            Assert.Equal(new[] { "Device_2", "Device_1" }, Headers(Channel));

            handler.SaveProject();
            // Dragging an object onto another device appends it to that device's telegram. Both
            // telegrams are renumbered.
            handler.MoveNode(dragged, second);

            Assert.Equal(new[] { "Object_3", "Object_2" }, Headers(first.TelegramNode));
            Assert.Equal(new[] { 1, 2 }, Ids(first));
            Assert.Same(dragged, second.TelegramNode.Branches[1]);
            Assert.Equal(new[] { 1, 2 }, Ids(second));
            Assert.True(handler.ProjectOpenAndNotSaved());
        }

        [Fact]
        public void NodesSavedAloneLoadIntoTheirParentsOnly()
        {
            DeviceNode device = AddDevice();
            AddObject(device);
            ObjectNode obj = AddObject(device);
            FileInfo deviceFile = Temp("device.xml");
            FileInfo objectFile = Temp("object.xml");
            FileInfo telegramFile = Temp("telegram.xml");
            handler.SaveNodeIndividually(device, deviceFile);
            handler.SaveNodeIndividually(obj, objectFile);
            handler.SaveNodeIndividually(device.TelegramNode, telegramFile);
            // Saving the project here means the unsaved flag after the first load shows that
            // loading set it.
            handler.SaveProjectAs(Temp("alone.xml"));

            // A device file loads into the channel, and an object file loads into a device's
            // telegram. The device file loaded into a telegram adds nothing, and message 2256 is
            // the text left shown. The telegram file loads into the second device.
            handler.LoadNodeIndividually(Channel, deviceFile);
            Assert.True(handler.ProjectOpenAndNotSaved());
            handler.LoadNodeIndividually(device, objectFile);
            handler.LoadNodeIndividually(device.TelegramNode, deviceFile);
            handler.LoadNodeIndividually(Channel.Branches[1], telegramFile);

            Assert.Equal(new[] { "Device_1", "Device_1" }, Headers(Channel));
            Assert.Equal(new[] { "Object_1", "Object_2" }, Headers(((DeviceNode)Channel.Branches[1]).TelegramNode));
            Assert.Equal(new[] { "Object_1", "Object_2", "Object_2" }, Headers(device.TelegramNode));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(device));
            Assert.Equal(Text(2256), MessageBox.Text);
            // A loaded telegram stands beside the device's own one.
            Assert.Equal(new[] { "Object_1", "Object_2" }, Headers(Channel.Branches[1].Branches[1]));
        }

        /// <summary>
        /// A conflict matches only on the same node, the same property name and the localized text
        /// of the given message.
        /// </summary>
        private static bool Reports(InvalidProperty[] conflicts, BranchNode node, string property, int message)
        {
            return conflicts.Any(conflict => conflict.Branch == node && conflict.Property.Name == property && conflict.Message == Text(message));
        }

        [Fact]
        public void ConflictsReportRangesOverlapsDuplicatesAndLength()
        {
            DeviceNode plc = AddDevice();
            ObjectNode atZero = AddObject(plc);
            Object(AddObject(plc)).RegisterRead = 1;
            // Under the default base, objects at registers 0 and 1 raise no conflicts.
            Assert.Empty(handler.GetConflicts());

            Device(plc).Base = Plc;
            DeviceNode jbus = AddDevice();
            Device(jbus).Base = Plc;
            ObjectNode atTop = AddObject(jbus);
            Object(atTop).RegisterRead = 65536;
            // Register 65536 is accepted while the base is Plc. Switching back to the protocol
            // base leaves it at the top of that base's range, where it is reported.
            Device(jbus).Base = ProtocolBase;
            DeviceNode overlap = AddDevice();
            // An INT32 at register 0 spans two registers, so the object at register 1 lies inside
            // it. It gets 2608 but not 2605.
            Object(AddObject(overlap)).ModbusDT = ModbusDataTypes.INT32;
            ObjectNode inside = AddObject(overlap);
            Object(inside).RegisterRead = 1;
            DeviceNode full = AddDevice();
            for (int i = 0; i < 25; i++)
                Object(AddObject(full)).ModbusDT = ModbusDataTypes.INT64;
            // 25 objects of 1 + 1 + 8 bytes make 250 bytes. The remaining 21 bytes are the same as
            // in the full-telegram test, where 60 × 4 + 21 = 261.
            Assert.Equal(271, Device(full).Length);
            InvalidProperty[] conflicts = handler.GetConflicts();

            Assert.True(Reports(conflicts, atZero, "RegisterRead", 2603));
            Assert.True(Reports(conflicts, atTop, "RegisterRead", 2602));
            Assert.True(Reports(conflicts, inside, "RegisterRead", 2608));
            Assert.False(Reports(conflicts, inside, "RegisterRead", 2605));
            Assert.True(Reports(conflicts, full.TelegramNode.Branches[24], "RegisterRead", 2605));
            Assert.True(Reports(conflicts, full.TelegramNode, "Length", 2607));
        }

        [Fact]
        public void TextExportOfAnOpenedProjectListsDevicesAndObjects()
        {
            // The project is exported after saving and reopening it, so the export reads the
            // reloaded nodes.
            DeviceNode device = AddDevice();
            AddObject(device);
            ObjectProperties obj = Object(AddObject(device));
            obj.RegisterRead = 7;
            obj.ModbusDT = ModbusDataTypes.UINT32;
            FileInfo project = Temp("export.xml");
            handler.SaveProjectAs(project);
            handler.OpenProject(new FileInfo(project.FullName));
            FileInfo text = Temp("export.txt");

            new TxtDocument(handler.Project.Root.ChannelNode, text).Create();

            // The first device's default id number gives "10000001.4129.10.0E". UINT32 is exported
            // with its M-Bus type, INT32.
            Assert.Equal(new[] { "[Device]", "Name=Device_1", "Slave address=1", "Primary address=0",
                "Secondary address=10000001.4129.10.0E", "Base=0", "", "[Object]", "Name;Object id;Modbus Reg;Modbus DT;M-Bus DT",
                "Object_1;1;0;INT16;INT16", "Object_2;2;7;UINT32;INT32", "" }, File.ReadAllLines(text.FullName));
        }

        [Fact]
        public void ObjectRegistersFollowTheDevicesBase()
        {
            DeviceNode device = AddDevice();
            ObjectProperties obj = Object(AddObject(device));
            // Setting both registers to the same value checks the base's rule on each of them.
            void Set(uint register) { obj.RegisterRead = register; obj.RegisterWrite = register; }

            Set(5);
            Set(0);
            // Under the protocol base, 5 and 0 are accepted and 65536 is refused, so 0 remains.
            Set(65536);
            Assert.Equal(new[] { 0u, 0u }, new[] { obj.RegisterRead, obj.RegisterWrite });
            Device(device).Base = Plc;
            // Under Plc a new object starts at register 1. Here 65536 is accepted and 0 is
            // refused.
            Assert.Equal(1u, Object(AddObject(device)).RegisterRead);
            Set(65536);
            Set(0);
            Assert.Equal(new[] { 65536u, 65536u }, new[] { obj.RegisterRead, obj.RegisterWrite });
        }

        [Fact]
        public void AFullTelegramRefusesAnotherObject()
        {
            DeviceNode device = AddDevice();

            // The property grid re-reads the device's Length after each add, which recomputes the
            // telegram's length.
            while (MessageBox.Text == null && device.TelegramNode.Branches.Count < 100)
            {
                handler.AddNode(device.TelegramNode);
                _ = Device(device).Length;
            }

            // 60 INT16 objects of 4 bytes each make 240 bytes, plus 21 makes 261. The 61st add is
            // refused with message 2251, and the loop limit of 100 is never reached.
            Assert.Equal(60, device.TelegramNode.Branches.Count);
            Assert.Equal(261, Device(device).Length);
            Assert.Equal(Text(2251), MessageBox.Text);
            Assert.Equal("Add object", MessageBox.Caption);
        }
    }
}
