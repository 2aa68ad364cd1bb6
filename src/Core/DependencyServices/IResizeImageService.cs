/*
 * Platform contract that resizes an image, given as bytes with a path or as a file path, returning
 * an ImageModel.
 */
using System.Threading.Tasks;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices
{
    public interface IResizeImageService
    {
        Task<ImageModel> ResizeImage(byte[] imageBytes, string imagePath);

        Task<ImageModel> ResizeImage(string filePath);
    }
}
