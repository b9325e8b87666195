/*
 * Fetches a camera image over HTTP with a GET to the stored URI, buffers the whole response in
 * memory, then decodes it into an Image; any exception yields null instead of propagating.
 */
using NorreVel;
using RalroTix;
using System;
using System.Drawing;
using System.IO;
using System.Net;

namespace EvbeNex
{
    public class CameraImageUri : Camera
    {
        public CameraImageUri(int Id, string Libelle, bool Actif, string uriImage) : base(Id, Libelle, Actif)
        {
            this.uriImage = uriImage;
        }

        public string uriImage
        {
            get;
            private set;
        }

        override public Image getImage()
        {
            Image img = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uriImage);
                request.Method = "GET";

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream receiveStream = response.GetResponseStream())
                {
                    int sizeBuffer = 1024;
                    byte[] buffer = new byte[sizeBuffer];
                    int read = 0;
                    MemoryStream memStream = new MemoryStream();

                    // Copies in 1024-byte chunks until Read returns 0, e.g. 2500 bytes arrive as
                    // 1024, 1024 and 452.
                    while ((read = receiveStream.Read(buffer, 0, sizeBuffer)) != 0)
                    {
                        memStream.Write(buffer, 0, read);
                    }

                    // Rewinds so decoding starts at the first byte, not where writing stopped.
                    memStream.Position = 0;
                    img = Image.FromStream(memStream);
                }
            }
            catch (Exception) 
            {
            }
            // Null whenever the request, download or decoding failed.
            return img;
        }

    }
}
