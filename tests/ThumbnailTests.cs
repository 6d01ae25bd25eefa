/*
 * Exercises ShellThumbnail.GetThumbnail on the test assembly's own file, the temp folder and a
 * missing path, and checks that MainForm shows the opened file at 256 by 256 with a thumbnail
 * title.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Thumbico.Tests
{
    public class ThumbnailTests
    {
        [Fact]
        public void FileGivesThumbnail()
        {
            bool isIcon;
            Bitmap bitmap = ShellThumbnail.GetThumbnail(typeof(MainForm).Assembly.Location, 64, 48, 0, out isIcon);
            // The assembly file is expected to yield a true thumbnail, scaled to exactly the
            // requested 64 by 48.
            Assert.False(isIcon);
            Assert.Equal(new Size(64, 48), bitmap.Size);
        }

        [Fact]
        public void FolderFallsBackToIcon()
        {
            bool isIcon;
            Bitmap bitmap = ShellThumbnail.GetThumbnail(Path.GetTempPath(), 32, 32, 0, out isIcon);
            Assert.True(isIcon);
            Assert.Equal(new Size(32, 32), bitmap.Size);
        }

        [Fact]
        public void MissingPathGivesNothing()
        {
            bool isIcon;
            Assert.Null(ShellThumbnail.GetThumbnail("/no/such/file", 32, 32, 0, out isIcon));
            // The icon flag is expected to be set even when nothing is returned.
            Assert.True(isIcon);
        }

        [Fact]
        public void MainFormShowsOpenedFile()
        {
            var form = new MainForm();
            form.ShowThumbnail(typeof(MainForm).Assembly.Location);
            Assert.Equal(new Size(256, 256), form.Controls.OfType<PictureBox>().Single().Image.Size);
            Assert.StartsWith("Thumbico.exe (thumbnail)", form.Text);
        }
    }
}
