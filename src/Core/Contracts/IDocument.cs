/*
 * Platform contract for showing a document given by path or by bytes, with name and MIME type.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IDocument
    {
        void DownloadAndShowDocument(string filePath, string fileName, string mimeType);

        void DownloadAndShowStreamDocument(byte[] streamDocument, string fileName, string mimeType, bool isShareIntended);
    }
}
