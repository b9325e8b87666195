using System;
using System.Linq;
using System.Text;

namespace VelvaVo.Impression
{
    public class ESCSequence
    {
        public enum ETypeSequence
        {
            ESCPOS,
            CBMMODS
        }

        ETypeSequence TypeSequence;

        public ESCSequence(ETypeSequence ETypeSequence, bool NullCharInterdit = false)
        {
            TypeSequence = ETypeSequence;

            switch (ETypeSequence)
            {
                case ETypeSequence.ESCPOS:
                default:
                    {
                        Etendu = new byte[] { 27, Convert.ToByte('!'), 32 };
                        Gras = new byte[] { 27, Convert.ToByte('!'), 8 };

                        if (NullCharInterdit)
                        {
                            FinEtendu = new byte[] { 27, Convert.ToByte('!'), 255 };
                            FinGras = new byte[] { 27, Convert.ToByte('!'), 255 };
                        }
                        else
                        {
                            FinEtendu = new byte[] { 27, Convert.ToByte('!'), 0 };
                            FinGras = new byte[] { 27, Convert.ToByte('!'), 0 };
                        }
                    }; break;
                case ETypeSequence.CBMMODS:
                    {
                        Etendu = new byte[] { 14 };
                        FinEtendu = new byte[] { 15 };
                        Gras = new byte[] { };
                        FinGras = new byte[] { };
                    }; break;
            }
        }

        private byte[] _Etendu = new byte[] { };
        public byte[] Etendu
        {
            get { return _Etendu; }
            private set { _Etendu = value; }
        }
        private byte[] _FinEtendu = new byte[] { };
        public byte[] FinEtendu
        {
            get { return _FinEtendu; }
            private set { _FinEtendu = value; }
        }

        private byte[] _Gras = new byte[] { };
        public byte[] Gras
        {
            get { return _Gras; }
            private set { _Gras = value; }
        }
        private byte[] _FinGras = new byte[] { };
        public byte[] FinGras
        {
            get { return _FinGras; }
            private set { _FinGras = value; }
        }
        public byte[] QRCode(string qrdata, bool NullCharInterdit = false)
        {
            byte[] bytes = null;
            switch (TypeSequence)
            {
                case ETypeSequence.ESCPOS:
                    {

                        /* qrCode Function */
                        // QR code: select the model
                        // Hex     1D  28  6B  04  00  31  41  n1(x32)  n2(x00)  - size of model
                        // set n1 [49 x31, model 1] [50 x32, model 2] [51 x33, micro qr code]
                        // https://reference.epson-biz.com/modules/ref_escpos/index.php?content_id=140

                        /* qrCode Size */
                        // Hex      1D  28  6B  03  00  31  43  n
                        // set n depending on printer
                        // https://reference.epson-biz.com/modules/ref_escpos/index.php?content_id=141

                        /* Error Correction */
                        // Hex      1D  28  6B  03  00  31  45  n
                        // Function 165, selects the error correction level for the QR code.
                        // Value Error correction level Error correction ability
                        // 48 x30 L - approx. 7%
                        // 49 x31 M - approx. 15%
                        // 50 x32 Q - approx. 25%
                        // 51 x33 H - approx. 30%
                        // https://reference.epson-biz.com/modules/ref_escpos/index.php?content_id=142

                        /* Store the data in the symbol storage area*/
                        // Hex      1D  28  6B  pL  pH  31  50  30  d1...dk # 1D 28 6B pL pH cn(49 x31) fn(80 x50) m d1...dk
                        // https://reference.epson-biz.com/modules/ref_escpos/index.php?content_id=143

                        /* Print the symbol data in the symbol storage area */
                        // Hex      1D  28  6B  03  00  31  51  m
                        // https://reference.epson-biz.com/modules/ref_escpos/index.php?content_id=144

                        int intLength = qrdata.Length + 3;
                        Byte byteLength = (byte)(intLength % 256);
                        Byte byteHeight = (byte)(intLength / 256);

                        Byte[] arrayHeader1 = { 0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x32, 0x00 };
                        Byte[] arrayHeader2 = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, 0x09 };
                        Byte[] arrayHeader3 = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x45, 0x31 };
                        Byte[] arrayHeader4 = { 0x1D, 0x28, 0x6B, byteLength, byteHeight, 0x31, 0x50, 0x30 };
                        Byte[] arrayContents = Encoding.ASCII.GetBytes(qrdata);
                        Byte[] arrayHeader5 = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 0x30 };

                        bytes = arrayHeader2.Concat(arrayHeader1)
                            .Concat(arrayHeader3)
                            .Concat(arrayHeader4)
                            .Concat(arrayContents)
                            .Concat(arrayHeader5).ToArray();

                        if (NullCharInterdit)
                        {
                            for (int j = 0; j < bytes.Length; ++j)
                            {
                                if (bytes[j] == 0)
                                {
                                    bytes[j] = 255;
                                }
                            }
                        }
                    }; break;
                default: break;
            }

            return bytes;
        }

    }
}
