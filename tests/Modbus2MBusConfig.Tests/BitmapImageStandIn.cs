/*
 * Test stand-in for WPF's BitmapImage, which Mono does not have. WpfStandIns hands this assembly to
 * the runtime in place of PresentationCore, so that the nodes, each of which holds its image, run
 * here. It has the two constructors that BaseNode and the nodes call, and loads no image.
 */
namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
        }
    }
}
