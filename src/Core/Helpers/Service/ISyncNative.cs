using System.Threading.Tasks;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Service
{
    /// <summary>
    /// A platform job run by the background sync: Model fetches the data, Process acts on it.
    /// </summary>
    public abstract class ISyncNative
    {
        protected ISyncNative()
        {
        }

        protected ISyncNative(ISyncViewModel dataModel)
        {
            Model = dataModel;
        }

        public ISyncViewModel Model { get; set; }

        public abstract Task Process(params object[] args);
    }
}
