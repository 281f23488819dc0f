using System;
using System.Windows.Forms;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.SoldaTor
{
    public class CorrectStrings
    {
        public static string UnEscapeXML(string stringToParse)
        {
            string tmpString = stringToParse;

            tmpString = tmpString.Replace("&lt;", "<");
            tmpString = tmpString.Replace("&gt;", ">");
            tmpString = tmpString.Replace("&quot;", "\"");
            tmpString = tmpString.Replace("&apos;", "'");
            // Decoding "&amp;" last keeps "&amp;lt;" as the text "&lt;". Decoding it first would
            // turn it into "<".
            tmpString = tmpString.Replace("&amp;", "&");

            return tmpString;
        }

        /// <summary>
        /// We need to replace any "&" with "&&" so that it will show up correctly on the binded GUI controls
        /// By making the "&" use as a literal, rather than an accelerator key
        /// </summary>
        public static string DisplayAmpersand(string stringWithAnd)
        {
            string tmpString = stringWithAnd;

            if ( tmpString.Contains("&") )
            {
                // "R&B" becomes "R&&B". Running this twice gives "R&&&&B", so apply it once per
                // string.
                tmpString = tmpString.Replace("&", "&&");
            }

            return tmpString;
        }
    }
}
