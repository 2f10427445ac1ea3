/*
 * Counts the configuration tree's channels, devices, telegrams and data objects and shows the four
 * totals in labels. Update walks a RootNode three branch levels deep and rewrites all four labels
 * at once, while Reset sets them to zero; the other view methods do nothing here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// Interaction logic for SummaryView.xaml
    /// </summary>
    public partial class SummaryView : UserControl, IGUIView
    {
        public SummaryView()
        {
            InitializeComponent();
            // Reset writes to the labels, so it must run after InitializeComponent has created
            // them.
            Reset();
        }

        public void Init()
        {
        }

        public void Reset()
        {
            lblChannel.Content = 0;
            lblDevices.Content = 0;
            lblTelegrams.Content = 0;
            lblObjects.Content = 0;
        }

        public void Update(object obj = null)
        {
            // Any other argument, including null, leaves the shown counts unchanged.
            if (obj is RootNode)
            {
                RootNode root = obj as RootNode;
                int countCh = 0;
                int countDev = 0;
                int countTel = 0;
                int countObj = 0;

                // The foreach casts each root branch to ChannelNode, so a root branch of another
                // type throws. Objects are counted from each telegram's branch count: 2 channels,
                // each with 1 device holding 3 telegrams of 4 objects, show 2, 2, 6 and 24.
                foreach (ChannelNode node in root.Branches)
                {
                    countCh++;
                    foreach (BranchNode child in node.Branches)
                    {
                        countDev++;
                        foreach (BranchNode telegram in child.Branches)
                        {
                            countTel++;
                            countObj += telegram.Branches.Count;
                        }
                    }
                }
                lblChannel.Content = countCh;
                lblDevices.Content = countDev;
                lblTelegrams.Content = countTel;
                lblObjects.Content = countObj;
            }
        }

        public void Reload()
        {
        }

        public void Default()
        {
        }

        public void Unselect()
        {
        }
    }
}
