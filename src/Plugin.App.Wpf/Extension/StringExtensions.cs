/*
 * Renders a string as a WPF vector QR code with QRCoder at error-correction level Q;
 * pixelsPerModule sets each module's size.
 */
using System.Windows.Media;
using QRCoder;

namespace Plugin.App.Wpf.Extension
{
    public static class StringExtensions
    {
        public static DrawingImage GetQrCode(this string text, int pixelsPerModule)
        {
            using (var generator = new QRCodeGenerator())
            {
                return new XamlQRCode(generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q)).GetGraphic(pixelsPerModule);
            }
        }
    }
}
