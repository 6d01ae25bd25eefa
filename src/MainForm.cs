/*
 * Opens a window where File > Open picks a file, then shows that file's shell thumbnail (or its
 * icon when there is none) centered, with the file name in the title. OpenFile passes the chosen
 * path to ShowThumbnail, which the tests also call directly.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Thumbico
{
    public class MainForm : Form
    {
        private readonly PictureBox pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage };

        public MainForm()
        {
            var fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add("&Open...", null, (sender, e) => OpenFile());
            fileMenu.DropDownItems.Add("E&xit", null, (sender, e) => Close());
            MainMenuStrip = new MenuStrip();
            MainMenuStrip.Items.Add(fileMenu);

            Text = Application.ProductName;
            ClientSize = new Size(400, 400);
            Controls.Add(pictureBox);
            // Added after the fill-docked picture box, so docking places the strip at the top
            // first and the picture box fills the rest.
            Controls.Add(MainMenuStrip);
        }

        private void OpenFile()
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ShowThumbnail(dialog.FileName);
                }
            }
        }

        internal void ShowThumbnail(string path)
        {
            bool isIcon;
            // 256 is the largest size Windows keeps icons at, so an icon comes back full size.
            Bitmap bitmap = ShellThumbnail.GetThumbnail(path, 256, 256, 0, out isIcon);
            if (bitmap == null)
            {
                MessageBox.Show(this, path + " has no thumbnail or icon.", Application.ProductName);
                return;
            }

            Image old = pictureBox.Image;
            // The old image is swapped out before it is disposed, so the box never holds a
            // disposed bitmap.
            pictureBox.Image = bitmap;
            if (old != null)
            {
                old.Dispose();
            }
            Text = Path.GetFileName(path) + (isIcon ? " (icon)" : " (thumbnail)") + " - " + Application.ProductName;
        }
    }
}
