/*
 * Repairs the XHTML of page text in three independent string passes. Each pass returns the
 * corrected text and reports two things through ref parameters: a repair count, and whether the
 * result equals the input. PReplacer applies fixed literal substitutions. Korrektur moves closing
 * i and b tags that follow a paragraph break and spacer to in front of that break. CloseTags walks
 * the text tag by tag, tracking open p, span, i, b and body elements, so it can close and reopen
 * them at boundaries, drop stray or unwanted tags, complete img tags and append missing closers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace EPUBOptimizer
{
    class HTMLCorrectorClass
    {

        public HTMLCorrectorClass()
        {
            
        }

        /// <summary>
        /// Each "&lt;p/&gt;" grows by three characters when expanded, so the length gain divided by
        /// 3 counts those repairs. Each "&lt;br&gt;" grows by one, so its gain counts directly. The
        /// remaining replacements are not counted one by one: together they add one to changecount,
        /// and only when neither of the first two steps changed anything.
        /// </summary>
        public string PReplacer(string instring, ref int changecount, ref bool identic)
        {

            // Kept unchanged so the checks below can tell whether any replacement altered the
            // text.
            String teststr = instring;
            identic = false; // flag: is new string identical to input string

            // TAGS without closing tags make the Reader stop parsing the xml-files

            int len_old = instring.Length;

            instring = instring.Replace("<p/>", "<p></p>");

            int len_new = instring.Length;

            // Example: a 100-character text with two "<p/>" becomes 106 characters, so (106 - 100)
            // / 3 gives changecount 2.
            changecount = (len_new - len_old)/3;

            // identic is true here only when the "<p/>" step changed nothing; the later stages
            // clear it again if they change the text.
            if (changecount<=0 && teststr == instring)
            {
                identic = true;
            }

            len_old = len_new;

            // Fix all <br> and <br/> to <br/>
            instring = instring.Replace("<br>", "<br/>");

            len_new = instring.Length;

            // Each "<br>" becomes "<br/>", one character longer, so three of them add 3 to
            // changecount; existing "<br/>" tags do not match and stay as they are.
            changecount = changecount + (len_new-len_old);

            if(changecount>0 || teststr != instring)
            {
                identic = false;
            }


            // The doctype is inserted only when the exact UTF-8 declaration is present and no
            // "<!DOCTYPE " exists, so running the pass again over its own output adds no second
            // doctype.
            if (instring.Contains("<?xml version=\"1.0\" encoding=\"UTF-8\"?>") && !instring.Contains("<!DOCTYPE "))
            {
                instring = instring.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\"\r\n\"http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd\">");
            }

            // Bring metatags with errors to the right syntax (as adobe digital editions expects)
            instring = instring.Replace("<meta content=\"http://www.w3.org/1999/xhtml; charset=utf-8\"http-equiv=\"Content-Type\" />", "<meta content=\"http://www.w3.org/1999/xhtml; charset=utf-8\" http-equiv=\"Content-Type\" />");
            // Remove body bgcolor="#FFFFFF" vlink="blue" link="blue"
            instring = instring.Replace("<body bgcolor=\"#FFFFFF\" vlink=\"blue\" link=\"blue\">", "<body>" );
            // The same attribute set is matched again on an uppercase BODY tag, because Replace
            // compares case-sensitively.
            instring = instring.Replace("<BODY bgcolor=\"#FFFFFF\" vlink=\"blue\" link=\"blue\">", "<BODY>");
            // Remove empty span class
            instring = instring.Replace("<span class=\"\"/>", "<span />");
            // Remove Double new lines
            instring = instring.Replace("\r\n\r\n", "\r\n");
            // Rewrites an XHTML 1.1 public identifier to the HTML 4.01 Transitional one, the same
            // identifier the doctype inserted above uses.
            instring = instring.Replace("-//W3C//DTD XHTML 1.1//", "-//W3C//DTD HTML 4.01 Transitional//");
            // Kindlegen generiert viele Anker wie: <A name="...> auch im Text, aber das ANker SChlüsselwort wird klein geschrieben	
            instring = instring.Replace("<A name=\"", "<a name=\"");
            // K.HTML Dokument Outline wetrden immer erzeugt, müssen nicht sein, stören aber auch nicht
            instring = instring.Replace("<h1>Document Outline</h1>", "");

            // identic can still be true here only when neither counted step changed anything, so
            // any change by the later substitutions is counted as a single repair.
            if (identic && teststr != instring)
            {
                changecount++;
                identic = false;
            }
            return instring;
        }
        /// <summary>
        /// Rebuilds the text from pieces fetched at the "&lt;p/&gt;" delimiter, adding a '&lt;'
        /// after each piece but the last. The remainder may start with this sequence: the paragraph
        /// break, CRLF, a "&lt;p class=...&gt;" start tag, the Constants.NBSPString spacer, CRLF,
        /// and then "&lt;/b&gt;" or "&lt;/i&gt;". In that case those closing tags are placed in
        /// front of the break, so the bold or italic run ends before the paragraph change rather
        /// than after the spacer.
        /// </summary>
        public string Korrektur(string instring, ref int changecount, ref bool identic)
        {
           
            String teststr = instring;
            identic = false; // flag: is new string identical to input string
            // Reset here because the loop only adds to it.
            changecount = 0; // counter for repairs and updates

            string outstring = "";
            string Token = "";
            // Each pass appends one fetched piece plus c, which starts as the '<' and grows into
            // the full break sequence as each part below matches.
            while(instring.Length>0)
            {
                Token = Form1.FetchToken(ref instring, "<p/>");
                outstring = outstring + Token;
                string c = "<";
                // No '<' is added after the final piece, so the output gains no trailing bracket.
                if (instring.Length <= 0) c = "";
                string needle = "p/>\r\n<p class=\"";
                if (instring.StartsWith(needle))
                {
                    c = c + needle;
                    instring = instring.Substring(needle.Length);
                    // The class value is copied into c and its tag closed with an explicit '>'.
                    string Token2 = Form1.FetchToken(ref instring, ">");
                    c = c + Token2 + ">";
                    // The spacer must follow the start tag on its own line before any closing tags
                    // are moved.
                    needle = Constants.NBSPString+"\r\n";
                    if (instring.StartsWith(needle))
                    {
                        c = c + needle;
                        instring = instring.Substring(needle.Length);
                        if (instring.StartsWith("</i>")|| instring.StartsWith("</b>"))
                        {
                            // Counted once per break, however many closing tags are moved there.
                            changecount++;
                            // Switch ... falsches Tag bei veränderter Reihenfolge !!!!
                            if (instring.StartsWith("</b></i>")) { // Wenn vor </i> auch ein <b> ist auch auf die Reihenfolge achten ...
                                // Example: a remainder of "</b></i>Text" gives c =
                                // "</b></i><p/>\r\n<p class=\"x\">" + spacer + CRLF and leaves
                                // "Text", so bold still closes before italic.
                                c = "</b></i>" + c;
                                instring = instring.Substring(8);
                            }
                            // Example: a remainder of "</b>Text" moves only the "</b>" and cuts 4
                            // characters from instring.
                            if (instring.StartsWith("</b>")) {
                                c = "</b>" + c;
                                instring = instring.Substring(4);
                            }
                            if (instring.StartsWith("</i>")) {
                                c = "</i>" + c;
                                instring = instring.Substring(4);
                            }
                        }
                    }
                }
                outstring = outstring + c;
            }

            // identic needs both no moved tags and an output equal to the input.
            if (changecount <= 0 && teststr == outstring)
            {
                identic = true;
            }
            return outstring;
        }

        /// <summary>
        /// Scans the text one '&lt;' at a time: Token is the text before the next tag, and the
        /// branches below test the tag name that follows. A branch that handles a tag sets c to "",
        /// while an unhandled tag keeps c as "&lt;" and is copied unchanged at the loop end. The
        /// flags record which elements are open, so inline tags can be closed before a p or span
        /// boundary and reopened after it.
        /// </summary>
        public string CloseTags(string instring, ref int changecount, ref bool identic)
        {
            String teststr = instring; // Kopie zum Test ob sich was geändert hat

            identic = false; // flag: is new string identical to input string
            changecount = 0; // counter for repairs and updates

            string outstring = "";
            string Token;
            string c;

            // Open-element state for the scan: a p, span, i or b start tag has been written to the
            // output and not yet closed.
            bool bptag = false;
            bool bspantag = false;
            bool bitag = false;
            bool bbtag = false;
            // Set when "<hr></hr>" appears inside an open paragraph; the rule is held back and
            // written right after that paragraph's "</p>".
            bool bhrtag = false;
            // Becomes true at the body start tag and is never cleared, so text before the body is
            // never wrapped in a paragraph.
            bool bbodytag = false;

            while (instring.Length > 0)
            {
                Token = Form1.FetchToken(ref instring, "<");

                // Text directly inside body, other than line breaks and indentation, is wrapped in
                // a new paragraph.
                if (bbodytag == true && bptag == false && Token.Trim().Length>0)
                {
                    Token = "<p>" + Token;
                    bptag = true;
                }
                outstring += Token;
                c = "<";
                // At the end of the text there is no tag left to copy, so no '<' is added.
                if (instring.Length <= 0) c = "";
                if (instring.StartsWith("body") || instring.StartsWith("BODY"))
                {
                    bbodytag = true;
                    int pos = instring.IndexOf(">");
                    // Without a '>' after the name, c stays "<" and the tag is copied as it is at
                    // the loop end.
                    if (pos > 0)
                    {
                        string Token2 = instring.Substring(0, pos + 1);
                        // The whole tag is lowercased, attributes included: "BODY class=\"A\">"
                        // becomes "body class=\"a\">".
                        Token2 = Token2.ToLower();
                        instring = instring.Substring(pos + 1);
                        outstring += "<" + Token2;
                        // TrimStart with an empty array removes all leading white space, line
                        // breaks included.
                        string testsstring = instring.TrimStart(new char[] {});
                        if (testsstring.StartsWith("\r\n"))
                        {
                            testsstring = testsstring.Substring(2);
                        }    
                        // If the body does not begin with a paragraph, one is opened and counted,
                        // so loose text after the body tag lands inside a p.
                        if(!testsstring.StartsWith("<p"))
                        {
                            changecount++;
                            outstring += "<p>";
                            bptag = true;
                        }
                        c = "";
                    }
                }
                else if (instring.StartsWith("/body>") || instring.StartsWith("/BODY>"))
                {
                   
                    // At the body end an open span is closed before the open paragraph, and any
                    // held-back rule follows the paragraph.
                    if (bspantag)
                    {
                        changecount++;
                        outstring += "</span>";
                        bspantag = false;
                    }
                    if (bptag)
                    {
                        // fehlt ein </p> wird es eingefügt
                        changecount++;
                        outstring += "</p>";
                        bptag = false;
                        if (bhrtag)
                        {
                            outstring += "<hr></hr>";
                            bhrtag = false;
                        }
                    }
                    outstring += "</body>";
                    instring = instring.Substring(6);
                    c = "";

                }
                else if (instring.StartsWith("p"))
                {
                    // A p start tag ends the current paragraph: b, i and span close first, then p
                    // and any held-back rule. The new tag is then written with b and i reopened,
                    // so bold and italic carry over. Example: "<p><i>a<p>b" becomes
                    // "<p><i>a</i></p><p><i>b".
                    int pos = instring.IndexOf(">");
                    if (pos > 0)
                    {
                        string Token2 = instring.Substring(0, pos + 1);
                        instring = instring.Substring(pos + 1);
                        // A self-closed tag such as "p class=\"x\" />" becomes "p class=\"x\">"; "
                        // />" is replaced first so no space is left before the '>'.
                        if (Token2.EndsWith("/>"))
                        {
                            changecount++;
                            Token2 = Token2.Replace(" />", ">");
                            Token2 = Token2.Replace("/>", ">");
                        }
                        if (bbtag)
                        {
                            changecount++;
                            outstring += "</b>";
                        }
                        if (bitag)
                        {
                            changecount++;
                            outstring += "</i>";
                        }
                        if (bspantag)
                        {
                            changecount++;
                            outstring += "</span>";
                            bspantag = false;
                        }

                        if (bptag)
                        {
                            changecount++;
                            outstring += "</p>";
                            bptag = false;
                            if (bhrtag)
                            {
                                outstring += "<hr></hr>";
                                bhrtag = false;
                            }
                        }
                        outstring += "<" + Token2;
                        bptag = true;

                        if (bbtag)
                        {
                            outstring += "<b>";
                        }
                        if (bitag)
                        {
                            outstring += "<i>";
                        }

                    };
                    c = "";
                }
                else if (instring.StartsWith("/p>"))
                {
                    // A paragraph end clears the b, i and span flags after closing them, unlike a
                    // new p start tag, so formatting does not carry past an explicit "</p>".
                    if (bbtag)
                    {
                        changecount++;
                        outstring += "</b>";
                        bbtag = false;
                    }
                    if (bitag)
                    {
                        changecount++;
                        outstring += "</i>";
                        bitag = false;
                    }
                    if (bspantag)
                    {
                        changecount++;
                        outstring += "</span>";
                        bspantag = false;
                    }

                    // A "</p>" with no open paragraph is dropped rather than copied.
                    if (bptag) outstring += "</p>";
                    if (bhrtag)
                    {
                        outstring += "<hr></hr>";
                        bhrtag = false;
                    }
                        
                    instring = instring.Substring(3);
                    bptag = false;
                    c = "";
                }
                else if (instring.StartsWith("span"))
                {
                    // A span start tag opens a paragraph if none is open. Any open span is closed
                    // first, so spans never nest, and b and i are closed before the new span and
                    // reopened inside it.
                    int pos = instring.IndexOf(">");
                    if (pos > 0)
                    {
                        if (bptag == false)
                        {
                            outstring += "<p>";
                            bptag = true;
                        }

                        
                        string Token2 = instring.Substring(0, pos + 1);
                        instring = instring.Substring(pos + 1);
                        if (Token2.EndsWith("/>"))
                        {
                            changecount++;
                            Token2 = Token2.Replace(" />", ">");
                            Token2 = Token2.Replace("/>", ">");
                        }
                        
                        if (bbtag)
                        {
                            changecount++;
                            outstring += "</b>";
                        }
                        if (bitag)
                        {
                            changecount++;
                            outstring += "</i>";
                        }
                        if (bspantag)
                        {
                            changecount++;
                            outstring += "</span>";
                            bspantag = false;
                        }
                        outstring += "<" + Token2;
                        bspantag = true;
                        if (bbtag)
                        {
                            outstring += "<b>";
                        }
                        if (bitag)
                        {
                            outstring += "<i>";
                        }

                    };
                    c = "";
                }
                else if (instring.StartsWith("/span>"))
                {
                    // Example: "<span><b>x</span>y" becomes "<span><b>x</b></span><b>y". Bold is
                    // closed around the span end and reopened after it, and a "</span>" without an
                    // open span is dropped.
                    if (bbtag)
                    {
                        changecount++;
                        outstring += "</b>";
                    }
                    if (bitag)
                    {
                        changecount++;
                        outstring += "</i>";
                    }
                    if (bspantag) outstring += "</span>";
                        
                    instring = instring.Substring(6);
                    bspantag = false;

                    if (bbtag)
                    {
                        outstring += "<b>";
                    }
                    if (bitag)
                    {
                        outstring += "<i>";
                    }
                    c = "";
                }

                else if (instring.StartsWith("br/><img "))
                {
                    // Matches "<br/>" directly followed by an image: the break is written,
                    // Substring(5) removes "br/><", and the image tag is rebuilt below.
                    outstring += "<br/>";
                    instring = instring.Substring(5);
                    // find end of the img tag. if it's not ending with a /> is needs to be appeded
                    int iToken = 99999999;
                    int iFix = 7; // br/><img alt="image"/> <- will be reduced to <img alt="image"/> in outstring
                    // Three candidate ends are searched, and the smallest positive index wins,
                    // with 99999999 meaning none was found. When the first "/>" starts "/><br/>",
                    // i1 equals i3, and the later assignments leave iFix at 2.
                    int i1 = instring.IndexOf("/><br/>");
                    int i2 = instring.IndexOf(">");
                    int i3 = instring.IndexOf("/>");
                    if (i1 > 0) iToken = i1;
                    if (i2 > 0 && i2 < iToken) iToken = i2;
                    if (i3 > 0 && i3 < iToken) iToken = i3;
                    if (iToken == i2) iFix = 1;
                    if (iToken == i3) iFix = 2;
                    if (iToken == i1) iFix = 2;
                    // If no end was found, iToken becomes -1 and the block below is skipped. c
                    // then stays "<", so the rest of the tag is copied as it is at the loop end.
                    if (iToken == 99999999) iToken = -1;
                    // True when the img ends at a "/>" directly followed by "<br/>", so the
                    // trailing "<br/>" is taken with the image, adding 5 to iFix.
                    bool br_img_br = (iToken == i1);
                    if (iToken > 0)
                    {
                        if (bptag == false)
                        {
                            outstring += "<p>";
                            bptag = true;
                        }
                        if (br_img_br)
                        {
                            // Example: "img src=\"a.jpg\"/><br/>" gives i1 = i3 = 15 and i2 = 16.
                            // iToken 15 plus iFix 7 takes all 22 characters, "<br/>" included, and
                            // the alt attribute is placed before "/><br/>".
                            iFix = iFix + 5;
                        }
                        string szTok = "<" + instring.Substring(0, iToken + iFix);
                        instring = instring.Substring(iToken + iFix);
                        // kindlegen generiert Bilder ohne alt-Attribut. 
                        if (!szTok.Contains(" alt=\""))
                        {
                            changecount++;
                            // iFix 1 means the tag ended with a plain '>', so inserting the alt
                            // attribute also self-closes it.
                            if (iFix == 1)
                                szTok = szTok.Replace(">", " alt=\"image\"/>");
                            else
                                if (br_img_br)
                                {
                                    szTok = szTok.Replace("/><br/>", " alt=\"image\"/><br/>");
                                }
                                else
                                    szTok = szTok.Replace("/>", " alt=\"image\"/>");
                        }
                        outstring += szTok;
                        c = "";
                    };
                }

                else if (instring.StartsWith("img") || instring.StartsWith( "IMG" ))
                {
                    // find end of the img tag. if it's not ending with a /> is needs to be appeded
                    int iToken = 99999999;
                    // A standalone img tag ends at its first "/>" or '>', whichever comes first.
                    // The '>' of a "/>" sits one place after it and is never earlier, so "/>"
                    // gives iFix 2 and a bare '>' gives iFix 1.
                    int iFix = 2;
                    int i3 = instring.IndexOf("/>");
                    int i2 = instring.IndexOf(">");
                    if (i3 > 0) iToken = i3;
                    if (i2 > 0 && i2 < iToken) iToken = i2;
                    if (iToken == i2) iFix = 1;
                    if (iToken == i3) iFix = 2;
                    if (iToken == 99999999) iToken = -1;
                    if (iToken > 0)
                    {
                        if (bptag == false)
                        {
                            outstring += "<p>";
                            bptag = true;
                        }
                        // Example: "IMG src=\"x\">" has i3 = -1 and i2 = 11, so iFix 1 takes 12
                        // characters. The tag becomes "<img src=\"x\"/>" and then "<img src=\"x\"
                        // alt=\"image\"/>".
                        string szTok = "<" + instring.Substring(0, iToken + iFix);
                        instring = instring.Substring(iToken + iFix);
                        if (iFix == 1)
                            szTok = szTok.Replace(">", "/>");
                        // Only the tag name is lowercased; attributes keep their case.
                        szTok = szTok.Replace("<IMG", "<img");
                        
                        // kindlegen generiert Bilder ohne alt-Attribut. 
                        if (!szTok.Contains(" alt=\""))
                        {
                            changecount++;
                            szTok = szTok.Replace("/>", " alt=\"image\"/>");
                        }


                        outstring += szTok;
                        c = "";
                    };
                }
                else if (instring.StartsWith("i") && !instring.StartsWith("img"))
                {
                    // An i start tag while italic is already open is dropped, so italic never
                    // nests; a paragraph is opened first if none is open.
                    int pos = instring.IndexOf(">");
                    if (pos > 0)
                    {
                        string Token2 = instring.Substring(0, pos + 1);
                        instring = instring.Substring(pos + 1);


                        if (bptag == false)
                        {
                            outstring += "<p>";
                            bptag = true;
                        }

                        if (bitag == false)
                            outstring += "<" + Token2;
                        bitag = true;

                    };
                    c = "";
                }
                else if (instring.StartsWith("/i"))
                {
                    // A closing i tag is written only when italic is open; a stray one is dropped.
                    int pos = instring.IndexOf(">");
                    if (pos > 0)
                    {
                        string Token2 = instring.Substring(0, pos + 1);
                        instring = instring.Substring(pos + 1);
                        if (bitag == true)
                            outstring += "<" + Token2;
                        bitag = false;

                    };
                    c = "";
                }

                else if (instring.StartsWith("b>") || instring.StartsWith("b "))
                {
                    // Requiring "b>" or "b " keeps br tags out of this branch. Bold then works
                    // like italic: a repeated start tag is dropped.
                    int pos = instring.IndexOf(">");
                    if (pos > 0)
                    {
                        string Token2 = instring.Substring(0, pos + 1);
                        instring = instring.Substring(pos + 1);

                        if (bptag == false)
                        {
                            outstring += "<p>";
                            bptag = true;
                        }
                        if (bbtag == false)
                            outstring += "<" + Token2;
                        bbtag = true;

                    };
                    c = "";
                }
                else if (instring.StartsWith("/b>"))
                {
                    // A "</b>" without open bold is dropped.
                    int pos = instring.IndexOf(">");
                    if (pos > 0)
                    {
                        string Token2 = instring.Substring(0, pos + 1);
                        if (bbtag == true)
                            outstring += "<" + Token2;
                        bbtag = false;
                        instring = instring.Substring(pos + 1);
                    }
                    c = "";
                }
                else if (instring.StartsWith("hr></hr>"))
                {
                    // Inside a paragraph the rule is held back through bhrtag; outside one it is
                    // written at once.
                    c = "";
                    if (bptag == true)
                    {
                        bhrtag = true;
                    }
                    else
                        outstring += "<hr></hr>";
                    instring = instring.Substring(8);
                }
                else if (
                  instring.StartsWith("a ")||
                  instring.StartsWith("/a>") ||
                  instring.StartsWith("A ") ||
                  instring.StartsWith("/A>") ||
                  instring.StartsWith("h1>") ||
                  instring.StartsWith("/h1>") ||
                  instring.StartsWith("/DIV>") ||
                  instring.StartsWith("/nobr>") || 
                  instring.StartsWith("hr/>")
                    )
                {
                    // Anchor, h1, closing DIV and nobr tags and "<hr/>" are removed up to their
                    // '>', while the text between them stays.
                    int pos = instring.IndexOf(">");
                    if (pos > 0)
                    {
                        instring = instring.Substring(pos + 1);
                    }
                    c = "";
                }

                if (c.Length>0)
                {
                    // Fallback for every tag no branch handled: '<' plus the text through the next
                    // '>' is copied unchanged. done is read before the fetch, so a '>' is appended
                    // only when one really followed.
                    outstring = outstring + c;
                    bool done = instring.Contains(">");
                    Token = Form1.FetchToken(ref instring, ">");
                    outstring = outstring + Token;
                    if (done == true)
                        outstring = outstring + ">";
                }
            }

            string oldstring;


            do
            {
                // Repeated until nothing changes, because removing one empty pair can leave
                // another. "<i><b></b></i>" loses "<b></b>" in the first pass and the exposed
                // "<i></i>" in the second. These removals are not counted.
                oldstring = outstring;
                outstring = outstring.Replace("<i>\r\n</i>", "\r\n");
                outstring = outstring.Replace("<b>\r\n</b>", "\r\n");
                outstring = outstring.Replace("<i></i>", "");
                outstring = outstring.Replace("<i> </i>", " ");
                outstring = outstring.Replace("<b></b>", "");
                outstring = outstring.Replace("<b> </b>", " ");
                outstring = outstring.Replace("\r\n\r\n", "\r\n");
            } while (oldstring != outstring);
            
            // Return what has changed
            if (changecount <= 0 && teststr == outstring)
            {
                // identic is decided before the closers below are appended; appending either of
                // them clears it again.
                identic = true;
            }
            // Ensure that text is properly closed with </body> and </html>
            if (!outstring.Contains("</body>"))
            {
                // Reached only when the text has no "</body>" at all; an open span and paragraph
                // are closed before it is appended.
                if (bspantag == true)
                {
                    // fehlt noch ein span
                    outstring += "</span>";
                    bspantag = false;
                }

                if (bptag == true)
                {
                    // fehlt noch ein p
                    outstring += "</p>";
                    bptag = false;
                }

                outstring += "</body>\r\n";
                identic = false;
                changecount++;
            }

            if (!outstring.Contains("</html>"))
            {
                outstring += "</html>\r\n";
                identic = false;
                changecount++;
            }
            return outstring;

        }
        /// <summary>
        /// Overwrites the file with data, using StreamWriter's default UTF-8 encoding.
        /// </summary>
        void SaveText(String file, String data)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(file, false))
            {
                sw.Write(data);                
            }
        }
    }
}
