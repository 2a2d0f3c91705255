/*
 * Static helpers for hashing a string into a short hex code, formatting dates in the Persian
 * calendar, checking phone and email text, and resizing images through a platform service resolved
 * by Xamarin.Forms. Each method works alone, with no shared state.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using TorraTor.Codes;

public static class PublicTools
{
    public static string HsFunction(string InputStr)
    {
        try
        {
            MD5CryptoServiceProvider objMD5 = new MD5CryptoServiceProvider();
            byte[] StrBytes = Encoding.ASCII.GetBytes(InputStr);
            byte[] Tmp = objMD5.ComputeHash(StrBytes);
            int Cpt;
            // MD5 gives 16 bytes, and each byte is appended as two hex characters, so the string
            // is 32 characters, or 34 with the braces.
            StringBuilder StrTmp = new StringBuilder(Tmp.Length * 2 + (Tmp.Length / 8));
            string RetStr;

            for (Cpt = 0; Cpt <= Tmp.Length - 1; Cpt++)
            {
                StrTmp.Append(BitConverter.ToString(Tmp, Cpt, 1));
            }

            RetStr = "{" + StrTmp.ToString().TrimEnd(' ') + "}";
            // Seven slices of 2, 2, 2, 2, 2, 5 and 5 characters give a 20-character result taken
            // from fixed positions inside the braced string.
            return RetStr.Substring(1, 2) + RetStr.Substring(30, 2) + RetStr.Substring(18, 2) + RetStr.Substring(5, 2) + RetStr.Substring(11, 2) + RetStr.Substring(27, 5) + RetStr.Substring(21, 5);
        }
        catch
        {
            // Any exception, such as null input, yields "0" instead of throwing.
            return "0";
        }
    }

    public static string MiladiToShamsi(DateTime? Miladi)
    {
        if (Miladi == null)
            return "";

        PersianCalendar pc = new PersianCalendar();
        // Month and day are zero-padded, so month 5 becomes "05".
        return pc.GetYear(Miladi.Value).ToString() + "/" + string.Format("{0:00}", pc.GetMonth(Miladi.Value)) + "/" + string.Format("{0:00}", pc.GetDayOfMonth(Miladi.Value));
    }

    public static string MiladiToShamsiTime(DateTime? Miladi)
    {
        if (Miladi == null)
            return "";

        return MiladiToShamsi(Miladi) + " " + string.Format("{0:HH:mm}", Miladi);
    }

    public static bool IsMobileNumber(string MobileNumber)
    {
        if (MobileNumber.StartsWith("09") && MobileNumber.Length == 11)
        {
            // Only positions 2 to 10 are checked, because the "09" prefix was already tested.
            for (int i = 2; i < 11; i++)
            {
                if (!char.IsNumber(MobileNumber, i))
                    return false;
            }
            return true;
        }
        else
            return false;
    }

    public static bool IsEmail(string Input)
    {
        if (Input.Length > 6 && Input.IndexOf("@") > 2 && Input.LastIndexOf(".") > 6)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static byte[] ResizeImageByService(byte[] imageData, float width, float height, string imagePath)
    {
        // The platform's registered IMediaService implementation does the resizing.
        var mediaService = DependencyService.Get<IMediaService>();
        return mediaService.ResizeImage(imageData, width, height, imagePath);
    }
}
