/*
 * Platform contract for a user's profile image. It fetches the image by SSO identifier for a view
 * model or puts it straight into an ImageCircle. It also validates, reads, replaces or deletes the
 * stored copy by path and file name.
 */
using System.Threading.Tasks;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Base;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IImageDownloader
    {
        void SeUserImage(BaseViewModel viewModel, ImageCircle image, string ssoIdentifier);

        Task<byte[]> GetUserImage(BaseViewModel viewModel, string ssoIdentifier);

        string ValidateProfileImage(string path, string fileName);

        bool DeleteProfileImage(string path, string fileName);

        byte[] GetProfileImage(string path);

        bool UpdateProfileImage(byte[] streamDocument, string fileName = null);
    }
}
