/*
 * Checks that CameraImageUri.getImage downloads an image over HTTP. A 4 × 3 PNG is built in memory
 * and served by an HttpListener on a free local port from a background thread. The path /image.png
 * gives the image; any other path answers 404, and getImage then returns null.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using EvbeNex;
using PowerWeight.Tests.Helpers;
using Xunit;

namespace PowerWeight.Tests
{
    public class EvbeNexTests
    {
        [Fact]
        public void CameraImageUri_recupere_l_image_en_HTTP()
        {
            byte[] png;
            using (var bmp = new Bitmap(4, 3))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }
            // PairTcpScript.PortLibre supplies a free port, so the listener's prefix does not
            // clash with other tests.
            string racine = "http://127.0.0.1:" + PairTcpScript.PortLibre() + "/";
            using (var http = new HttpListener())
            {
                http.Prefixes.Add(racine);
                http.Start();
                new Thread(() =>
                {
                    while (http.IsListening)
                    {
                        HttpListenerContext ctx;
                        // GetContext throws once the listener is stopped at the end of the using
                        // block; the thread then ends.
                        try { ctx = http.GetContext(); } catch { return; }
                        if (ctx.Request.Url.AbsolutePath == "/image.png")
                            ctx.Response.OutputStream.Write(png, 0, png.Length);
                        else
                            ctx.Response.StatusCode = 404;
                        // Closing the response sends it, so the camera's request is answered.
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();

                Image image = new CameraImageUri(1, "Caméra", true, racine + "image.png").getImage();
                Assert.Equal(new Size(4, 3), image.Size);
                Assert.Null(new CameraImageUri(2, "Caméra", true, racine + "absente.png").getImage());
            }
        }
    }
}
