/*
 * Writes a Google Maps HTML page centred on a given latitude and longitude to a file under the
 * user's local application data folder, and opens that file with the shell. The constructor builds
 * the file path and creates its folder. UpdateHtmlFile rewrites the page for each new position,
 * and LaunchGoogleEarthBrowser opens whatever page was last written. Exceptions in the
 * constructor, launch and update are logged and not rethrown.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace TvGpsApp
{
	class GoogleMap
	{
		public double m_dblLatitude;
		public double m_dblLongitude;
		/// <summary>
		/// Full path of map.htm, built once in the constructor and used by the launch, path and
		/// update methods.
		/// </summary>
		string	m_strfilename; 
		public double dTempLat;
		public double dTempLon;

		/**
		 * Constructor
		 */
		public GoogleMap()
		{
			m_dblLatitude = 0;
			m_dblLongitude = 0;

			try {
				//Get appdata directory
				m_strfilename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				m_strfilename += @"\GPSEnabler";
				// The folder is created only when it is absent, so later constructions reuse the
				// same folder.
				if (!Directory.Exists(m_strfilename)) {
					Directory.CreateDirectory(m_strfilename);
				}
				m_strfilename += @"\map.htm";
			} catch(Exception ex) {
				Logger.logmessage("error in googlemap constructor : " + ex.ToString());
			}
			dTempLat = 0.0;
			dTempLon = 0.0;
		}

		/**
		 * Launch GoogleEarth Browser
		 */
		public void LaunchGoogleEarthBrowser()
		{
			ProcessStartInfo info = null;

			try {
				info = new ProcessStartInfo();
				info.FileName = m_strfilename;
				// Shell execution lets the system choose the application registered for .htm
				// files, so the file itself is not run.
				info.UseShellExecute = true;
				info.Verb = "open";
				Process.Start(info);
			}catch(Exception ex) {
				Logger.logmessage("error in googlemap.launchgoogleearthbrowser() : " + ex.ToString());
			}
		}

		/**
		 * get file path
		 */
		public string GetHtmlFilePath()
		{
			return m_strfilename;
		}

		/**
       * Update HTML file for google map.
       */
		public void UpdateHtmlFile(double dLatitude, double dLongitude)
		{
			FileStream outFile = null;
			StreamWriter sw = null;
			
			#region Try
			try {
				StringBuilder sb = new StringBuilder();
				
				sb.Append("<!DOCTYPE html \"-//W3C//DTD XHTML 1.0 Strict//EN\"");
				sb.Append("\r\n");
				sb.Append("\"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">");
				sb.Append("\r\n");
				// Makes the opened browser reload the page every 62 seconds, so it shows positions
				// written by later UpdateHtmlFile calls without a relaunch.
				sb.Append("<META HTTP-EQUIV=\"Refresh\" CONTENT=\"62\">");
				sb.Append("\r\n");
				sb.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
				sb.Append("\r\n");
				sb.Append("<head>");
				sb.Append("\r\n");
				sb.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\"/>");
				sb.Append("\r\n");
				sb.Append("<title>ZalneRia GPS - Google Maps tracking</title>");
				sb.Append("\r\n");
				sb.Append("<script src=\"http://maps.google.com/maps?file=api&amp;v=2&amp;key=abcdefg\"");
				sb.Append("\r\n");
				sb.Append("type=\"text/javascript\"></script>");
				sb.Append("\r\n");
				sb.Append("<script type=\"text/javascript\">");
				sb.Append("\r\n");
				sb.Append("function initialize() {");
				sb.Append("\r\n");
				sb.Append("if (GBrowserIsCompatible()) {");
				sb.Append("\r\n");
				sb.Append("var map = new GMap2(document.getElementById(\"map_canvas\"));");
				sb.Append("\r\n");
				sb.Append("map.setCenter(new GLatLng(");
				// ToString follows the current culture, so in a culture with a comma decimal
				// separator 52.5 becomes "52,5". The replace turns it back into "52.5", so the
				// JavaScript call gets one number instead of two arguments.
				sb.Append(dLatitude.ToString().Replace(',','.'));
				sb.Append(",");
				sb.Append(dLongitude.ToString().Replace(',','.'));
				// 16 is the zoom level passed to setCenter.
				sb.Append("), 16);");
				sb.Append("\r\n");
				sb.Append("}");
				sb.Append("\r\n");
				sb.Append("}");
				sb.Append("\r\n");
				sb.Append("</script>");
				sb.Append("\r\n");
				sb.Append("</head>");
				sb.Append("\r\n");
				sb.Append("<body onload=\"initialize()\" onunload=\"GUnload()\">");
				sb.Append("\r\n");
				sb.Append("<div id=\"map_canvas\" style=\"width: 1200px; height: 700px\"></div>");
				sb.Append("\r\n");
				sb.Append("</body>");
				sb.Append("\r\n");
				sb.Append("</html>");
				sb.Append("\r\n");
				// FileMode.Create truncates any earlier page, so the file holds only the latest
				// position.
				outFile = new FileStream(m_strfilename, FileMode.Create);
				sw = new StreamWriter(outFile);
				sw.Write(sb.ToString());
				
			}catch(Exception ex) {
				Logger.logmessage("error in googlemap.updatehtmlfile() : " + ex.ToString());
			}
			#endregion
			#region Finally
			finally {
				// The writer is closed before the stream so its buffered text is flushed into the
				// file first.
				if (sw != null) sw.Close();
				if (outFile != null) outFile.Close();
				if (sw != null) sw.Dispose();
				if (outFile != null) outFile.Dispose();
			}
			#endregion
		}
	}
}
