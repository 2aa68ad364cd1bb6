/*
 * Image bytes with path and name; both IResizeImageService.ResizeImage overloads return it.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models
{
    public class ImageModel
    {
        public byte[] ImageBytes { get; set; }

        public string ImagePath { get; set; }

        public string ImageName { get; set; }
    }
}
