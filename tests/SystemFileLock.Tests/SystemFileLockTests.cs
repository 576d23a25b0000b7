using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace SystemFileLock.Tests
{
    public class SystemFileLockTests
    {
        [Fact]
        public async Task ASecondHolderGetsNullUntilTheLockIsReleased()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lock");

            var first = await SystemFileLock.GetLockOrNullAsync(path);
            Assert.NotNull(first);
            Assert.Null(await SystemFileLock.GetLockOrNullAsync(path));

            first.Dispose();
            for (var i = 0; i < 50 && File.Exists(path); i++)
            {
                await Task.Delay(20);
            }
            Assert.False(File.Exists(path));

            var again = await SystemFileLock.GetLockOrNullAsync(path);
            Assert.NotNull(again);
            again.Dispose();
        }
    }
}
