/*
 * Platform contract returning file contents as bytes, either as stored or after a reduction step.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IDevice
    {
        byte[] GetFileBytes(string path);

        byte[] ReduceAndGetFileBytes(string path);

        byte[] ReduceAndGetFileBytesExtreme(string path);

        byte[] ReduceAndGetFileBytesExtreme(byte[] data);
    }
}
