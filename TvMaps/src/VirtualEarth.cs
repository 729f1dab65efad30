/*
 * Writes a stand-alone HTML page that shows a Bing map driven by a GPS receiver, at a fixed path
 * under the user's local application data folder. The constructor works out that path and creates
 * its folder. UpdateHtmlFile then builds the whole page in one StringBuilder and overwrites the
 * file. The generated script opens the receiver through a COM object and polls it on a timer to
 * move a pushpin. It also copies the map's zoom, center, map type and label setting into hidden
 * inputs on the page. Any exception in either step is logged and not rethrown.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace TvMaps
{
    class VirtualEarth
    {
        /// <summary>
        /// These strings match the values the generated ChangeMapStyle writes into the MapTypeId
        /// input. UpdateHtmlFile emits mapType unquoted as a JavaScript expression, so one of these
        /// is the expected form of that argument.
        /// </summary>
        public const string MMapTypeIdRoad    = "Microsoft.Maps.MapTypeId.road";
        public const string MMapTypeIdAuto    = "Microsoft.Maps.MapTypeId.auto";
        public const string MMapTypeIdBirdsEye= "Microsoft.Maps.MapTypeId.birdseye";
        public const string MMapTypeIdAerial  = "Microsoft.Maps.MapTypeId.aerial";

        /// <summary>
        /// Full path of the generated page; it stays null or partly built if the constructor's try
        /// block fails.
        /// </summary>
        private string m_strfilename;
        public string VirtualEarthPath
        {
            get { return m_strfilename; }
        }
        /// <summary>
        /// Market codes the map control is asked for; any other current culture falls back to
        /// en-US.
        /// </summary>
        private string[] SupportedCulture = { "nl-BE",
                                              "en-CA",
                                              "en-IN",
                                              "en-GB",
                                              "en-US",
                                              "fr-CA",
                                              "fr-FR",
                                              "de-DE",
                                              "it-IT",
                                              "ja-JP",
                                              "es-MX",
                                              "es-ES",
                                              "es-US"};


        /// <summary>
        /// The constructor.
        /// </summary>
        public VirtualEarth()
        {
            try
            {
                // Builds <LocalApplicationData>\GPSEnabler\Bing.htm. The folder is created before
                // the file name is added, so only the directory is checked.
                m_strfilename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                m_strfilename += "\\GPSEnabler";

                if (!Directory.Exists(m_strfilename))
                    Directory.CreateDirectory(m_strfilename);

                m_strfilename += "\\Bing.htm";
            }
            catch (System.Exception e)
            {
                // A failure is only logged. A later UpdateHtmlFile call then fails on the file
                // open and logs that too.
                Logger.LogMessageDebug("TvtMaps::error in VirtualEarth constructor : " + e.ToString() + ", FILE: VirtualEarth.cs FUNCTION: VirtualEarth");
            }
        }

        /// <summary>
        /// Creates the HTML file that uses the Microsoft Maps library, based on the user preferences.
        /// </summary>
        public void UpdateHtmlFile(uint unAdptType, string portnumber, int rate, string latitude, string longitude, string ZoomLevel, string mapType, int refresh, bool navigation, bool fix, int showlabel)
        {
            // Kept outside the try as null so the finally block closes only what was actually
            // opened.
            FileStream filestream = null;
            StreamWriter writer = null;

            try
            {
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                strBuilder.Append(  "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
                strBuilder.Append("\r\n");
                strBuilder.Append(@"<html xmlns=""http://www.w3.org/1999/xhtml"" style=""margin: 0px; width: 100%; height: 100%"">");
                strBuilder.Append("\r\n");
                strBuilder.Append("<head>");
                strBuilder.Append("\r\n");
                strBuilder.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
                strBuilder.Append("\r\n");
                strBuilder.Append("<title></title>");
                strBuilder.Append("\r\n\r\n");

                // Uses CurrentCulture, not CurrentUICulture. For example, "fr-FR" is in the list
                // and is kept, while "fr-BE" is not and becomes "en-US".
                string currentCulture = CultureInfo.CurrentCulture.Name;

                bool found = SupportedCulture.Contains(currentCulture);

                if (!found)
                    currentCulture = "en-US";

                // The chosen culture is passed as the mkt query value of the map control script.
                strBuilder.Append("<script type=\"text/javascript\" src=\"http://ecn.dev.virtualearth.net/mapcontrol/mapcontrol.ashx?v=7.0&mkt=" + currentCulture + "\"></script>");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("<script type=\"text/javascript\">");
                strBuilder.Append("\r\n\r\n");
                // Page-wide script state. hasFix records whether the last poll had a fix, and
                // timerID is the pending ClearMarker timeout, with 0 meaning none.
                strBuilder.Append("var gpsc = null;");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("var map = null;");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("var hasFix = false;");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("var center = null;");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("var timerID = 0;");
                strBuilder.Append("\r\n\r\n");
                // Returning true from window.onerror stops the browser from reporting script
                // errors on this page.
                strBuilder.Append("window.onerror = function(msg,url,lineno){return true;}");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("function GetMap()");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                // Opens the receiver as soon as the page loads. It uses the same adapter type,
                // port and rate that are later baked into OpenComPort.
                strBuilder.Append("gpsc = new ActiveXObject(\"GPSC.GpsComServer\");");
                strBuilder.Append("\r\n");
                strBuilder.Append("gpsc.InitializeSerialPort(" + unAdptType + ", \"" + portnumber + "\", " + rate + ");");
                strBuilder.Append("\r\n\r\n");


                // Only 1 shows map labels; any other value hides them. The same number is stored
                // in the ShowLabel input.
                if (showlabel == 1)
                {
                    // latitude, longitude, ZoomLevel and mapType are pasted in without quotes.
                    // They must already read as JavaScript, for example "51.2" rather than "51,2",
                    // and a MapTypeId expression for mapType.
                    strBuilder.Append("var options = {\r\ncredentials: \"YOUR_BING_MAPS_KEY\",\r\nshowBreadcrumb: true,\r\nenableSearchLogo: false,\r\nmapTypeId: " + mapType + ",\r\nlabelOverlay: Microsoft.Maps.LabelOverlay.visible,\r\ncenter: new Microsoft.Maps.Location(" + latitude + ", " + longitude + "),\r\nzoom: " + ZoomLevel + "\r\n}\r\n");
                }
                else
                {
                    strBuilder.Append("var options = {\r\ncredentials: \"YOUR_BING_MAPS_KEY\",\r\nshowBreadcrumb: true,\r\nenableSearchLogo: false,\r\nmapTypeId: " + mapType + ",\r\nlabelOverlay: Microsoft.Maps.LabelOverlay.hidden,\r\ncenter: new Microsoft.Maps.Location(" + latitude + ", " + longitude + "),\r\nzoom: " + ZoomLevel + "\r\n}\r\n");
                }

                strBuilder.Append("map = new Microsoft.Maps.Map(document.getElementById('myMap'), options);");
                strBuilder.Append("\r\n");

                // With fix set, the start position gets a pushpin at once, before the first GPS
                // poll.
                if (fix)
                {
                    strBuilder.Append("\r\n\r\n");
                    strBuilder.Append("map.entities.clear();");
                    strBuilder.Append("\r\n");
                    strBuilder.Append("var marker = new  Microsoft.Maps.Pushpin(new Microsoft.Maps.Location(" + latitude + ", " + longitude + "));");
                    strBuilder.Append("\r\n");
                    strBuilder.Append("map.entities.push(marker);");
                }

                strBuilder.Append("\r\n\r\n");

                strBuilder.Append("\r\n");
                // viewchangeend and maptypechanged keep the hidden inputs in step with what the
                // user does on the map.
                strBuilder.Append("Microsoft.Maps.Events.addHandler(map, \"viewchangeend\", GetZoomLevel);");
                strBuilder.Append("\r\n");
                strBuilder.Append("Microsoft.Maps.Events.addHandler(map, \"maptypechanged\", ChangeMapStyle);");
                strBuilder.Append("\r\n");
                // refresh is the poll period in milliseconds; for example, 1000 checks the
                // receiver once a second.
                strBuilder.Append("setInterval(\"RefreshMarker()\", " + refresh + ");");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("function GetZoomLevel(e)");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                // Relies on elements with the ids ZoomLevel, Latitude and Longitude being
                // reachable as global names. The zoom is floored so the stored value is a whole
                // number.
                strBuilder.Append("ZoomLevel.value = Math.floor(map.getZoom());");
                strBuilder.Append("\r\n");
                strBuilder.Append("center = map.getCenter();");
                strBuilder.Append("\r\n");
                strBuilder.Append("Latitude.value = center.latitude.toString();");
                strBuilder.Append("\r\n");
                strBuilder.Append("Longitude.value = center.longitude.toString();");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("function ChangeMapStyle(e)");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                // Turns the current map type back into the same text form that UpdateHtmlFile
                // accepts as mapType. Any other type leaves MapTypeId unchanged.
                strBuilder.Append("var style = map.getMapTypeId();");
                strBuilder.Append("\r\n");
                strBuilder.Append("if (style == Microsoft.Maps.MapTypeId.road)");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("MapTypeId.value = \"Microsoft.Maps.MapTypeId.road\";");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n");
                strBuilder.Append("else if (style == Microsoft.Maps.MapTypeId.auto)");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("MapTypeId.value = \"Microsoft.Maps.MapTypeId.auto\";");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n");
                strBuilder.Append("else if (style == Microsoft.Maps.MapTypeId.aerial)");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("MapTypeId.value = \"Microsoft.Maps.MapTypeId.aerial\";");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n");
                strBuilder.Append("else if (style == Microsoft.Maps.MapTypeId.birdseye)");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("MapTypeId.value = \"Microsoft.Maps.MapTypeId.birdseye\";");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n");
                strBuilder.Append("var options = map.getOptions();");
                strBuilder.Append("\r\n");
                strBuilder.Append("if (options.labelOverlay == Microsoft.Maps.LabelOverlay.hidden)");
                strBuilder.Append("\r\n");
                strBuilder.Append("ShowLabel.value = 0;");
                strBuilder.Append("\r\n");
                strBuilder.Append("else");
                strBuilder.Append("\r\n");
                strBuilder.Append("ShowLabel.value = 1;");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("function RefreshMarker()");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                // A fix is recognised only by this exact status text from the COM object. Trace:
                // poll 1 has a fix, so the map centers and a pin is placed. Poll 2 has none, so a
                // 60 s ClearMarker timeout starts. Poll 3 has none, and since hasFix is already
                // false no second timeout starts. Poll 4 has a fix within 60 s, so the timeout is
                // cancelled and the pin is redrawn without recentering.
                strBuilder.Append("if (gpsc.SatFix == \"Satellite Fix Obtained\")");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                // A pending timeout means the fix came back before the pin was cleared. The
                // timeout is cancelled, and this branch skips the recentering below.
                strBuilder.Append("if (timerID != 0)");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("clearTimeout(timerID);");
                strBuilder.Append("\r\n");
                strBuilder.Append("timerID = 0;");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n");
                // Recenters only on a first fix, or on a fix after ClearMarker has already run and
                // zeroed timerID.
                strBuilder.Append("else if (hasFix == false)");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("map.setView({center: new Microsoft.Maps.Location(gpsc.Latitude, gpsc.Longitude)});");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");

                strBuilder.Append("\r\n\r\n");
                // The pushpin is redrawn at the current GPS position on every poll that has a fix.
                strBuilder.Append("map.entities.clear();");
                strBuilder.Append("\r\n");
                strBuilder.Append("var marker = new  Microsoft.Maps.Pushpin(new Microsoft.Maps.Location(gpsc.Latitude, gpsc.Longitude));");
                strBuilder.Append("\r\n");
                strBuilder.Append("map.entities.push(marker);");

                // With navigation, the view also follows the receiver on every poll with a fix,
                // not just when the fix is regained.
                if (navigation)
                {
                    strBuilder.Append("\r\n\r\n");
                    strBuilder.Append("map.setView({center: new Microsoft.Maps.Location(gpsc.Latitude, gpsc.Longitude)});");
                }

                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("hasFix = true;");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n");
                strBuilder.Append("else");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                // Only the change from fix to no fix starts the timeout, so repeated polls without
                // a fix do not stack timers.
                strBuilder.Append("if (hasFix == true)");
                strBuilder.Append("\r\n");
                strBuilder.Append("timerID = setTimeout(\"ClearMarker()\", 60000);");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("hasFix = false;");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n\r\n");
                // Removes every map entity after 60 s without a fix and resets timerID. That lets
                // the next fix recenter the map.
                strBuilder.Append("function ClearMarker()");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("map.entities.clear();");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("timerID = 0;");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n\r\n");
                // These two functions reopen or close the receiver from script, with the port
                // settings fixed at generation time.
                strBuilder.Append("function OpenComPort()");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("gpsc.InitializeSerialPort(" + unAdptType + ", \"" + portnumber + "\", " + rate + ");");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("function CloseComPort()");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("gpsc.DestroySerialPort();");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n\r\n");
                // Closes the receiver before disposing the map when the page unloads.
                strBuilder.Append("function DisposeMap()");
                strBuilder.Append("\r\n");
                strBuilder.Append("{");
                strBuilder.Append("\r\n");
                strBuilder.Append("gpsc.DestroySerialPort();");
                strBuilder.Append("\r\n\r\n");
                strBuilder.Append("if (map != null)");
                strBuilder.Append("\r\n");
                strBuilder.Append("map.Dispose();");
                strBuilder.Append("\r\n");
                strBuilder.Append("}");
                strBuilder.Append("\r\n");
                strBuilder.Append("</script>");
                strBuilder.Append("\r\n");
                strBuilder.Append("</head>");
                strBuilder.Append("\r\n");
                // onload runs GetMap only after the myMap div and hidden inputs exist, which
                // GetMap and its handlers need.
                strBuilder.Append("<body onload=\"GetMap();\" onunload=\"DisposeMap();\" style=\"margin: 0px; width: 100%; height: 100%\">");
                strBuilder.Append("\r\n");
                strBuilder.Append("<div id='myMap' style=\"margin: 0px; width: 100%; height: 100%\"></div>");
                strBuilder.Append("\r\n");
                // Hidden inputs start with the values passed in and are then overwritten by the
                // map event handlers.
                strBuilder.Append("<input id=\"ZoomLevel\" type=\"hidden\" value=\"" + ZoomLevel + "\" />");
                strBuilder.Append("\r\n");
                strBuilder.Append("<input id=\"MapTypeId\" type=\"hidden\" value=\"" + mapType + "\" />");
                strBuilder.Append("\r\n");
                strBuilder.Append("<input id=\"ShowLabel\" type=\"hidden\" value=\"" + showlabel + "\" />");
                strBuilder.Append("\r\n");
                strBuilder.Append("<input id=\"Latitude\" type=\"hidden\" value=\"" + latitude + "\" />");
                strBuilder.Append("\r\n");
                strBuilder.Append("<input id=\"Longitude\" type=\"hidden\" value=\"" + longitude + "\" />");
                strBuilder.Append("\r\n");
                strBuilder.Append("</body>");
                strBuilder.Append("\r\n");
                strBuilder.Append("</html>");
                strBuilder.Append("\r\n");

                // FileMode.Create overwrites any existing page. A failure after this point can
                // leave the old content already truncated.
                filestream = new FileStream(m_strfilename, FileMode.Create);

                // StreamWriter over a stream writes UTF-8 by default, matching the charset
                // declared in the page's meta tag.
                writer = new StreamWriter(filestream);

                writer.Write(strBuilder.ToString());
            }
            catch (System.Exception e)
            {
                // The caller is not told of a failure; it is only logged.
                Logger.LogMessageDebug("TvtMaps::error in VirtualEarth.updatehtmlfile() : " + e.ToString() + ", FILE: VirtualEarth.cs FUNCTION: UpdateHtmlFile");
            }
            finally
            {
                // The writer is closed first so its buffered text is flushed into the stream. The
                // stream is then closed separately, which covers the case where the writer was
                // never created.
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
                if (filestream != null)
                {
                    filestream.Close();
                    filestream.Dispose();
                }
            }
        }
    }
}
