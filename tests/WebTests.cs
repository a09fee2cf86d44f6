/*
 * These xUnit tests drive word lookups, page fetching, HTML-cutting helpers and an internet-status
 * check through static members of CDictionary, CGlobalWeb, CGlobalAppln and CInternetStatus. Each
 * test instance builds a WebStandIn whose Page function answers every proxied request, so the
 * lookups read pages chosen by URL rather than live sites. A lookup is order-dependent: set the
 * provider and word, call GetWordDefinition, then read the static result fields. The shared static
 * settings are reset in Dispose, and the status tests run CInternetStatus on one Windows Forms
 * message-loop thread.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using mySpellingGenie;
using Xunit;

namespace Spelling.Tests
{
    public class WebTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh listener on a free port, and the default proxy is pointed at it,
        /// so requests to any host end up in Page.
        /// </summary>
        private readonly WebStandIn _Web = new WebStandIn(Page);

        /// <summary>
        /// CDictionary and CGlobalAppln values are static, so without this reset a provider or
        /// debug mode set by one test would carry into the next.
        /// </summary>
        public void Dispose()
        {
            _Web.Dispose();
            CDictionary.WebProvider = "Dictionary";
            CGlobalAppln.ApplnDebugMode = false;
        }

        private static string Page(Uri pUrl)
        {
            // The word is the last path segment, e.g. "/browse/cat" gives "cat", and "/" gives "".
            string word = pUrl.AbsolutePath.Substring(pUrl.AbsolutePath.LastIndexOf('/') + 1);
            // For "/dictionary" the word is whatever follows the last "q=" in the query, e.g.
            // "?q=dog" gives "dog".
            if (pUrl.AbsolutePath == "/dictionary")
                word = pUrl.Query.Substring(pUrl.Query.LastIndexOf("q=") + 2);
            // A null page is answered with 404, which the tests expect to surface as an "Error
            // fetching" message.
            if (word == "missing")
                return null;
            // A page with none of the markers below; the path "/" also lands here, and the fetch
            // and status tests expect this exact text.
            if (word == "nomarkers" || pUrl.AbsolutePath == "/")
                return "<html><body>front page</body></html>";
            // The object holds no audio link, and the first inner row has no dct-tt span, so the
            // test expects an empty AudioWavUrl and a single numbered sense.
            if (word == "bare")
                return "<span>Dictionary</span><span>bare</span><span></span><span></span><span class=\"dct-tp\">/bare-pron/</span><object></object>"
                     + "<ul><li><span class=\"dct-em\">adj</span><ul><li class=\"dct-em\">see also</li><li class=\"dct-em\"><span class=\"dct-tt\">only sense</span></li></ul></li></ul>"
                     + "<h3>Usage examples</h3><ul></ul><i class=\"dscl-glb\">";
            // Requests to this host get one layout; every other host gets the layout at the final
            // return. The Dictionary-provider test values (cat-pron without slashes, two numbered
            // senses, cat-syn and other) match this one.
            if (pUrl.Host == "dictionary.reference.com")
                return "<h2 class=\"w\">" + word + "</h2><i audio=\"http://a/" + word + ".mp3\"></i>Show Spelled [<span class=\"p\">" + word + "-pron</span>]"
                     + "<b>Show IPA</b><div class=\"body\"><span class=\"dnindex\"></span><div class=\"dndata\">first <em>sense</em> of " + word + "</div>"
                     + "<span class=\"dnindex\"></span><div class=\"dndata\">second sense</div><i class=\"Lsentnce\"></i>Dictionary.com Unabridged"
                     + "<div>Synonyms</div><div class=\"s\"><div><a class=\"s\">" + word + "-syn</a></div><div><a class=\"s\">other</a></div></div><span>";
            // Here the pronunciation sits in slashes, the audio link is inside the object, and
            // senses, usage examples and synonym links are separate lists; the Google-provider
            // test expects values taken from these parts.
            return "<span>Dictionary</span><span>" + word + "</span><span></span><span></span><span class=\"dct-tp\">/" + word + "-pron/</span>"
                 + "<object><a href=\"http://a/" + word + ".mp3\">Listen</a></object><ul><li><span class=\"dct-em\">adj</span><ul>"
                 + "<li class=\"dct-em\"><span class=\"dct-tt\">first sense of " + word + "</span></li><li class=\"dct-em\"><span class=\"dct-tt\">second sense</span></li></ul></li></ul>"
                 + "<h3>Usage examples</h3><ul><li><div>a <b>" + word + "</b> here</div></li><li><div>another</div></li></ul>"
                 + "<div>Synonyms:</div><span><a href=\"x\">" + word + "-syn</a>, <a href=\"y\">other</a></span></li><i class=\"dscl-glb\">";
        }

        /// <summary>
        /// GetWordDefinition returns "True" or "False" as a string in these tests, and the details
        /// are read afterwards from CDictionary's static fields.
        /// </summary>
        private static string LookUp(string pProvider, string pWord)
        {
            CDictionary.WebProvider = pProvider;
            CDictionary.WordLookup = pWord;
            return CDictionary.GetWordDefinition();
        }

        [Fact]
        public void Dictionary_LookupFillsResults_AndSecondWordReplacesFirst()
        {
            Assert.Equal("True", LookUp("Dictionary", "cat"));
            Assert.Equal("", CDictionary.LastFetchError);
            Assert.Equal("cat-pron", CDictionary.PronouncedAs);
            // Each meaning is numbered and ends with a newline, including the last.
            Assert.Equal("1. first sense of cat" + Environment.NewLine + "2. second sense" + Environment.NewLine, CDictionary.WordMeanings);
            // Synonyms are joined with ", ", and a trailing separator is kept.
            Assert.Equal("cat-syn, other, ", CDictionary.WordSynonyms);
            Assert.Equal("http://a/cat.mp3", CDictionary.AudioWavUrl);

            // A second lookup must replace the earlier results, not append to them; the check on
            // WordMeanings below proves no "cat" text survives.
            Assert.Equal("True", LookUp("Dictionary", "dog"));
            Assert.Equal("dog-pron", CDictionary.PronouncedAs);
            Assert.Equal("dog-syn, other, ", CDictionary.WordSynonyms);
            Assert.DoesNotContain("cat", CDictionary.WordMeanings);
        }

        [Fact]
        public void Google_LookupAlsoFillsUsageExamples()
        {
            Assert.Equal("True", LookUp("Google", "cat"));
            Assert.Equal("", CDictionary.LastFetchError);
            // In this layout the pronunciation keeps its slashes and gets the same trailing ", "
            // as synonyms.
            Assert.Equal("/cat-pron/, ", CDictionary.PronouncedAs);
            Assert.Equal("1. first sense of cat" + Environment.NewLine + "2. second sense" + Environment.NewLine, CDictionary.WordMeanings);
            Assert.Equal("cat-syn, other, ", CDictionary.WordSynonyms);
            Assert.Equal("http://a/cat.mp3", CDictionary.AudioWavUrl);
            // The <b> tags around the word are expected to be stripped from the usage example
            // text.
            Assert.Equal("1. a cat here" + Environment.NewLine + "2. another" + Environment.NewLine, CDictionary.UsageExamples);
        }

        [Fact]
        public void Google_PageWithoutAudioLinkOrRowSpanLeavesThemOut()
        {
            Assert.Equal("True", LookUp("Google", "bare"));
            Assert.Equal("", CDictionary.AudioWavUrl);
            Assert.Equal("1. only sense" + Environment.NewLine, CDictionary.WordMeanings);
        }

        [Fact]
        public void Lookup_RefusesEmptyWordAndWordWithSpace()
        {
            // These inputs are refused before any request is made, and each one leaves its own
            // message.
            Assert.Equal("False", LookUp("Dictionary", ""));
            Assert.Equal("Word is empty", CDictionary.LastFetchError);
            Assert.Equal("False", LookUp("Google", "two words"));
            Assert.Equal("Invalid Word (contains space)", CDictionary.LastFetchError);
        }

        [Fact]
        public void Lookup_FailedFetchAndPageWithoutMarkersGiveMessages()
        {
            // The parser's readable message becomes LastFetchError of the whole lookup; the
            // parser itself leaves the cause there.
            LookUp("Google", "missing");
            Assert.StartsWith("Error fetching", CDictionary.LastFetchError);
            Assert.Equal("", CDictionary.WordMeanings);
            // WordLookup is still "missing", so calling the parser directly fetches the 404 page
            // again.
            Assert.StartsWith("Error fetching", CDictionary.GetWordDefinitionFromDictionary());
            Assert.Equal("Time out error or Internet connection not available", CDictionary.LastFetchError);

            // "nomarkers" is served a page that fetches fine but has nothing to parse.
            LookUp("Dictionary", "nomarkers");
            Assert.StartsWith("Error parsing", CDictionary.LastFetchError);
            Assert.StartsWith("Error parsing", CDictionary.GetWordDefinitionFromGoogle());
            Assert.Equal("Invalid word or Internet connection not available", CDictionary.LastFetchError);
        }

        [Fact]
        public void Lookup_WritesDebugLogOnlyInDebugMode()
        {
            // Both values are static, so they are cleared first to make the first assertion depend
            // only on this lookup.
            CGlobalAppln.ApplnDebugString = "";
            CGlobalAppln.ApplnDebugMode = false;
            LookUp("Dictionary", "");
            Assert.Equal("", CGlobalAppln.ApplnDebugString);
            CGlobalAppln.ApplnDebugMode = true;
            LookUp("Dictionary", "");
            Assert.Contains("Word is empty", CGlobalAppln.ApplnDebugString);
        }

        [Fact]
        public void Web_FetchPage()
        {
            CGlobalWeb.webPageUrl = "http://site.test/";
            Assert.Equal("True", CGlobalWeb.GetWebPageOutput());
            Assert.Equal("<html><body>front page</body></html>", CGlobalWeb.webPageOutput);
            // The last segment is "missing", so Page returns null; the output is expected to be
            // cleared and the result to mention the status code.
            CGlobalWeb.webPageUrl = "http://site.test/browse/missing";
            Assert.Contains("404", CGlobalWeb.GetWebPageOutput());
            Assert.Equal("", CGlobalWeb.webPageOutput);
        }

        [Fact]
        public void Web_CutBetweenMarkers()
        {
            string html = "<div class=\"a\"><b>bold</b> text</div>";
            // The '|' separates start markers that are found one after another: after "<div", then
            // after "<b>", and the text is cut before "</b>", giving "bold".
            Assert.Equal("True", CGlobalWeb.GetSubstring_FromStartEnd("<div|<b>", html, "</b>"));
            Assert.Equal("bold", CGlobalWeb.webPageOutput);

            // When a later start marker is absent, the text after the last one found stays in
            // webPageOutput.
            Assert.StartsWith("Unable to get subset", CGlobalWeb.GetSubstring_FromStartEnd("<div|<p>", html, "</b>"));
            Assert.Equal(" class=\"a\"><b>bold</b> text</div>", CGlobalWeb.webPageOutput);

            // A missing end marker is not an error: everything after the start marker is kept.
            Assert.Equal("True", CGlobalWeb.GetSubstring_FromStartEnd("<b>", html, "<i>"));
            Assert.Equal("bold</b> text</div>", CGlobalWeb.webPageOutput);
        }

        [Fact]
        public void Web_SplitRowsKeepTextBeforeMarkerAndProperCase()
        {
            Assert.Equal("True", CGlobalWeb.ParseHtml_MultipleRowsGet("<li>", "<li>one<li>two"));
            // The text before the first marker becomes an empty first row.
            Assert.Equal(new[] { "", "one", "two" }, CGlobalWeb.DataRowsArray);

            // GetData keeps the text before the marker.
            Assert.Equal("True", CGlobalWeb.GetData("<b>", "12.5<b>"));
            Assert.Equal("12.5", CGlobalWeb.webPageOutput);
            Assert.Equal("Unable to get data.", CGlobalWeb.GetData("<i>", "12.5<b>"));

            Assert.Equal("Spelling Practice", CGlobalWeb.FormatString_ProperCase("spelling practice"));
        }

        /// <summary>
        /// Static so that one message-loop thread and form serve every call to CheckInternet.
        /// </summary>
        private static Form _UiForm;

        // Starts a status check on a thread with a Windows Forms message loop (one for all the
        // tests) and waits until its first check ends.
        private static CInternetStatus CheckInternet()
        {
            if (_UiForm == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                new Thread(() =>
                {
                    _UiForm = new Form();
                    // Reading Handle creates the window handle, which Invoke needs before it can
                    // be used from another thread.
                    IntPtr handle = _UiForm.Handle;
                    ready.Set();
                    // Runs a message loop with no main form, so it never ends on its own; the
                    // background flag lets the test process exit.
                    Application.Run();
                }) { IsBackground = true }.Start();
                ready.WaitOne();
            }
            // The object is created on the loop thread, so its _oTimer belongs to that thread.
            CInternetStatus status = (CInternetStatus)_UiForm.Invoke(new Func<CInternetStatus>(() => new CInternetStatus()));
            // Polls every 100 ms for up to 300 tries, about 30 seconds; if the marker never
            // appears the method still returns, and the assertions fail.
            for (int i = 0; i < 300 && !status.DebugString.Contains("InternetStatus ="); i++)
                Thread.Sleep(100);
            // Disabling the timer on its own thread stops further checks after the first one.
            _UiForm.Invoke(new Action(() => status._oTimer.Enabled = false));
            return status;
        }

        [Fact]
        public void InternetStatus_ReachableFrontPageSetsTrue()
        {
            // The request to google.com goes through the proxy to Page with path "/", which
            // answers 200 with the front page.
            CInternetStatus status = CheckInternet();
            Assert.True(status.InternetStatus);
            Assert.Contains("Provider: Google; URL: http://www.google.com", status.DebugString);
            Assert.Contains("Response StatusCode: OK", status.DebugString);
            Assert.Contains("InternetStatus = True", status.DebugString);
        }

        [Fact]
        public void InternetStatus_UnreachableLeavesFalse()
        {
            // The server is closed and the proxy aimed at loopback port 1, so the check cannot
            // connect.
            _Web.Dispose();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1/");
            CInternetStatus status = CheckInternet();
            Assert.False(status.InternetStatus);
            Assert.Contains("e.Result Exception:", status.DebugString);
            Assert.Contains("InternetStatus = False", status.DebugString);
        }
    }
}
