// Stand-in for the dictionary web sites and the search front pages, which this machine cannot
// reach. It is reached as an HTTP proxy (http_proxy=http://127.0.0.1:PORT) and answers by the
// host and path asked for:
//   dictionary.reference.com /browse/WORD and www.google.com /dictionary?...&q=WORD: the word's
//   page from words.txt, in the layout that CDictionary's parser for that site reads; an
//   unknown word gets 404.
//   "/" on any host: a short page (the internet check).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace WebServer
{
    class Word
    {
        public string Name, Pronunciation, Audio;
        public string[] Meanings, Synonyms, Examples;
    }

    static class Program
    {
        static Dictionary<string, Word> _Words = new Dictionary<string, Word>(StringComparer.OrdinalIgnoreCase);

        static void Main(string[] args)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "words.txt");
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim() != "" && !l.StartsWith("#")))
            {
                string[] f = line.Split('|');
                _Words[f[0]] = new Word { Name = f[0], Pronunciation = f[1], Audio = f[2],
                    Meanings = f[3].Split(';'), Synonyms = f[4].Split(','), Examples = f[5].Split(';') };
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Web stand-in listening on port " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            Uri url = context.Request.Url;
            string page = null;
            Word word;
            if (url.AbsolutePath == "/")
                page = "<html><body>Front page of " + url.Host + "</body></html>";
            else if (url.Host == "dictionary.reference.com" && url.AbsolutePath.StartsWith("/browse/")
                     && _Words.TryGetValue(Uri.UnescapeDataString(url.AbsolutePath.Substring(8)), out word))
                page = DictionaryPage(word);
            else if (url.Host == "www.google.com" && url.AbsolutePath == "/dictionary"
                     && _Words.TryGetValue(Query(url, "q"), out word))
                page = GooglePage(word);

            Console.WriteLine(url + " -> " + (page == null ? 404 : 200));
            byte[] body = Encoding.UTF8.GetBytes(page ?? "<html><body>Not found</body></html>");
            context.Response.StatusCode = page == null ? 404 : 200;
            context.Response.ContentType = "text/html; charset=UTF-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static string Query(Uri url, string name)
        {
            foreach (string pair in url.Query.TrimStart('?').Split('&'))
            {
                int pos = pair.IndexOf('=');
                if (pos > 0 && pair.Substring(0, pos) == name)
                    return Uri.UnescapeDataString(pair.Substring(pos + 1));
            }
            return "";
        }

        static string DictionaryPage(Word w)
        {
            StringBuilder html = new StringBuilder("<html><head><title>" + w.Name + "</title></head><body>\n");
            html.Append("<h2 class=\"me\">" + w.Name + "</h2>\n");
            html.Append("<span class=\"speaker\" audio=\"" + w.Audio + "\"></span>\n");
            html.Append("<span class=\"show_spellpr\">Show Spelled</span> [<span class=\"pron\">" + w.Pronunciation + "</span>]\n");
            html.Append("<span class=\"show_ipapr\">Show IPA</span>\n<div class=\"body\">\n");
            for (int i = 0; i < w.Meanings.Length; i++)
                html.Append("<div class=\"luna-Ent\"><span class=\"dnindex\">" + (i + 1) + ".</span><div class=\"dndata\">" + w.Meanings[i] + "</div></div>\n");
            html.Append("</div>\n<div class=\"Lsentnce\">" + w.Examples[0] + "</div>\n");
            html.Append("<p>Dictionary.com Unabridged</p>\n");
            html.Append("<div class=\"tail-header\">Synonyms</div><div class=\"tail-content\">");
            foreach (string s in w.Synonyms)
                html.Append("<div><a class=\"syn\" href=\"/browse/" + s + "\">" + s + "</a></div>");
            html.Append("</div>\n<span class=\"foot\"></span>\n</body></html>\n");
            return html.ToString();
        }

        static string GooglePage(Word w)
        {
            StringBuilder html = new StringBuilder("<html><head><title>" + w.Name + "</title></head><body>\n");
            html.Append("<span class=\"dct-hd\">Dictionary</span>\n");
            html.Append("<span class=\"dct-tt\">" + w.Name + "</span> <span class=\"dct-tl\">word</span> <span class=\"dct-sep\"></span>");
            html.Append("<span class=\"dct-tp\">/" + w.Pronunciation + "/</span>\n");
            html.Append("<object data=\"/dictionary/speaker.swf\"><a href=\"" + w.Audio + "\">Listen</a></object>\n");
            html.Append("<ul><li><span class=\"dct-em\">Meanings</span><ul>\n");
            foreach (string m in w.Meanings)
                html.Append("<li class=\"dct-em\"><span class=\"dct-tt\">" + m + "</span></li>\n");
            html.Append("</ul></li></ul>\n<h3>Usage examples</h3><ul>\n");
            foreach (string e in w.Examples)
                html.Append("<li><div>" + e.Replace(w.Name, "<b>" + w.Name + "</b>") + "</div></li>\n");
            html.Append("</ul>\n<ul><li><div class=\"dct-ec\">Synonyms:</div><span class=\"dct-syn\">");
            html.Append(string.Join(", ", w.Synonyms.Select(s => "<a href=\"/dictionary?q=" + s + "\">" + s + "</a>")));
            html.Append("</span></li></ul>\n<div class=\"dscl-glb\"></div>\n</body></html>\n");
            return html.ToString();
        }
    }
}
