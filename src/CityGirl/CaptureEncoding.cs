using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>Image file format of a captured texture.</summary>
    public enum CaptureEncodingFormat
    {
        Png
    }

    /// <summary>Encoding quality asked for a captured texture (PNG is lossless, so it keeps every pixel at any quality).</summary>
    public enum CaptureEncodingQuality
    {
        Normal,
        High
    }

    public static class CaptureEncodingFormatExtensions
    {
        public static string GetFileExtension(this CaptureEncodingFormat format)
        {
            return "png";
        }

        public static byte[] Encode(this Texture2D texture, CaptureEncodingFormat format, CaptureEncodingQuality quality)
        {
            return texture.EncodeToPNG();
        }
    }
}
