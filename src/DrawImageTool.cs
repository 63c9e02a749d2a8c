/*
 * Creates white 24-bit bitmaps for drawing and writes a bitmap to disk, with the encoder chosen
 * from the file extension. CreateWriteableBitmap returns null for an empty size, so callers must
 * check its result before drawing.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OBDATEC
{
    /// <summary>
    /// 绘图位图工具：创建供GDI+绘制的位图，保存图片
    /// </summary>
    public static class DrawImageTool
    {
        /// <summary>
        /// 创建24位白底位图；其后台缓冲区与GDI+的Format24bppRgb格式一致
        /// </summary>
        public static WriteableBitmap CreateWriteableBitmap(int width, int height, double dpiX, double dpiY)
        {
            // If either side is below 1, the method returns null instead of a bitmap.
            if (width < 1 || height < 1)
            {
                return null;
            }
            WriteableBitmap bitmap = new WriteableBitmap(width, height, dpiX, dpiY, PixelFormats.Bgr24, null);
            // The buffer covers the full stride of every row, padding included, so the single
            // WritePixels call sets every byte to 0xFF and each Bgr24 pixel becomes white.
            byte[] white = new byte[bitmap.BackBufferStride * height];
            for (int i = 0; i < white.Length; i++)
            {
                white[i] = 0xFF;
            }
            bitmap.WritePixels(new Int32Rect(0, 0, width, height), white, bitmap.BackBufferStride, 0);
            return bitmap;
        }

        /// <summary>
        /// 按扩展名(jpg/png/bmp)保存位图
        /// </summary>
        public static void SavePic(WriteableBitmap bitmap, string fileName)
        {
            BitmapEncoder encoder;
            // The extension test ignores case. Anything other than .png or .bmp, including .jpg,
            // .jpeg or no extension, is saved as JPEG.
            switch (Path.GetExtension(fileName).ToLower())
            {
                case ".png":
                    encoder = new PngBitmapEncoder();
                    break;
                case ".bmp":
                    encoder = new BmpBitmapEncoder();
                    break;
                default:
                    encoder = new JpegBitmapEncoder();
                    break;
            }
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // Any missing folders on the path are created first, and FileMode.Create overwrites an
            // existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }
    }
}
