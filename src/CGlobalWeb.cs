/*
 * Fetches a web page and cuts pieces out of text by literal or regex markers. Methods report their
 * outcome as a string, "True" on success or an error message otherwise. Several write their real
 * result into the shared static fields rather than returning it, so a caller checks for "True" and
 * then reads webPageOutput or DataRowsArray. A typical path is GetWebPageOutput filling
 * webPageOutput, then GetSubstring_FromStartEnd or GetData narrowing text passed to them, and each
 * call overwrites the field.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace mySpellingGenie
{
    public static class CGlobalWeb
    {
        //useful web calls
        public static string webPageUrl = "http://moneycentral.msn.com/detail/stock_quote?Symbol=C";
        /// <summary>
        /// Each method that fills this clears it first, so after a failure it is empty or holds
        /// only a partial cut.
        /// </summary>
        public static string webPageOutput = "";
        public static string[] DataRowsArray;
        /// <summary>
        /// Rebuilt by GetSubstring_FromStartEnd with one line per start piece and the index it was
        /// found at, -1 for the piece that stopped the search.
        /// </summary>
        public static string DebugString = "";

        public static string GetWebPageOutput()
        {
            webPageOutput = "";

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(webPageUrl);

                //set up the timeout values.
                request.Timeout = 5000;//(time = milliseconds)

                //establish the content type of the web request.
                request.ContentType = "text/html; charset=UTF-8";

                //send request receive response
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                // Only logs what the server reports; the body below is decoded as UTF-8 whatever
                // charset it names.
                Debug.WriteLine(response.CharacterSet + "; "
                + response.ContentEncoding + "; " + response.ContentType);

                //read webpage output
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    webPageOutput = sr.ReadToEnd();
                    sr.Close();
                    response.Close();
                }

                return "True";
            }

            catch (Exception Error)
            {
                // Timeouts after the 5000 ms above and HTTP errors land here, and webPageOutput
                // stays empty.
                return Error.Message;
            }
        }

        /// <summary>
        /// Uses the current thread's culture. ToTitleCase leaves all-uppercase words as they are,
        /// so "NEW york" becomes "NEW York".
        /// </summary>
        public static string FormatString_ProperCase(string pData)
        {
            try
            {
                CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
                TextInfo textInfo = cultureInfo.TextInfo;

                //Finally, format it.
                return textInfo.ToTitleCase(pData);
            }
            catch (Exception)
            {
                // On failure, such as a null pData, the input comes back unchanged.
                return pData;
            }
        }

        /// <summary>
        /// Example: start "&lt;td&gt;|&lt;b&gt;", source "x&lt;td&gt;a&lt;b&gt;42&lt;/b&gt;", end
        /// "&lt;/b&gt;". The first piece leaves "a&lt;b&gt;42&lt;/b&gt;", the second leaves
        /// "42&lt;/b&gt;", and the end cut leaves "42" in webPageOutput.
        /// </summary>
        public static string GetSubstring_FromStartEnd(string pDataStart, string pSource, string pDataEnd)
        {
            int positionStart = -1;
            int positionEnd = -1;
            string source = "";

            try
            {
                webPageOutput = "";
                DebugString = "";

                //get starting source
                string[] strDataArray = pDataStart.Split('|');
                source = pSource;

                foreach (string strData in strDataArray)
                {
                    positionStart = source.IndexOf(strData);

                    DebugString = DebugString + strData + "; " + positionStart.ToString() + Environment.NewLine;

                    if (positionStart > -1)
                    {
                        // Cuts right after the whole matched piece. Each piece of pDataStart,
                        // split on '|', is searched for in what the previous piece left, so the
                        // order of the pieces matters.
                        webPageOutput = source.Substring(positionStart + strData.Length).Replace("&nbsp;", "");
                    }
                    else
                    {
                        // webPageOutput keeps whatever the earlier pieces already cut.
                        return "Unable to get subset of webpage source. strData=" + strData + "; pSource=" + source;
                    }

                    source = webPageOutput;
                }

                //get ending source
                if (pDataEnd != "")
                {
                    // The end marker is searched only in the text left after the last start piece.
                    // If it is missing, the text is kept whole and the method still returns
                    // "True".
                    positionEnd = webPageOutput.IndexOf(pDataEnd);

                    if (positionEnd > -1)
                    {
                        webPageOutput = webPageOutput.Substring(0, positionEnd);
                    }
                }

                return "True";
            }

            catch (Exception Error)
            {
                return "Exception: [GetSubstring_FromStartEnd] " + Error.Message;
            }
        }

        public static string ParseHtml_MultipleRowsGet(string pData, string pHtmlString)
        {
            try
            {
                // pData is a regular expression, not literal text, so characters such as '|' or
                // '.' must be escaped. Text before the first match becomes element 0.
                DataRowsArray = Regex.Split(pHtmlString, pData);

                return "True";
            }

            catch (Exception Error)
            {
                return "Exception: [ParseHtml_MultipleRowsGet] " + Error.Message;
            }
        }

        public static string ParseHtml_MultipleRowsProcess(string[] pDataRows)
        {
            string strReturn;

            //goes through rows
            try
            {
                foreach (string DataRow in pDataRows)
                {

                }

                strReturn = "True";
            }

            catch (Exception Error)
            {
                strReturn = "Exception: [ParseHtml_MultipleRowsProcess] " + Error.Message;
            }

            return strReturn;
        }

        public static string GetData(string pDataEnd, string pSource)
        {
            int position = -1;

            try
            {
                webPageOutput = "";

                // Keeps the text before the first occurrence of pDataEnd. An empty pDataEnd
                // matches at 0 and leaves webPageOutput empty but returns "True".
                position = pSource.IndexOf(pDataEnd);
                if (position > -1)
                {
                    webPageOutput = pSource.Substring(0, position);
                }
                else
                {
                    return "Unable to get data.";
                }

                return "True";
            }

            catch (Exception Error)
            {
                return "Exception: [GetData] " + Error.Message;
            }
        }
    }
}
