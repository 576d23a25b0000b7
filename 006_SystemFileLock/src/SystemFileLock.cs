/*
 * Provides a cross-process lock backed by a lock file opened through PCLStorage.
 * LockFactory.GetLock returns a wrapper holding only a path; TryLockAsync on it repeatedly calls
 * GetLockOrNullAsync, which creates or opens the file for read and write and, on success, returns
 * a second instance that owns the stream and file. Disposing the wrapper disposes that inner
 * instance, which closes the stream and deletes the lock file.
 */
namespace SystemFileLock
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading.Tasks;
    using PCLStorage;
    using FileAccess = PCLStorage.FileAccess;

    public class SystemFileLock : IDisposable
    {
        private static readonly object IdLock = new object();

        /// <summary>
        /// Per-process counter keyed by file name (not full path), compared ordinally; it only
        /// labels log messages and never shrinks.
        /// </summary>
        private static readonly Dictionary<string, int> IdCountByFileName = new Dictionary<string, int>(StringComparer.Ordinal);

        private readonly int Id;

        private readonly Stream Stream;

        private readonly IFile File;

        private readonly Action<string> Log;

        private readonly string LockFilePath;

        /// <summary>
        /// Inner lock acquired by TryLockAsync; null until an attempt succeeds.
        /// </summary>
        private SystemFileLock Held;

        internal SystemFileLock(string lockfilepath)
        {
            this.LockFilePath = lockfilepath;
        }

        private SystemFileLock(Stream stream, IFile file, Action<string> log = null)
        {
            this.Stream = stream;
            this.File = file;
            this.Log = log;
            lock (IdLock)
            {
                // Runs under IdLock, so concurrent acquisitions of the same name get distinct Ids:
                // the first gets 1, the next 2, and so on.
                if (!IdCountByFileName.ContainsKey(file.Name))
                {
                    IdCountByFileName[file.Name] = 1;
                }

                this.Id = IdCountByFileName[file.Name];
                IdCountByFileName[file.Name] = this.Id + 1;
            }
        }

        public static async Task<SystemFileLock> GetLockOrNullAsync(string lockfilepath, Action<string> log = null)
        {
            log?.Invoke($"Attempting to aquire File lock {lockfilepath}");
            var parent = await FileSystem.Current.GetFolderFromPathAsync(Path.GetDirectoryName(lockfilepath)).ConfigureAwait(false);
            // Folder lookup sits outside the try, so its exceptions reach the caller, while any
            // failure creating or opening the file returns null.
            try
            {
                var file = await parent.CreateFileAsync(lockfilepath, CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
                var stream = await file.OpenAsync(FileAccess.ReadAndWrite).ConfigureAwait(false);
                if (stream != null)
                {
                    var systemFileLock = new SystemFileLock(stream, file, log);
                    log?.Invoke($"Aquired File lock: {systemFileLock.File.Name}{systemFileLock.Id}");
                    return systemFileLock;
                }
                else
                {
                    log?.Invoke($"Failed to aquire File lock");
                    return null;
                }
            }
            catch (Exception ex)
            {
                log?.Invoke($"Failed to aquire File lock {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Retries GetLockOrNullAsync until it gives a lock or the timeout has passed; Dispose
        /// releases what it got.
        /// </summary>
        public async Task<bool> TryLockAsync(int timeoutMilliseconds)
        {
            var stopwatch = Stopwatch.StartNew();
            // At least one attempt is made even when the timeout is zero. With 250 ms, attempts at
            // about 0, 100, 200 and 300 ms fail before the elapsed check ends the loop.
            while ((Held = await GetLockOrNullAsync(LockFilePath).ConfigureAwait(false)) == null && stopwatch.ElapsedMilliseconds < timeoutMilliseconds)
            {
                await Task.Delay(100).ConfigureAwait(false);
            }

            return Held != null;
        }

        /// <summary>
        /// The delete is awaited inside async void, so callers cannot wait for it; a failed
        /// delete (another holder opened the file meanwhile) is logged, not thrown.
        /// </summary>
        public async void Dispose()
        {
            Held?.Dispose();
            // The null-conditional skips evaluating the message, so File.Name is never read on a
            // wrapper, whose Log and File are null.
            Log?.Invoke($"Released File lock {File.Name} {Id}");
            Stream?.Dispose();
            if (File != null)
            {
                try
                {
                    await File.DeleteAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Log?.Invoke($"Failed to delete File lock {ex.Message}");
                }
            }
        }
    }

    public static class LockFactory
    {
        /// <summary>
        /// The returned lock is not yet held; callers must call TryLockAsync.
        /// </summary>
        public static SystemFileLock GetLock(string lockfilepath) => new SystemFileLock(lockfilepath);
    }
}
