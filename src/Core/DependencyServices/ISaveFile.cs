/*
 * Platform contract for app file storage: saving bytes under a name, opening, reading, locating
 * files, and listing one folder's files.
 */
using System.IO;
using System.Threading.Tasks;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices
{
    public interface ISaveFile
    {
        string SaveFiles(string filename, byte[] bytes);

        void OpenFile(string filePath, string filename);

        Task<string> GetFilesPath();

        string ReadFile(string filename);

        string GetFilePath(string filename);

        FileInfo[] GetAllFilesFromPath(string path);
    }
}
