/*
 * Platform contract for leaving the app: opening a URL with a native form, sharing a message,
 * navigating to a pin, and GPS settings or permission.
 */
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Object;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Models.Classes;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IAppUrl
    {
        void OpenAppUrl(string url, string nativeUrl);

        void OpenAppShareMessage(SharedMessage shareMessage);

        void OpenMapsUrl(MapNavigationType type, CustomPinDto pin);

        void OpenGpsSettingURL();

        void RequestGPSPermission();
    }
}
