/*
 * Stream modes AsynchronousMode 0 and SocketMode 1, taken by STCStreamClass.SetOperationMode.
 */
namespace STCServLib
{
    public enum StreamMode_t
    {
        AsynchronousMode,
        SocketMode
    }
}
