/*
 * Platform contract that takes or picks a photo, optionally cropped, returning its bytes.
 */
using System.Threading.Tasks;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IPhoto
    {
        Task<byte[]> TakePhoto(bool crop);

        Task<byte[]> PickPhoto(bool crop);
    }
}
