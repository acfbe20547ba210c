using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Altavan.Library;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// Product, version and reseller details. Made with checkForUpdate, it only asks the vendor's site for
    /// the newest version (a text file holding a version number) and tells the user when that is newer.
    /// </summary>
    public class AboutForm : Form
    {
        public const string VERSION_FILE = "/revitxt/version.txt";

        public AboutForm(PartnersE partner, bool checkForUpdate)
        {
            Text = Locale._T("About") + " " + Msg.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = Msg.AboutFormSize.IsEmpty ? new Size(420, 260) : Msg.AboutFormSize;
            Controls.Add(new PictureBox { Image = Msg.AboutImage, SizeMode = Msg.ImageSizeMode, Dock = DockStyle.Top, Height = 140 });
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(8),
                Text = string.Format("{0}\r\n{1} {2}\r\n{3}\r\n{4}\r\n{5}", Msg.ProductName, Locale._T("Version"), Application.ApplicationVersion, Msg.PartnerLink, Msg.SupportEmail, Msg.SupportPhoneMessage),
            });
            if (checkForUpdate)
                CheckForUpdate();
        }

        void CheckForUpdate()
        {
            using (var web = new WebClient())
            {
                var latest = new Version(web.DownloadString(Msg.TalnenixLink.TrimEnd('/') + VERSION_FILE).Trim());
                if (latest > Application.ApplicationVersion)
                    Messages.ShowInfo(Msg.ProductName, string.Format(Locale._T("Version {0} is available."), latest));
            }
        }
    }
}
