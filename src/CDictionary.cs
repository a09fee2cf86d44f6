/*
 * Looks up the word in WordLookup on a dictionary web page and scrapes pronunciation, synonyms,
 * numbered meanings, an audio link and, for Google only, usage examples into public static
 * strings. GetWordDefinition is the entry point: it clears the output fields, checks the word,
 * then picks one of two provider routines based on WebProvider. Each routine downloads the page
 * into HtmlString with GetData_Html, then cuts a marker-bounded region into HtmlSubstring with
 * GetData_SubHtml. It then pulls out each field by passing start and end markers to CGlobalWeb
 * helpers and reading CGlobalWeb.webPageOutput. Failures are passed along in LastFetchError, which
 * each step checks before it goes on, and exceptions are caught and returned as "Exception: ..."
 * strings.
 */
using System;
using System.Collections.Generic;

namespace mySpellingGenie
{
    /// <summary>
    /// Every member is static, so each lookup reads and overwrites the same fields. A caller sets
    /// WordLookup and WebProvider, calls GetWordDefinition, then reads the output fields,
    /// LastFetchError and ProcessingTime.
    /// </summary>
    public static class CDictionary
    {
        #region Declarations

        /// <summary>
        /// Holds the whole page text from the last download. It is copied from
        /// CGlobalWeb.webPageOutput at the end of GetData_Html, even when both fetch attempts
        /// failed.
        /// </summary>
        public static string HtmlString = "";
        /// <summary>
        /// Holds the part of HtmlString between the provider's region markers. It is cleared at the
        /// start of GetData_SubHtml, so it stays empty when the markers are not found. Most field
        /// extractions search here. The Dictionary synonyms search HtmlString instead.
        /// </summary>
        public static string HtmlSubstring = "";

        public static string LastFetchDatetime = "";
        /// <summary>
        /// Set to "Begin" when a lookup starts. Set to "Done" when it finishes, when validation or
        /// the download fails, or when an exception is caught.
        /// </summary>
        public static string LastFetchStatus = "";
        /// <summary>
        /// Empty means no error so far, and every step tests it after calling a helper.
        /// GetWordDefinition also copies any non-"True" return from a provider routine into it.
        /// </summary>
        public static string LastFetchError = "";
        /// <summary>
        /// Text such as "2 seconds. (340 mSecs)", built by ComputeProcessingTime from oStartTime.
        /// </summary>
        public static string ProcessingTime = "";
        /// <summary>
        /// Readable per-lookup report, cleared by GetWordDefinition. Only GetWordDefinition and the
        /// Dictionary routine append to it; the Google routine writes nothing here.
        /// </summary>
        public static string LastFetchLog = "";
        /// <summary>
        /// Set by ComputeProcessingTime("Start"). Every later "End" call measures from this same
        /// moment until the next "Start".
        /// </summary>
        private static DateTime oStartTime;

        /// <summary>
        /// Matched by exact, case-sensitive comparison. Any value other than "Dictionary" or
        /// "Google" means nothing is fetched, LastFetchError stays empty and GetWordDefinition
        /// still returns "True".
        /// </summary>
        public static string WebProvider = "Dictionary";            // Dictionary, Google
        /// <summary>
        /// Base address for the current fetch. GetData_Html replaces it with one of the two
        /// addresses below, and the escaped word is appended to it.
        /// </summary>
        private static string WebAddress = "http://dictionary.reference.com/browse/";
        private static string WebAddressDefault = "http://dictionary.reference.com/browse/";
        private static string WebAddressGoogle = "http://www.google.com/dictionary?langpair=en%7Cen&q=";

        /// <summary>
        /// Start and end markers of the Dictionary page region copied into HtmlSubstring. If either
        /// is missing, GetData_SubHtml sets an error and no field is parsed.
        /// </summary>
        private static string HtmlSubstringParseStringStart = "<h2 class=";
        private static string HtmlSubstringParseStringEnd = "Dictionary.com Unabridged";
        /// <summary>
        /// The same region markers for the Google page.
        /// </summary>
        private static string HtmlSubstringGoogleParseStringStart = ">Dictionary</span>";
        private static string HtmlSubstringGoogleParseStringEnd = "dscl-glb";

        /// <summary>
        /// Start markers here and below may hold several pieces joined by '|'. They are passed
        /// unchanged to CGlobalWeb.GetSubstring_FromStartEnd, along with the text to search and an
        /// end marker.
        /// </summary>
        private static string AudioParseStringStart = "audio=|\"";
        private static string AudioParseStringEnd = "\"";
        private static string AudioGoogleParseStringStart = "<object|<a href=|\"";
        private static string AudioGoogleParseStringEnd = "\"";

        /// <summary>
        /// Dictionary pronunciation lies after "Show Spelled" and "[" and up to the next "]"; it is
        /// then split into rows on "&lt;span".
        /// </summary>
        private static string PronouncedAsParseStringStart = "Show Spelled|[";
        private static string PronouncedAsParseStringEnd = "]";
        private static string PronouncedAsGoogleParseStringStart = "<span|<span|<span";
        private static string PronouncedAsGoogleParseStringEnd = "<object";

        /// <summary>
        /// Dictionary synonym block; it is split into rows on "&lt;/div&gt;" and each row gives one
        /// link text.
        /// </summary>
        private static string SynonymsParseStringStart = ">Synonyms</div>|<div|>";
        private static string SynonymsParseStringEnd = "<span";
        private static string SynonymsGoogleParseStringStart = ">Synonyms:</div>|<span";
        private static string SynonymsGoogleParseStringEnd = "</li>";

        /// <summary>
        /// Dictionary meaning region; it is split into rows on "dnindex", one row per numbered
        /// sense.
        /// </summary>
        private static string WordMeaningParseStringStart = ">Show IPA<|body";
        private static string WordMeaningParseStringEnd = "Lsentnce";
        private static string WordMeaningGoogleParseStringStart = "<object|<ul|dct-em";
        private static string WordMeaningGoogleParseStringEnd = "<h3";

        /// <summary>
        /// Only the Google routine parses usage examples, so UsageExamples stays empty for the
        /// Dictionary provider.
        /// </summary>
        private static string UsageExamplesGoogleParseStringStart = "<h3>Usage examples";
        private static string UsageExamplesGoogleParseStringEnd = "</ul>";

        /// <summary>
        /// The word to look up. GetData_CheckData rejects it before any fetch if it is empty or
        /// contains a space.
        /// </summary>
        public static string WordLookup = "";
        /// <summary>
        /// These output fields are cleared by GetWordDefinition and then built up with +=. Calling
        /// a provider routine directly, without that reset, appends to the previous word's results.
        /// </summary>
        public static string AudioWavUrl = "";
        public static string PronouncedAs = "";
        public static string WordMeanings = "";
        public static string WordSynonyms = "";
        public static string UsageExamples = "";

        #endregion

        #region Methods

        /// <summary>
        /// Returns "False" when the word fails validation, and "Exception: ..." when something here
        /// throws. Otherwise it returns "True", even when the provider routine failed. In that case
        /// the failure text is in LastFetchError, so callers must check that field and not only the
        /// return value.
        /// </summary>
        public static string GetWordDefinition()
        {
            string strResult = "";
            string strStatus = "";

            try
            {
                // Status, error and log are reset before validation, so the LastFetchError check
                // below sees only this lookup's errors.
                LastFetchStatus = "Begin";
                LastFetchError = "";
                LastFetchLog = "";

                strStatus = "Get Word Definition; Begin";
                LogMessage("CDictionary", "GetWordDefinition", strStatus, "Begin", "------------ Get Word Definition ---------------");

                // The Google routine calls ComputeProcessingTime("Start") again, so for that
                // provider the final time covers only its own work, not validation.
                ComputeProcessingTime("Start");
                AudioWavUrl = "";
                PronouncedAs = "";
                WordMeanings = "";
                WordSynonyms = "";
                UsageExamples = "";

                // This returns nothing; it reports an empty word or one with a space only through
                // LastFetchError.
                GetData_CheckData();
                if (LastFetchError != "")
                {
                    // Output fields have already been cleared here, so a rejected word leaves them
                    // all empty.
                    return "False";
                }

                LastFetchLog += "Provider: " + WebProvider + Environment.NewLine;
                if (WebProvider == "Google")
                    strResult = GetWordDefinitionFromGoogle();
                else if (WebProvider == "Dictionary")
                    strResult = GetWordDefinitionFromDictionary();

                // A fetch or parse message naming the URL or markers becomes LastFetchError. The
                // method still logs, computes timing and returns "True".
                if (strResult != "True")
                    LastFetchError = strResult;

                LogMessage("CDictionary", "GetWordDefinition", strStatus, "End", "Done.");
                LastFetchStatus = "Done";

                // The final timing overwrites the value the provider routine computed.
                ComputeProcessingTime("End");
                strStatus = "Get Word Definition: End";
                LogMessage("CDictionary", "GetWordDefinition", strStatus, "End", "-------------- Done. Processing Time: " + ProcessingTime + " ---------------");

                return "True";
            }
            catch (Exception ex)
            {
                LastFetchStatus = "Done";
                // Exceptions thrown inside a provider routine are caught there and come back as a
                // string. This handler catches only failures in this method's own steps.
                LogMessage("CDictionary", "GetWordDefinition", strStatus, "Exception", "-------------- " + ex.Message + " ---------------");
                return "Exception: [GetWordDefinition]" + ex.Message;
            }
        }

        /// <summary>
        /// Scrapes Dictionary.com: it downloads the page, cuts the region, then fills AudioWavUrl,
        /// WordSynonyms, PronouncedAs and WordMeanings in that order, adding a section per field to
        /// LastFetchLog. It returns "True" on success. If the download or region cut fails, it
        /// returns an error message naming the URL or markers. If anything throws, it returns
        /// "Exception: ...".
        /// </summary>
        public static string GetWordDefinitionFromDictionary()
        {
            string strResult = "";
            string strStatus = "";
            string strData = "";
            string strModule = "";
            string strReturn = "";
            string[] oRows = null;

            // pos is scratch for index searches. intRowCntr counts meanings already written and
            // caps their number. intRowPass limits the tag-stripping passes per row.
            int pos = 0;
            int intRowCntr = 0;
            int intRowPass = 0;

            try
            {
                strModule = "Dictionary";

                // After this call, LastFetchError is non-empty only when both download attempts
                // failed.
                GetData_Html(strModule);
                if (LastFetchError != "")
                {
                    // The URL logged here already has the escaped word appended.
                    LastFetchLog += "Error: Website html." + Environment.NewLine;
                    LastFetchLog += "  URL: " + CGlobalWeb.webPageUrl + Environment.NewLine;
                    strReturn = "Error fetching '" + WordLookup + "' information from Dictionary.com" + Environment.NewLine + "URL: " + CGlobalWeb.webPageUrl;
                }
                else
                {
                    LastFetchLog += "Success: website html." + Environment.NewLine;
                    LastFetchLog += Environment.NewLine;

                    // Fills HtmlSubstring. It sets LastFetchError when either region marker is
                    // missing from the page.
                    GetData_SubHtml(strModule);
                    if (LastFetchError != "")
                    {
                        LastFetchLog += "Error: Website subhtml." + Environment.NewLine;
                        LastFetchLog += "  Parsing String Start: " + HtmlSubstringParseStringStart + Environment.NewLine;
                        LastFetchLog += "  Parsing String End: " + HtmlSubstringParseStringEnd + Environment.NewLine;
                        strReturn = "Error parsing Dictionary.com web page." + Environment.NewLine + "Parsing String Start: " + HtmlSubstringParseStringStart + Environment.NewLine + "Parsing String End: " + HtmlSubstringParseStringEnd;
                    }
                    else
                    {
                        LastFetchLog += "Success: website subhtml." + Environment.NewLine;
                        LastFetchLog += Environment.NewLine;

                        /* --------------------------------------------------------------- */
                        strStatus = "Data: Audio WAV Url";
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Begin", "Parsing " + strStatus + ".....");
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String Start: " + AudioParseStringStart);
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String End: " + AudioParseStringEnd);

                        // AudioWavUrl is assigned only when the helper returns "True", so it stays
                        // empty when the markers do not match.
                        strResult = CGlobalWeb.GetSubstring_FromStartEnd(AudioParseStringStart, HtmlSubstring, AudioParseStringEnd);
                        if (strResult == "True")
                            AudioWavUrl = CGlobalWeb.webPageOutput;

                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", strStatus + ": " + AudioWavUrl);
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "End", "Done.");

                        LastFetchLog += "Audio WAV URL: ====================================" + Environment.NewLine;
                        LastFetchLog += "  Parsing String Start: " + AudioParseStringStart + Environment.NewLine;
                        LastFetchLog += "  Parsing String End: " + AudioParseStringEnd + Environment.NewLine;
                        LastFetchLog += "  Audio WAV URL: " + AudioWavUrl + Environment.NewLine;
                        LastFetchLog += Environment.NewLine;

                        /* --------------------------------------------------------------- */
                        strStatus = "Data: Synonyms";
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Begin", "Parsing " + strStatus + ".....");
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String Start: " + SynonymsParseStringStart);
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String End: " + SynonymsParseStringEnd);

                        // Synonyms are searched in the whole page, not the cut region, so they are
                        // found even outside the region markers. webPageOutput is read whether or
                        // not this call returned "True".
                        strResult = CGlobalWeb.GetSubstring_FromStartEnd(SynonymsParseStringStart, HtmlString, SynonymsParseStringEnd);
                        strData = CGlobalWeb.webPageOutput;
                        string strSynonymsStringTemp = strData;
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "HTML Substring = " + strData);

                        // Each non-blank row gives the text of its link, between "<a class" then
                        // ">" and "</a>", followed by ", ". So a non-empty result ends in ", ".
                        // Example: rows "<a class=s>big</a>" and "<a class=s>large</a>" give "big,
                        // large, ".
                        strResult = CGlobalWeb.ParseHtml_MultipleRowsGet("</div>", strData);
                        if (strResult == "True")
                        {
                            oRows = CGlobalWeb.DataRowsArray;
                            foreach (string strRow in oRows)
                            {
                                if (strRow.Trim() != "")
                                {
                                    strData = strRow.Trim();
                                    LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Processing Row \n" + strData);

                                    strResult = CGlobalWeb.GetSubstring_FromStartEnd("<a class|>", strData, "</a>");
                                    if (strResult == "True")
                                       WordSynonyms += CGlobalWeb.webPageOutput + ", ";

                                    // This logs webPageOutput even when the row's extraction did
                                    // not return "True", so the log can show text that was not
                                    // appended.
                                    LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Synonym: " + CGlobalWeb.webPageOutput);
                                }
                            }
                        }

                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "End", "Done.");

                        // The log section records the markers and the raw substring, so a change
                        // in the page layout can be traced from LastFetchLog alone.
                        LastFetchLog += "Synonyms: =====================================" + Environment.NewLine;
                        LastFetchLog += "  Parsing Substring Start: " + SynonymsParseStringStart + Environment.NewLine;
                        LastFetchLog += "  Parsing Substring End: " + SynonymsParseStringEnd + Environment.NewLine;
                        LastFetchLog += "  Substring: " + strSynonymsStringTemp + Environment.NewLine;
                        LastFetchLog += "  Parsing multiple rows: </div>" + Environment.NewLine;
                        LastFetchLog += "  Parsing Row Start: <a class|>" + Environment.NewLine;
                        LastFetchLog += "  Parsing Row End: </a>" + Environment.NewLine;
                        LastFetchLog += "  Synonyms: " + WordSynonyms + Environment.NewLine;
                        LastFetchLog += Environment.NewLine;

                        /* --------------------------------------------------------------- */
                        strStatus = "Data: Pronounced As";
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Begin", "Parsing " + strStatus + ".....");
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String Start: " + PronouncedAsParseStringStart);
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String End: " + PronouncedAsParseStringEnd);

                        strResult = CGlobalWeb.GetSubstring_FromStartEnd(PronouncedAsParseStringStart, HtmlSubstring, PronouncedAsParseStringEnd);
                        strData = CGlobalWeb.webPageOutput;
                        string strPronAsStringTemp = strData;
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "HTML Substring = " + strData);

                        // Rows are joined with no separator. Each row loses its "</span>" closings
                        // and any leading class attribute up to the first '>'. An "<img" tag
                        // becomes a space. Example: ' class="p">ab<img src=y>cd</span>' becomes
                        // 'ab<img src=y>cd', then 'ab cd'.
                        strResult = CGlobalWeb.ParseHtml_MultipleRowsGet("<span", strData);
                        if (strResult == "True")
                        {
                            intRowCntr = 0;
                            oRows = CGlobalWeb.DataRowsArray;
                            foreach (string strRow in oRows)
                            {
                                if (strRow.Trim() != "")
                                {
                                    intRowCntr++;
                                    strData = strRow.Replace("</span>", "");
                                    if (strData.Trim() != "")
                                    {
                                        pos = strData.IndexOf("class=");
                                        if (pos >= 0)
                                        {
                                            // IndexOf finds the first '>' anywhere in the row.
                                            // Because the class attribute comes first, that is the
                                            // end of the opening span tag.
                                            pos = strData.IndexOf(">");
                                            if (pos >= 0)
                                                strData = strData.Substring(pos + 1);
                                        }

                                        pos = strData.IndexOf("<img");
                                        if (pos >= 0)
                                        {
                                            strResult = strData.Substring(0, pos);
                                            // The text before "<img" is kept, and the row is cut
                                            // after the first '>' in the string. That '>' closes
                                            // the image tag when no earlier '>' is left, as is the
                                            // case after the class step.
                                            pos = strData.IndexOf(">");
                                            if (pos >= 0)
                                                strData = strResult + " " + strData.Substring(pos + 1);
                                        }

                                        if (strData != "")
                                            PronouncedAs += strData;
                                    }
                                }
                            }
                        }

                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "End", "Done.");

                        LastFetchLog += "Pronounced As: ============================================ " + Environment.NewLine;
                        LastFetchLog += "  Parsing Substring Start: " + PronouncedAsParseStringStart + Environment.NewLine;
                        LastFetchLog += "  Parsing Substring End: " + PronouncedAsParseStringEnd + Environment.NewLine;
                        LastFetchLog += "  Substring: " + strPronAsStringTemp + Environment.NewLine;
                        LastFetchLog += "  Parsing multiple rows: </span>" + Environment.NewLine;
                        LastFetchLog += "  Pronounced As: " + PronouncedAs + Environment.NewLine;
                        LastFetchLog += Environment.NewLine;

                        /* --------------------------------------------------------------- */
                        strStatus = "Data: Word Definition";
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Begin", "Parsing " + strStatus + ".....");
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String Start: " + WordMeaningParseStringStart);
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String End: " + WordMeaningParseStringEnd);

                        // The meaning region runs from ">Show IPA<" and "body" to "Lsentnce", and
                        // is read from HtmlSubstring.
                        strResult = CGlobalWeb.GetSubstring_FromStartEnd(WordMeaningParseStringStart, HtmlSubstring, WordMeaningParseStringEnd);
                        strData = CGlobalWeb.webPageOutput;
                        string strDefSubStringTemp = strData;
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "HTML Substring = " + strData);

                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Splitting in Multiple Rows Using String: 'dnindex'");
                        strResult = CGlobalWeb.ParseHtml_MultipleRowsGet("dnindex", strData);
                        if (strResult == "True")
                        {
                            intRowCntr = 0;
                            oRows = CGlobalWeb.DataRowsArray;
                            LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Total Rows: " + oRows.Length.ToString());
                            foreach (string strRow in oRows)
                            {
                                // intRowCntr counts only meanings actually written, so at most
                                // nine are kept. After the ninth, the check 9 > 8 stops the loop
                                // at the next row. Blank or too-short rows do not count.
                                if (intRowCntr > 8) break;

                                if (strRow.Trim() != "")
                                {
                                    strData = strRow;
                                    LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Processing Row \n" + strData);

                                    LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String Start: dndata");
                                    LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String End: </div>");

                                    // Sense text lies between "dndata" then ">" and the next
                                    // "</div>".
                                    strResult = CGlobalWeb.GetSubstring_FromStartEnd("dndata|>", strData, "</div>");
                                    strData = CGlobalWeb.webPageOutput;
                                    LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "strData: " + strData);

                                    //Try with another substring
                                    if (strData == "" && oRows.Length == 1)
                                    {
                                        strData = strRow;
                                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Re-processing Row \n" + strData);

                                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String Start: luna-Ent");
                                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Info", "Parsing String End: </div>");

                                        strResult = CGlobalWeb.GetSubstring_FromStartEnd("luna-Ent|>", strData, "</div>");
                                        strData = CGlobalWeb.webPageOutput;
                                    }

                                    //To remove all HTML tags
                                    intRowPass = 0;
                                    pos = strData.IndexOf("<");
                                    while (pos >= 0 && intRowPass < 8)
                                    {
                                        intRowPass++;
                                        strResult = "";
                                        if (pos > 0)
                                        {
                                            strResult = strData.Substring(0, pos);
                                        }

                                        pos = strData.IndexOf(">");
                                        if (pos > 0)
                                        {
                                            strData = strResult + strData.Substring(pos + 1);
                                        }
                                        else
                                        {
                                            pos = strData.IndexOf("=");
                                            if (pos > 0)
                                                strData = strResult + strData.Substring(pos + 1);
                                        }

                                        // "</span>" and "</a>" are removed outright after each
                                        // pass, so they do not use up one of the eight passes.
                                        strData = strData.Replace("</span>", "").Replace("</a>", "");

                                        pos = strData.IndexOf("<");
                                    }

                                    // Only text of at least two characters is kept. It is numbered
                                    // from 1, one meaning per line, for example "1. large in
                                    // size".
                                    if (strData.Length > 1)
                                    {
                                        intRowCntr++;
                                        WordMeanings += intRowCntr.ToString() + ". " + strData + Environment.NewLine;
                                    }
                                }
                            }
                        }

                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "End", "Done.");

                        LastFetchLog += "Word Definition: ==========================================" + Environment.NewLine;
                        LastFetchLog += "  Parsing Substring Start: " + WordMeaningParseStringStart + Environment.NewLine;
                        LastFetchLog += "  Parsing Substring End: " + WordMeaningParseStringEnd + Environment.NewLine;
                        LastFetchLog += "  Substring: " + strDefSubStringTemp + Environment.NewLine;
                        LastFetchLog += "  Parsing multiple rows: dnindex" + Environment.NewLine;
                        LastFetchLog += "  Parsing Row Start: dndata" + Environment.NewLine;
                        LastFetchLog += "  Parsing Row End: </div>" + Environment.NewLine;
                        LastFetchLog += "  Word Definition: " + WordMeanings + Environment.NewLine;
                        LastFetchLog += Environment.NewLine;

                        // This path sets status and timing itself, and GetWordDefinition then
                        // overwrites both.
                        LastFetchStatus = "Done";
                        ComputeProcessingTime("End");
                        strStatus = "Get Word Definition: End";
                        LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "End", "-------------- Done. Processing Time: " + ProcessingTime + " ---------------");
                        strReturn = "True";
                    }
                }

                // strReturn is "True" only when both the download and the region cut succeeded.
                // Otherwise it holds the error message built above.
                return strReturn;
            }
            catch (Exception ex)
            {
                LastFetchStatus = "Done";
                LogMessage("CDictionary", "GetWordDefinitionFromDictionary", strStatus, "Exception", "-------------- " + ex.Message + " ---------------");
                return "Exception: [GetWordDefinitionFromDictionary]" + ex.Message;
            }
        }

        /// <summary>
        /// Scrapes Google with the same download and region steps, then fills PronouncedAs,
        /// WordSynonyms, WordMeanings, AudioWavUrl and UsageExamples in that order. Unlike the
        /// Dictionary routine, it resets status, error and timer itself, returns error messages at
        /// once, and writes nothing to LastFetchLog. It appends to the output fields, so they must
        /// already be cleared, as GetWordDefinition does.
        /// </summary>
        public static string GetWordDefinitionFromGoogle()
        {
            string strResult = "";
            string strStatus = "";
            string strData = "";
            string strModule = "";
            string[] oRows = null;
            int intResCounter = 0;

            try
            {
                strModule = "Google";

                // Resetting here means LastFetchError reflects only this routine, and the timer
                // started by GetWordDefinition is restarted.
                LastFetchStatus = "Begin";
                LastFetchError = "";

                strStatus = "Get Word Definition; Begin";
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Begin", "------------ Get Word Definition ---------------");
                ComputeProcessingTime("Start");

                GetData_Html(strModule);
                if (LastFetchError != "")
                {
                    // Nothing has been parsed yet, so every output field keeps the value it had
                    // before the call.
                    return "Error fetching Google dictionary information from the web." + Environment.NewLine + "URL: " + CGlobalWeb.webPageUrl;
                }

                GetData_SubHtml(strModule);
                if (LastFetchError != "")
                {
                    return "Error parsing Google dictionary information data page." + Environment.NewLine + "Parsing String Start: " + HtmlSubstringGoogleParseStringStart + Environment.NewLine + "Parsing String End: " + HtmlSubstringGoogleParseStringEnd;
                }

                /* --------------------------------------------------------------- */
                strStatus = "Data: Pronounced As";
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Begin", "Parsing " + strStatus + ".....");
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String Start: " + PronouncedAsGoogleParseStringStart);
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String End: " + PronouncedAsGoogleParseStringEnd);

                // Each non-blank row after splitting on "dct-tp" gives the text between the first
                // ">" and "</span>", with "&nbsp;" removed and trimmed. Non-empty pieces are
                // joined with ", ", leaving a trailing ", ".
                strResult = CGlobalWeb.GetSubstring_FromStartEnd(PronouncedAsGoogleParseStringStart, HtmlSubstring, PronouncedAsGoogleParseStringEnd);
                strData = CGlobalWeb.webPageOutput;
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "HTML Substring = " + strData);

                strResult = CGlobalWeb.ParseHtml_MultipleRowsGet("dct-tp", strData);
                if (strResult == "True")
                {
                    oRows = CGlobalWeb.DataRowsArray;
                    foreach (string strRow in oRows)
                    {
                        if (strRow.Trim() != "")
                        {
                            strData = strRow.Trim();
                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Processing Row \n" + strData);

                            strResult = CGlobalWeb.GetSubstring_FromStartEnd(">", strData, "</span>");
                            // The helper's shared output field is rewritten in place, so the check
                            // and log below see the cleaned text. Here only a non-empty result is
                            // required, not a "True" return.
                            CGlobalWeb.webPageOutput = CGlobalWeb.webPageOutput.Replace("&nbsp;", "").Trim();
                            if (CGlobalWeb.webPageOutput != "")
                                PronouncedAs += CGlobalWeb.webPageOutput + ", ";

                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Pronounced As: " + CGlobalWeb.webPageOutput);
                        }
                    }
                }

                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "End", "Done.");

                /* --------------------------------------------------------------- */
                strStatus = "Data: Synonyms";
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Begin", "Parsing " + strStatus + ".....");
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String Start: " + SynonymsGoogleParseStringStart);
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String End: " + SynonymsGoogleParseStringEnd);

                strResult = CGlobalWeb.GetSubstring_FromStartEnd(SynonymsGoogleParseStringStart, HtmlSubstring, SynonymsGoogleParseStringEnd);
                strData = CGlobalWeb.webPageOutput;
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "HTML Substring = " + strData);

                // Synonyms are links: the block is split on "<a", and each row gives its text
                // between "href=" then ">" and "</a". The cleanup and ", " joining are the same as
                // for pronunciation.
                strResult = CGlobalWeb.ParseHtml_MultipleRowsGet("<a", strData);
                if (strResult == "True")
                {
                    oRows = CGlobalWeb.DataRowsArray;
                    foreach (string strRow in oRows)
                    {
                        if (strRow.Trim() != "")
                        {
                            strData = strRow.Trim();
                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Processing Row \n" + strData);

                            strResult = CGlobalWeb.GetSubstring_FromStartEnd("href=|>", strData, "</a");
                            CGlobalWeb.webPageOutput = CGlobalWeb.webPageOutput.Replace("&nbsp;", "").Trim();
                            if (CGlobalWeb.webPageOutput != "")
                                WordSynonyms += CGlobalWeb.webPageOutput + ", ";

                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Synonym: " + CGlobalWeb.webPageOutput);
                        }
                    }
                }

                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "End", "Done.");

                /* --------------------------------------------------------------- */
                strStatus = "Data: Definition";
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Begin", "Parsing " + strStatus + ".....");
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String Start: " + WordMeaningGoogleParseStringStart);
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String End: " + WordMeaningGoogleParseStringEnd);

                strResult = CGlobalWeb.GetSubstring_FromStartEnd(WordMeaningGoogleParseStringStart, HtmlSubstring, WordMeaningGoogleParseStringEnd);
                strData = CGlobalWeb.webPageOutput;
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "HTML Substring = " + strData);

                // Each "<li" row gives the text after "dct-em", "dct-tt" and ">" up to "</span>".
                // It is kept only when the helper returned "True" and the cleaned text is
                // non-empty. "<em>" tags are removed and meanings are numbered from 1, one per
                // line, with no cap on their count.
                strResult = CGlobalWeb.ParseHtml_MultipleRowsGet("<li", strData);
                if (strResult == "True")
                {
                    oRows = CGlobalWeb.DataRowsArray;
                    intResCounter = 0;
                    foreach (string strRow in oRows)
                    {
                        if (strRow.Trim() != "")
                        {
                            strData = strRow.Trim();
                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Processing Row \n" + strData);

                            strResult = CGlobalWeb.GetSubstring_FromStartEnd("dct-em|dct-tt|>", strData, "</span>");
                            CGlobalWeb.webPageOutput = CGlobalWeb.webPageOutput.Replace("&nbsp;", "").Trim();
                            if (strResult == "True" && CGlobalWeb.webPageOutput != "")
                            {
                                intResCounter++;
                                WordMeanings += intResCounter.ToString() + ". " + CGlobalWeb.webPageOutput.Replace("<em>", "").Replace("</em>", "") + Environment.NewLine;
                            }

                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Definition: " + CGlobalWeb.webPageOutput);
                        }
                    }
                }

                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "End", "Done.");

                /* --------------------------------------------------------------- */
                strStatus = "Data: Audio WAV Url";
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Begin", "Parsing " + strStatus + ".....");
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String Start: " + AudioGoogleParseStringStart);
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String End: " + AudioGoogleParseStringEnd);

                strResult = CGlobalWeb.GetSubstring_FromStartEnd(AudioGoogleParseStringStart, HtmlSubstring, AudioGoogleParseStringEnd);
                // Assigned only on success, so on no match AudioWavUrl stays empty. Quotes are
                // stripped because the end marker is a quote as well.
                if (strResult == "True")
                    AudioWavUrl = CGlobalWeb.webPageOutput.Replace("\"", "");
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", strStatus + ": " + AudioWavUrl);
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "End", "Done.");

                /* --------------------------------------------------------------- */
                strStatus = "Data: Usage Examples";
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Begin", "Parsing " + strStatus + ".....");
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String Start: " + UsageExamplesGoogleParseStringStart);
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String End: " + UsageExamplesGoogleParseStringEnd);

                // Examples lie between "<h3>Usage examples" and the next "</ul>", and are split
                // into rows on "<li>".
                strResult = CGlobalWeb.GetSubstring_FromStartEnd(UsageExamplesGoogleParseStringStart, HtmlSubstring, UsageExamplesGoogleParseStringEnd);
                strData = CGlobalWeb.webPageOutput;
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "HTML Substring = " + strData);

                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Splitting in Multiple Rows Using String: '<li>'");
                strResult = CGlobalWeb.ParseHtml_MultipleRowsGet("<li>", strData);
                if (strResult == "True")
                {
                    intResCounter = 0;
                    oRows = CGlobalWeb.DataRowsArray;
                    LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Total Rows: " + oRows.Length.ToString());
                    foreach (string strRow in oRows)
                    {
                        if (strRow.Trim() != "")
                        {
                            strData = strRow;
                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Processing Row \n" + strData);

                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String Start: <div>");
                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "Parsing String End: </div>");

                            // Each row's text between "<div" then ">" and "</div>" is taken, with
                            // bold tags removed. webPageOutput is read whether or not the call
                            // succeeded.
                            strResult = CGlobalWeb.GetSubstring_FromStartEnd("<div|>", strData, "</div>");
                            strData = CGlobalWeb.webPageOutput.Replace("<b>", "").Replace("</b>", "");
                            LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Info", "strData: " + strData);

                            // As with the Dictionary meanings, text of fewer than two characters
                            // is skipped. The counter was reset, so examples are numbered from 1.
                            if (strData.Length > 1)
                            {
                                intResCounter++;
                                UsageExamples += intResCounter.ToString() + ". " + strData + Environment.NewLine;
                            }
                        }
                    }
                }

                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "End", "Done.");

                // GetWordDefinition overwrites this status and timing after the routine returns.
                LastFetchStatus = "Done";
                ComputeProcessingTime("End");
                strStatus = "Get Word Definition: End";
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "End", "-------------- Done. Processing Time: " + ProcessingTime + " ---------------");
                return "True";
            }
            catch (Exception ex)
            {
                LastFetchStatus = "Done";
                LogMessage("CDictionary", "GetWordDefinitionFromGoogle", strStatus, "Exception", "-------------- " + ex.Message + " ---------------");
                return "Exception: [GetWordDefinitionFromGoogle]" + ex.Message;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets LastFetchError to "Word is empty" or "Invalid Word (contains space)" and returns.
        /// Otherwise it leaves the field as the caller reset it. Only the space character is
        /// tested, so "ice cream" is rejected while a word with a tab passes. An exception here is
        /// only logged and does not set LastFetchError.
        /// </summary>
        private static void GetData_CheckData()
        {
            string strResult = "";
            string strStatus = "";
            int intPosn = 0;

            try
            {
                strStatus = "GetData_CheckData";
                strResult = "Checking Word";
                LogMessage("CDictionary", strStatus, strResult, "Begin", "Checking Word: '" + WordLookup + "'");

                intPosn = WordLookup.IndexOf(" ");
                if (WordLookup == "" || intPosn >= 0)
                {
                    LastFetchStatus = "Done";

                    if (WordLookup == "")
                        LastFetchError = "Word is empty";
                    else
                        LastFetchError = "Invalid Word (contains space)";

                    // Fills ProcessingTime for the log line below. GetWordDefinition does not
                    // recompute it on this early return.
                    ComputeProcessingTime("End");
                    LogMessage("CDictionary", strStatus, strResult, "Error", "Error: " + LastFetchError);
                    LogMessage("CDictionary", strStatus, strResult, "End", "Done. Processing Time: " + ProcessingTime);
                    return;
                }
            }
            catch (Exception ex)
            {
                ComputeProcessingTime("End");
                LogMessage("CDictionary", strStatus, strResult, "Exception", "Exception: " + ex.Message);
                LogMessage("CDictionary", strStatus, strResult, "End", "Done. Processing Time: " + ProcessingTime);
            }
        }

        /// <summary>
        /// Downloads the page for WordLookup through CGlobalWeb.GetWebPageOutput, with one
        /// immediate retry at the same URL. LastFetchError is set only when both attempts return
        /// something other than "True". HtmlString is copied from CGlobalWeb.webPageOutput in every
        /// case that reaches the end of the try block.
        /// </summary>
        private static void GetData_Html(string pProvider)
        {
            string strResult = "";
            string strStatus = "";
            string strTask = "";
            int intAttempt = 1;

            try
            {
                strStatus = "GetData_Html";
                strTask = "Website Html";

                // An unknown provider keeps WebAddress from the previous call; at first it holds
                // the Dictionary address.
                if (pProvider == "Google")
                    WebAddress = WebAddressGoogle;
                else if (pProvider == "Dictionary")
                    WebAddress = WebAddressDefault;

                // WordLookup is appended encoded. Validation has already excluded spaces.
                CGlobalWeb.webPageUrl = WebAddress + Uri.EscapeDataString(WordLookup);

                LogMessage("CDictionary", strStatus, strTask, "Begin", "Fetching Website Html.....Word: " + WordLookup);
                LogMessage("CDictionary", strStatus, "URL", "Info", "URL: " + CGlobalWeb.webPageUrl);

                strResult = CGlobalWeb.GetWebPageOutput();
                if (strResult != "True")
                {
                    // Fills ProcessingTime for the failure log line. A later "End" call measures
                    // again from the same start, so this value is only temporary.
                    ComputeProcessingTime("End");
                    LogMessage("CDictionary", strStatus, strTask, "Error", "Error: " + strResult);
                    LogMessage("CDictionary", strStatus, strTask, "End", "Done. Processing Time: " + ProcessingTime);

                    intAttempt++;

                    LogMessage("CDictionary", strStatus, strTask, "Begin", "Re-fetching Website Html.....Word: " + WordLookup);
                    LogMessage("CDictionary", strStatus, "URL", "Info", "URL: " + CGlobalWeb.webPageUrl);

                    strResult = CGlobalWeb.GetWebPageOutput();
                    if (strResult != "True")
                    {
                        LastFetchStatus = "Done";
                        // Set only after the second failure. This fixed message replaces whatever
                        // text the helper returned, which appears only in the debug log.
                        LastFetchError = "Time out error or Internet connection not available";
                    }
                }

                LogMessage("CDictionary", strStatus, strTask, "End", "Done.");
                // After a failed download this copies whatever text the helper left in
                // webPageOutput.
                HtmlString = CGlobalWeb.webPageOutput;
            }
            catch (Exception ex)
            {
                ComputeProcessingTime("End");
                LogMessage("CDictionary", strStatus, strTask, "Exception", "Exception: " + ex.Message);
                LogMessage("CDictionary", strStatus, strTask, "End", "Done. Processing Time: " + ProcessingTime);
            }
        }

        /// <summary>
        /// Cuts HtmlSubstring out of HtmlString with the provider's region markers. For an unknown
        /// provider no cut is tried: strResult stays empty, so the error branch runs.
        /// </summary>
        private static void GetData_SubHtml(string pProvider)
        {
            string strResult = "";
            string strStatus = "";
            string strTask = "";

            try
            {
                // Cleared first, so a failed cut never leaves the previous word's region behind.
                HtmlSubstring = "";
                strStatus = "GetData_SubHtml";
                strTask = "Website Sub Html";

                LogMessage("CDictionary", strStatus, strTask, "Begin", "Parsing Sub Html substring.....");
                if (pProvider == "Google")
                {
                    LogMessage("CDictionary", strStatus, strTask, "Info", "Parsing String Start: " + HtmlSubstringGoogleParseStringStart);
                    LogMessage("CDictionary", strStatus, strTask, "Info", "Parsing String End: " + HtmlSubstringGoogleParseStringEnd);

                    strResult = CGlobalWeb.GetSubstring_FromStartEnd(HtmlSubstringGoogleParseStringStart, HtmlString, HtmlSubstringGoogleParseStringEnd);

                }
                else if (pProvider == "Dictionary")
                {
                    LogMessage("CDictionary", strStatus, strTask, "Info", "Parsing String Start: " + HtmlSubstringParseStringStart);
                    LogMessage("CDictionary", strStatus, strTask, "Info", "Parsing String End: " + HtmlSubstringParseStringEnd);

                    strResult = CGlobalWeb.GetSubstring_FromStartEnd(HtmlSubstringParseStringStart, HtmlString, HtmlSubstringParseStringEnd);
                }

                // The same message covers every case where the markers are missing, whether the
                // page is for an unknown word or is not the expected page.
                if (strResult != "True")
                {
                    LastFetchStatus = "Done";
                    LastFetchError = "Invalid word or Internet connection not available";
                    ComputeProcessingTime("End");
                    LogMessage("CDictionary", strStatus, strTask, "Error", "Error: " + strResult);

                    strTask = "Get Word Definition: End";
                    LogMessage("CDictionary", strStatus, strTask, "End", "Done. Processing Time: " + ProcessingTime);
                }
                else
                {
                    // This is set only on success, so the provider routines can rely on a
                    // non-empty LastFetchError to mean HtmlSubstring is empty.
                    HtmlSubstring = CGlobalWeb.webPageOutput;
                }

                LogMessage("CDictionary", strStatus, strTask, "End", "Done.");
            }
            catch (Exception ex)
            {
                ComputeProcessingTime("End");
                LogMessage("CDictionary", strStatus, strTask, "Exception", "Exception: " + ex.Message);
                LogMessage("CDictionary", strStatus, strTask, "End", "Done. Processing Time: " + ProcessingTime);
            }
        }

        /// <summary>
        /// "Start" records the time. Any other value reports the time elapsed since then.
        /// ProcessingTime uses the whole seconds and the Milliseconds part of the span, so 1.25 s
        /// gives "1 seconds. (250 mSecs)" and 65.1 s gives "65 seconds. (100 mSecs)".
        /// </summary>
        private static void ComputeProcessingTime(string pType)
        {
            if (pType == "Start")
            {
                ProcessingTime = "";
                oStartTime = System.DateTime.Now;
                return;
            }

            // Several "End" calls in one lookup each overwrite ProcessingTime, and the last one
            // wins.
            DateTime oEndTime = System.DateTime.Now;

            TimeSpan timeSpent = oEndTime - oStartTime;

            int iSec = (int)timeSpent.TotalSeconds;

            ProcessingTime = iSec.ToString() + " seconds. (" + timeSpent.Milliseconds.ToString() + " mSecs)";
        }

        /// <summary>
        /// When CGlobalAppln.ApplnDebugMode is true, appends one tab-separated line to
        /// CGlobalAppln.ApplnDebugString: the current time, module, method, task, status and
        /// message. Otherwise the message is dropped.
        /// </summary>
        private static void LogMessage(string pModule, string pMethod, string pTask, string pStatus, string pMsg)
        {
            char chrTab = '\t';
            if (CGlobalAppln.ApplnDebugMode)
                CGlobalAppln.ApplnDebugString += System.DateTime.Now.ToString() + chrTab + pModule + chrTab + pMethod + chrTab + pTask + chrTab + pStatus + chrTab + pMsg + Environment.NewLine;
        }

    #endregion
    }
}
