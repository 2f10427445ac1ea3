/*
 * A Windows Forms property grid whose description pane can be given a height.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Modbus2MBusConfig
{
    public class ExtendedPropertyGrid : PropertyGrid
    {
        public int DescriptionAreaHeight
        {
            set
            {
                foreach (Control control in Controls)
                {
                    if (control.GetType().Name == "DocComment")
                    {
                        // Marks the pane as sized by the user, so the grid keeps the height.
                        FieldInfo userSized = control.GetType().BaseType.GetField("userSized", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (userSized != null)
                            userSized.SetValue(control, true);
                        control.Height = value;
                    }
                }
            }
        }
    }
}
