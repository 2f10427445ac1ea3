/*
 * The calls every view of the main window answers, so that the ProjectHandler and the main window
 * can fill, clear and refresh each of them alike.
 */
namespace Modbus2MBusConfig
{
    public interface IGUIView
    {
        void Init();
        void Reset();
        void Update(object obj = null);
        void Reload();
        void Default();
        void Unselect();
    }
}
