/*
 * Draws a small subset of HTML inside a rectangle with immediate-mode GUI calls. LoadText wraps
 * input that is not a full html document in a single paragraph and parses it as XML. It turns each
 * p element into a label style, decoded text and a stacked rectangle, and turns each a element
 * with an href into a button laid over its text. Display then draws the background, the paragraphs
 * and those buttons on every GUI pass. The paragraph arrays share one index and the link arrays
 * share another, and Display draws nothing while the loadingText flag is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Text.RegularExpressions;

public class HTMLText
{
    private enum ElementType
    {
        PLAIN_TEXT,
        LINK
    };

    /// <summary>
    /// Called with a link's href when its button is clicked; when it is null, Display opens the URL
    /// with Application.OpenURL instead.
    /// </summary>
    private LinkOnClick onClickEvent;
    private GUIStyle buttonStyle;
    private GUIStyle labelStyle;
    private bool isHTML;
    private Color colorLinkNormal;
    private Color colorLinkHover;
    /// <summary>
    /// True for the length of LoadText; Display draws nothing while it is set.
    /// </summary>
    private bool loadingText;

    private GUIStyle[] textStyle; //Styles of each line
    private string[] linkURL; //Link URL if it is a link
    private string[] linkName; // Names of the links
    private string[] plainText; //Text without HTML
    private Rect[] textRect; //Text rectangles
    private Rect[] linkRect; //Links rectangles
    private GUIStyle[] linkStyle; //Link styles
    private char[] type; //Type of the text: link or text

    private GUIStyle backgroundStyle; // Background style
    private GUIStyle tempStyle;

    private string text; //The full plain text

    /// <summary>
    /// Given by LoadText, whose end then cuts or stretches its height to stop at the bottom edge of
    /// the last paragraph.
    /// </summary>
    private Rect backgroundRectangle; // Background rectangle
    /// <summary>
    /// Pixels added between the bottom of one paragraph's rectangle and the top of the next.
    /// </summary>
    private int paragraphSpacing = 10; // Space between paragraphs

    //----------------------------------------------------------
    public HTMLText(GUISkin referenceGUISkin, LinkOnClick locCallback)
    {
        onClickEvent = locCallback;

        colorLinkNormal = ColorFromHex("#00FFFF");
        colorLinkHover = ColorFromHex("#0000FF");

        //Creating the link backgrounds for the normal and the hover state
        Texture2D buttonBackgroundNormal = new Texture2D(12, 12, TextureFormat.ARGB32, false);

        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < 12; j++)
            {
                buttonBackgroundNormal.SetPixel(i, j, Color.clear);
            }

        }

        // Only a 2x2 patch at columns 5-6 and rows 2-3 (Unity counts rows from the bottom) gets
        // the link colour; the rest of the 12x12 texture stays transparent.
        for (int i = 5; i < 7; i++)
        {
            buttonBackgroundNormal.SetPixel(i, 3, colorLinkNormal);
            buttonBackgroundNormal.SetPixel(i, 2, colorLinkNormal);
        }

        // Apply uploads the SetPixel changes to the texture; the hover texture below needs the
        // same call.
        buttonBackgroundNormal.Apply();

        Texture2D buttonBackgroundHover = new Texture2D(12, 12, TextureFormat.ARGB32, false);

        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < 12; j++)
            {
                buttonBackgroundHover.SetPixel(i, j, Color.clear);
            }

        }

        for (int i = 5; i < 7; i++)
        {
            buttonBackgroundHover.SetPixel(i, 3, colorLinkHover);
            buttonBackgroundHover.SetPixel(i, 2, colorLinkHover);
        }

        buttonBackgroundHover.Apply();

        //--------------------------------------------------
        labelStyle = new GUIStyle(referenceGUISkin.GetStyle("Label"));
        // Both styles are copies, so the changes below leave the skin's own styles untouched.
        buttonStyle = new GUIStyle(referenceGUISkin.GetStyle("Button"));

        buttonStyle.normal.background = buttonBackgroundNormal;
        buttonStyle.normal.textColor = colorLinkNormal;
        buttonStyle.hover.background = buttonBackgroundHover;
        buttonStyle.hover.textColor = colorLinkHover;
        buttonStyle.active.background = buttonBackgroundHover;
        buttonStyle.active.textColor = colorLinkHover;

        // Links take the label's font and size so that their text lines up with the paragraph text
        // they cover.
        buttonStyle.font = labelStyle.font;
        buttonStyle.fontSize = labelStyle.fontSize;
        buttonStyle.alignment = TextAnchor.UpperLeft;
        buttonStyle.wordWrap = true;

        // LoadText replaces its background with a one-pixel texture of the body's bgcolor.
        backgroundStyle = new GUIStyle(referenceGUISkin.GetStyle("Label"));

        isHTML = false;
    }

    //------------------------------------------------ 
    public void Display()
    {
        if (!loadingText)
        {
            if (isHTML)
                // Draw the background
                GUI.Label(backgroundRectangle, string.Empty, backgroundStyle);

            if (isHTML)
            {
                if ((plainText != null) && (plainText.Length > 0))
                {
                    for (int i = 0; i < plainText.Length; i++)
                    {
                        // Each paragraph is drawn in full, link words included, and the link
                        // buttons drawn afterwards sit on top of those words.
                        GUI.Label(textRect[i], plainText[i], textStyle[i]);
                    }

                    //Check that there is a link and display it.
                    for (int j = 0; j < linkRect.Length; j++)
                    {
                        // GUI.Button returns true on the pass where it is clicked, so the callback
                        // or OpenURL runs once per click with the URL at the same index as the
                        // button.
                        if (GUI.Button(linkRect[j], linkName[j], linkStyle[j]))
                        {
                            if (onClickEvent != null)
                                onClickEvent(linkURL[j]);
                            else
                                Application.OpenURL(linkURL[j]);
                        }

                    }
                }
            }
            else
                GUI.Label(backgroundRectangle, text, labelStyle);
        }
    }

    //---------------------------------------------------------------
    private string LoadURL(string url)
    {
        return "null";
    }

    //---------------------------------------------------------------
    public bool LoadText(Rect rectangle, string htmlText)
    {
        // The shorter overloads fill in the styles set up by the constructor.
        return LoadText(rectangle, htmlText, labelStyle, buttonStyle);
    }

    //---------------------------------------------------------------
    public bool LoadText(Rect rectangle, string htmlText, GUIStyle plainTextStyle)
    {
        return LoadText(rectangle, htmlText, plainTextStyle, buttonStyle);
    }

    //---------------------------------------------------------------
    public bool LoadText_(Rect rectangle, string htmlText, GUIStyle plainTextStyle, GUIStyle linkTextStyle)
    {
        return true;
    }

    //---------------------------------------------------------------
    public bool LoadText(Rect rectangle, string htmlText, GUIStyle plainTextStyle, GUIStyle linkTextStyle)
    {
        // Display skips drawing until this flag is cleared near the end of the method.
        loadingText = true;
        backgroundRectangle = rectangle;
        // The given style also becomes the base copied for every paragraph, and it is the style
        // used to measure text below.
        labelStyle = plainTextStyle;

        //verification plausibility code
        if ((htmlText.StartsWith("<html>") || htmlText.StartsWith("<!DOCTYPE html>")) && htmlText.EndsWith("</html>"))
        {
            //HTML to valid text
        }
        else
        {
            // A bare & or < (not an entity or a tag) is a character of the text
            htmlText = Regex.Replace(htmlText, "&(?!(amp|lt|gt|quot|apos|#[0-9]+|#x[0-9a-fA-F]+);)", "&amp;");
            // Plain input becomes one paragraph: "x < 3 & y" turns into "x &lt; 3 &amp; y" inside
            // html, body and p elements, so the XML parser keeps both characters as text.
            htmlText = "<html><body><p>" + Regex.Replace(htmlText, "<(?![a-zA-Z/!?])", "&lt;") + "</p></body></html>";
        }

        if ((htmlText.StartsWith("<html>") || htmlText.StartsWith("<!DOCTYPE html>")) && htmlText.EndsWith("</html>"))
        {
            // Joins documents placed back to back into one html and body, so that two wrapped
            // texts concatenated become one body with two paragraphs and the XML keeps a single
            // root.
            htmlText = htmlText.Replace("</body></html><html><body>", string.Empty);

            //Read the XML data

            XmlDocument parser = new XmlDocument();
            // With no resolver, external resources such as a DTD named in a DOCTYPE are not
            // fetched.
            parser.XmlResolver = null;

            // Parsing starts at the first '<', so any characters before it are dropped.
            int pos = htmlText.IndexOf("<");

            parser.LoadXml(htmlText.Substring(pos));
            XmlNodeList ndMasterArticle;
            XmlNode rootNode = parser.DocumentElement;
            // current counts the links found so far across all paragraphs, and start marks the
            // first one still without a rectangle, so start up to current-1 are the links of the
            // paragraph being processed.
            int current = 0;
            int start = 0;

            //----------------------------------------------------------------
            ArrayList colURLs = new ArrayList();
            ArrayList colNames = new ArrayList();
            ArrayList colLinkRect = new ArrayList();
            ArrayList colLinkStyle = new ArrayList();


            // Only body elements directly under the root are read; with several bodies, each one
            // replaces the background and paragraph arrays set by the one before, while the links
            // accumulate.
            ndMasterArticle = rootNode.SelectNodes("body");

            if (ndMasterArticle.Count > 0)
            {
                foreach (System.Xml.XmlNode ndInfoMaster in ndMasterArticle)
                {
                    //Default values
                    string bgcolor = "#00000000";

                    // A missing attribute, or any failure while reading it, leaves the transparent
                    // default.
                    try
                    {
                        System.Xml.XmlNode attribute = ndInfoMaster.Attributes.GetNamedItem("bgcolor");
                        if (attribute != null)
                            bgcolor = attribute.Value;
                    }
                    catch (System.Exception ex)
                    {
                    }

                    //Creating the background
                    Texture2D backgroundTexture = new Texture2D(1, 1);
                    // ColorFromHex turns, for example, "#FF000080" into red with alpha 128/255,
                    // about 0.5.
                    backgroundTexture.SetPixel(0, 0, ColorFromHex(bgcolor));
                    backgroundTexture.Apply();

                    backgroundStyle.normal.background = backgroundTexture;
                    backgroundStyle.hover.background = backgroundTexture;
                    backgroundStyle.active.background = backgroundTexture;

                    // Only direct p children count. Reassigning this variable does not disturb the
                    // running foreach, which already holds its own enumerator.
                    ndMasterArticle = ndInfoMaster.SelectNodes("p");

                    if (ndMasterArticle.Count > 0)
                    {
                        textStyle = new GUIStyle[ndMasterArticle.Count];
                        plainText = new string[ndMasterArticle.Count];
                        textRect = new Rect[ndMasterArticle.Count];

                        // z is the paragraph index shared by textStyle, plainText and textRect.
                        int z = 0;

                        foreach (System.Xml.XmlNode ndInfo in ndMasterArticle)
                        {
                            //Default values
                            string backgroundColor = "#00000000";
                            string color = "#e6e6e6FF";

                            try
                            {
                                System.Xml.XmlNode attribute = ndInfo.Attributes.GetNamedItem("style");
                                if (attribute != null)
                                {
                                    string attributeText = attribute.Value;

                                    if ((attributeText != null) && (attributeText.Length > 0))
                                    {
                                        // Exactly nine characters are taken after the property
                                        // name, so the value must be written as "#RRGGBBAA" right
                                        // after the colon, as in "background-color:#20202080". A
                                        // shorter remainder makes Substring throw, and the catch
                                        // then leaves the defaults for whatever was not yet read.
                                        if (attributeText.IndexOf("background-color:") >= 0)
                                            backgroundColor = attributeText.Substring(attributeText.IndexOf("background-color:") + "background-color:".Length, 9);

                                        // The text colour is a color: not part of background-color:
                                        Match textColor = Regex.Match(attributeText, "(?<!-)color:");
                                        // The same nine-character rule applies to the text colour.
                                        if (textColor.Success)
                                            color = attributeText.Substring(textColor.Index + "color:".Length, 9);
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                            }

                            Texture2D backgroundTexture2 = new Texture2D(1, 1);
                            backgroundTexture2.SetPixel(0, 0, ColorFromHex(backgroundColor));
                            backgroundTexture2.Apply();

                            // Each paragraph style starts as a copy of the plain-text style and
                            // then gets its own background texture and text colour in the normal,
                            // hover and active states.
                            textStyle[z] = new GUIStyle(labelStyle);

                            textStyle[z].normal.background = backgroundTexture2;
                            textStyle[z].normal.textColor = ColorFromHex(color);
                            textStyle[z].hover.background = backgroundTexture2;
                            textStyle[z].hover.textColor = ColorFromHex(color);
                            textStyle[z].active.background = backgroundTexture2;
                            textStyle[z].active.textColor = ColorFromHex(color);

                            textStyle[z].fontStyle = FontStyle.Normal;

                            // Only the paragraph's first child decides this: "<p><b>x</b> y</p>"
                            // makes the whole paragraph bold, while bold text further on changes
                            // nothing, because the first child is then a text node.
                            if ((ndInfo.FirstChild != null) && (ndInfo.FirstChild.Name == "b"))
                                textStyle[z].fontStyle = FontStyle.Bold;

                            if ((ndInfo.FirstChild != null) && (ndInfo.FirstChild.Name == "i"))
                                textStyle[z].fontStyle = FontStyle.Italic;

                            //Searches for links in the text data
                            ndMasterArticle = ndInfo.SelectNodes("a");

                            // Only direct a children of the paragraph become links, so an anchor
                            // nested inside b or i is not found.
                            if (ndMasterArticle.Count > 0)
                            {
                                foreach (System.Xml.XmlNode xmlLink in ndMasterArticle)
                                {
                                    // An anchor without href is no link: its text stays plain
                                    if (xmlLink.Attributes.GetNamedItem("href") == null)
                                        continue;

                                    // The decoded link text serves both as the button label and as
                                    // the string searched for in the paragraph text to place the
                                    // button.
                                    string destinationName = httpDecode(xmlLink.InnerText);

                                    int size = destinationName.Length;
                                    colNames.Add(destinationName);

                                    // colNames and colURLs stay aligned, since each gets exactly
                                    // one entry for every anchor that has an href.
                                    colURLs.Add(xmlLink.Attributes.GetNamedItem("href").Value);
                                    xmlLink.InnerText = destinationName;

                                    int difference = size - xmlLink.InnerText.Length;

                                    if (difference > 0)
                                        xmlLink.InnerText += destinationName.Substring(difference - 1);

                                    current++;
                                }
                            }

                            // This is the paragraph's full text, link words included, and the link
                            // buttons are later drawn over it.
                            plainText[z] = httpDecode(ndInfo.InnerText);

                            // Paragraphs stack downward at the full background width, each as tall
                            // as its text needs when wrapped to that width: if the first is 40
                            // high at y 100, the second starts at 150.
                            if (z == 0)
                                textRect[z] = new Rect(backgroundRectangle.x, backgroundRectangle.y, backgroundRectangle.width, plainTextStyle.CalcHeight(new GUIContent(plainText[z]), backgroundRectangle.width));
                            else
                                textRect[z] = new Rect(backgroundRectangle.x, textRect[z - 1].yMax + paragraphSpacing, backgroundRectangle.width, plainTextStyle.CalcHeight(new GUIContent(plainText[z]), backgroundRectangle.width));

                            
                            // Compute the links rectangles. Trimming the text if it's too large
                            for (int aux = start; aux < current; aux++)
                            {
                                //First compute the link rect.
                                Vector2 linkPosition = plainTextStyle.GetCursorPixelPosition(textRect[z], new GUIContent(plainText[z]), plainText[z].IndexOf(((colNames[aux] as string))));
                                // The button is placed at the first occurrence of the link text in
                                // the paragraph, found with IndexOf, and sized to that text on one
                                // line.
                                Vector2 linkSize = plainTextStyle.CalcSize(new GUIContent(colNames[aux] as string));
                                // The rectangle is widened by the button's left and right padding
                                // and moved left and up by its left and top padding, so that the
                                // button's text lands on the paragraph's text.
                                Rect currentLinkRect = new Rect(linkPosition.x - buttonStyle.padding.left, linkPosition.y - buttonStyle.padding.top, linkSize.x + buttonStyle.padding.left + buttonStyle.padding.right, linkSize.y);

                                bool finish = false;

                                // While the button would pass the background's right edge, its
                                // label loses its last word, so "read the full guide" may become
                                // "read the full", then "read the". The loop stops when the label
                                // fits or has no space left.
                                while (((linkSize.x + buttonStyle.padding.left + buttonStyle.padding.right + currentLinkRect.x) > (backgroundRectangle.xMax)) && !finish)
                                {
                                    if (colNames[aux].ToString().LastIndexOf(" ") >= 0)
                                        colNames[aux] = colNames[aux].ToString().Substring(0, colNames[aux].ToString().LastIndexOf(" "));
                                    else
                                        finish = true;

                                    linkSize = plainTextStyle.CalcSize(new GUIContent(colNames[aux] as string));
                                }

                                // Rebuilt with the trimmed size, keeping the link's starting
                                // position.
                                currentLinkRect = new Rect(linkPosition.x - buttonStyle.padding.left, linkPosition.y - buttonStyle.padding.top, linkSize.x + buttonStyle.padding.left + buttonStyle.padding.right, linkSize.y);
                                colLinkRect.Add(currentLinkRect);

                                // Each link gets its own copy of the button style with
                                // linkTextStyle's font and size, though the loop after loading
                                // overwrites those two values.
                                tempStyle = new GUIStyle(buttonStyle);
                                tempStyle.font = linkTextStyle.font;
                                tempStyle.fontSize = linkTextStyle.fontSize;

                                colLinkStyle.Add(tempStyle);
                            }

                            // The next paragraph's links begin after this paragraph's links.
                            start = current;

                            z++;

                        }
                    }
                }
            }

            //-------------------
            linkRect = (Rect[])colLinkRect.ToArray(typeof(Rect));
            // The link arrays hold one entry per anchor with an href, in document order, and
            // Display walks them all with one index.
            linkName = (string[])colNames.ToArray(typeof(string));
            linkURL = (string[])colURLs.ToArray(typeof(string));
            linkStyle = (GUIStyle[])colLinkStyle.ToArray(typeof(GUIStyle));

            isHTML = true;
        }
        else
        {
            text = htmlText;
            labelStyle = plainTextStyle;

            isHTML = false;
        }

        // The background ends at the last paragraph's bottom, so GetRect reports the height the
        // text actually uses.
        if ((textRect != null) && (textRect.Length > 0))
            backgroundRectangle.yMax = textRect[textRect.Length - 1].yMax;

        loadingText = false;

        // Every link ends up with the first paragraph's font and size, which come from
        // plainTextStyle, replacing the linkTextStyle values set during layout.
        for (int i = 0; i < linkStyle.Length; i++)
        {
            linkStyle[i].font = textStyle[0].font;
            linkStyle[i].fontSize = textStyle[0].fontSize;
        }

        return true;
    }

    //------------------------------------------------ 
    public Rect GetRect()
    {
        // Returns a zero rectangle until a load has produced at least one paragraph.
        if ((textRect != null) && (textRect.Length > 0))
            return backgroundRectangle;
        else
            return new Rect(0, 0, 0, 0);
    }

    //---------------------------------------------
    private Color ColorFromHex(string bgcolor)
    {
        // Transparent black is returned for anything that does not start with '#', is not 7 or 9
        // characters long, or has a red, green or blue pair that is not hex.
        Color valueReturn = new Color(0, 0, 0, 0);

        if (bgcolor.StartsWith("#"))
        {
            if ((bgcolor.Length == 7) || (bgcolor.Length == 9))
            {
                int red = 0;
                int green = 0;
                int blue = 0;
                int alpha = 0;

                bool parsed = int.TryParse(bgcolor.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out red);

                if (parsed)
                {
                    parsed = int.TryParse(bgcolor.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out green);

                    if (parsed)
                    {
                        parsed = int.TryParse(bgcolor.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out blue);

                        if (parsed)
                        {
                            // Seven characters mean there is no alpha pair, so alpha is 255; an
                            // alpha pair that is not hex also gives 255 instead of failing the
                            // colour.
                            if (bgcolor.Length == 9)
                            {
                                parsed = int.TryParse(bgcolor.Substring(7, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out alpha);

                                if (!parsed)
                                    alpha = 0xff;
                            }
                            else
                                alpha = 0xff;
                        }
                        else
                            return valueReturn;
                    }
                    else
                        return valueReturn;

                }
                else
                    return valueReturn;

                // Each 0-255 channel is scaled to Unity's 0-1 range, so "#FF8000" gives (1, 0.502,
                // 0, 1).
                float fRed = red / 255.0f;
                float fGreen = green / 255.0f;
                float fBlue = blue / 255.0f;
                float fAlpha = alpha / 255.0f;

                return new Color(fRed, fGreen, fBlue, fAlpha);
            }
        }

        return valueReturn;
    }

    //------------------------------------------------ 
    private string httpDecode(string text)
    {
        // Turns the listed named entities back into their characters and leaves any other entity
        // as it is.
        return text.Replace("&euro;", "€").Replace("&amp;", "&").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'");
    }
}
