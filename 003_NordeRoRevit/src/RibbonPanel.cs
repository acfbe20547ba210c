namespace NordeRo.Revit
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Media.Imaging;
    using Autodesk.Revit.UI;
    using NordeRo.Resource;

    public partial class Ribbon
    {
        /// <summary>
        /// The NordeRo panel: export to AutoCAD, update in AutoCAD, the settings editor and the
        /// about box.
        /// </summary>
        private void CreateNordeRoRibbonPanel(UIControlledApplication application)
        {
            RibbonPanel panel = application.CreateRibbonPanel("NordeRo");
            string assemblyPath = Assembly.GetExecutingAssembly().Location;

            PushButton export = AddButton(panel, assemblyPath, typeof(AcadExport), Translate.ExportToAcad);
            PushButton update = AddButton(panel, assemblyPath, typeof(AcadUpdate), Translate.Update);
            PushButton settings = AddButton(panel, assemblyPath, typeof(StartIniEdit), "Settings");
            PushButton about = AddButton(panel, assemblyPath, typeof(About), "About");

            try
            {
                SetImages(export, Properties.Resources.ExportToAutoConcrete_32, Properties.Resources.PriteVo_S__16x16_);
                SetImages(update, Properties.Resources.UpdateViewsSections, Properties.Resources.PriteVo_S__16x16_);
                SetImages(settings, Properties.Resources.xx_IniEdit_big, Properties.Resources.PriteVo_S__16x16_);
                SetImages(about, Properties.Resources.PriteVo_S__32x32_, Properties.Resources.PriteVo_S__16x16_);
            }
            catch (TypeLoadException)
            {
                // The ribbon images are WPF images; where WPF is missing (Mono) the buttons show
                // their text only.
            }
        }

        private static PushButton AddButton(RibbonPanel panel, string assemblyPath, Type command, string text)
        {
            PushButtonData data = new PushButtonData(command.Name, text, assemblyPath, command.FullName);
            data.ToolTip = text;
            return (PushButton)panel.AddItem(data);
        }

        private static void SetImages(PushButton button, Bitmap large, Bitmap small)
        {
            button.LargeImage = ToImageSource(large);
            button.Image = ToImageSource(small);
        }

        private static BitmapSource ToImageSource(Bitmap bitmap)
        {
            MemoryStream stream = new MemoryStream();
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            stream.Position = 0;
            return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }
}
