// Stand-in for Mono.Android's Java.Lang, Java.IO, Java.Net and Java.Util.Concurrent: plain .NET; File is System.IO, Runtime.Exec starts a real process.
using System;
using System.IO;
using System.Linq;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing) { }
    }

    public partial class Throwable : System.Exception
    {
        public Throwable(string message = null, System.Exception inner = null) : base(message, inner) { }
    }

    public sealed partial class Class : Object
    {
        public Type Type { get; private set; }
        public static Class FromType(Type type) => new Class { Type = type };
    }

    public partial class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();
        public static Runtime GetRuntime() => runtime;

        public Process Exec(string[] progArray)
        {
            var info = new System.Diagnostics.ProcessStartInfo(progArray[0]) { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in progArray.Skip(1))
                info.ArgumentList.Add(arg);
            try
            {
                return new Process(System.Diagnostics.Process.Start(info));
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // Android reports a program that cannot start with Java.IO.IOException, but this
                // stub throws a plain Throwable, so code that catches IOException does not catch
                // it.
                throw new Throwable($"Cannot run program \"{progArray[0]}\": {e.Message}", e);
            }
        }
    }

    public partial class Process : Object
    {
        readonly System.Diagnostics.Process process;
        internal Process(System.Diagnostics.Process process) => this.process = process;
        public Stream InputStream => process.StandardOutput.BaseStream;

        public void Destroy()
        {
            // Kill(true) ends the whole process tree and the handle is then disposed, while Java's
            // destroy ends only the child process itself.
            if (!process.HasExited)
                process.Kill(true);
            process.Dispose();
        }
    }
}

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        public File(string pathname) => Path = pathname;
        public File(File parent, string child) => Path = System.IO.Path.Combine(parent.Path, child);
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        // Absolute, with every symbolic link on the way resolved.
        public string CanonicalPath => Canonical(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool Mkdir() => !Exists() && Directory.Exists(System.IO.Path.GetDirectoryName(AbsolutePath)) && Directory.CreateDirectory(Path) != null;
        public bool Mkdirs() => !Exists() && Directory.CreateDirectory(Path) != null;
        /// <summary>
        /// Always reports success and leaves the file permissions as they are, unlike Java's
        /// setReadable, which changes them and returns false when it cannot.
        /// </summary>
        public bool SetReadable(bool readable) => true;
        public override string ToString() => Path;

        static string Canonical(string path)
        {
            if (System.IO.Path.GetDirectoryName(path) is not string dir)
                return path;
            var parent = Canonical(dir);
            var full = System.IO.Path.Combine(parent, System.IO.Path.GetFileName(path));
            return new FileInfo(full).LinkTarget is string target ? Canonical(System.IO.Path.GetFullPath(target, parent)) : full;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
                System.IO.File.Delete(Path);
            else if (Directory.Exists(Path) && !Directory.EnumerateFileSystemEntries(Path).Any())
                Directory.Delete(Path);
            else
                return false;
            return true;
        }

        public bool CreateNewFile()
        {
            if (Exists())
                return false;
            System.IO.File.Create(Path).Dispose();
            return true;
        }
    }

    public abstract partial class Reader : Java.Lang.Object
    {
        internal TextReader Text;
    }

    public partial class InputStreamReader : Reader
    {
        public InputStreamReader(Stream stream) => Text = new StreamReader(stream);
    }

    public partial class BufferedReader : Reader
    {
        public BufferedReader(Reader reader) => Text = reader.Text;
        public string ReadLine() => Text.ReadLine();
    }
}

namespace Java.Net
{
    public partial class Socket : Java.Lang.Object
    {
        public string Host { get; protected set; }
        public int Port { get; protected set; }
    }

    public partial class InetAddress : Java.Lang.Object
    {
    }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit
    {
        Nanoseconds, Microseconds, Milliseconds
    }
}
