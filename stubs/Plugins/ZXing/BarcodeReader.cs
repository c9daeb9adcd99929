// Stand-in for ZXing.Net's Unity binding: the BarcodeReader that reads Color32[] pixels. ZXing.Net's
// .NET builds lack it; it hands the pixels on to ZXing.Net's own reader as RGBA bytes.
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        public Result[] DecodeMultiple(Color32[] pixels, int width, int height)
        {
            byte[] rgba = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                rgba[i * 4] = pixels[i].r;
                rgba[i * 4 + 1] = pixels[i].g;
                rgba[i * 4 + 2] = pixels[i].b;
                rgba[i * 4 + 3] = pixels[i].a;
            }
            return DecodeMultiple(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
        }
    }
}
