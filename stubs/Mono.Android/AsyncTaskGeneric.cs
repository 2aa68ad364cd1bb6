// Stand-in for Mono.Android's generic Android.OS.AsyncTask<TParams, TProgress, TResult>: the background work runs on the thread pool.
using System.Threading.Tasks;

namespace Android.OS
{
    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        Task<TResult> task;

        protected abstract TResult RunInBackground(params TParams[] @params);

        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            task = Task.Run(() => RunInBackground(@params));
            return this;
        }

        public Task<TResult> GetAsync() => task;
    }
}
