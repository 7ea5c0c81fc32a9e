/*
 * Reads debug analytics switches from an XML file, loaded by relative file name, into the caller's
 * settings object, and overwrites only the values that are present and parse. Each switch is an
 * attribute under the document root, read by XPath. Flags are integers where 1 means on and most
 * other numbers mean off, while text values are copied as written. A missing file or a document
 * without a root leaves the settings untouched. The per-event base settings object is replaced
 * only when base events are switched on.
 */
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace AlraLioCore.AnalyticsSettings
{
    internal static class XmlSettingsParser
    {
        public const string SettingsFileName = "AnalyticsDebugSettings.xml";

        public static void GetSettings(ref AnalyticsSettingsDebugMode settings)
        {
            var document = new XmlDocument();
            // Clearing the resolver stops the loader from fetching DTDs or external entities that
            // the file refers to.
            document.XmlResolver = null;
            try
            {
                // Only a missing file counts as "no settings". Any other load failure, such as
                // malformed XML, propagates to the caller.
                document.Load(SettingsFileName);
            }
            catch (FileNotFoundException)
            {
                return;
            }
            
            var el = document.DocumentElement;
            if (el == null)
            {
                return;
            }
            // Paths are relative to the root element whatever its name, so the root tag itself is
            // never checked.
            XmlNode n = el.SelectSingleNode("session/@enabled");


            // Reused as the parse target for every integer flag below. Each TryParse that fails
            // leaves the matching setting as it was.
            int enabled;
            if (n != null && int.TryParse(n.InnerXml, out enabled))
            {
                // enabled="1" gives true, and "0" or "2" give false. A value such as "yes" fails
                // to parse and leaves SessionsOn unchanged.
                settings.SessionsOn = (enabled == 1);
            }

            n = el.SelectSingleNode("baseEvents/@enabled");
            if (n != null && int.TryParse(n.InnerXml, out enabled))
            {
                // Unlike the other flags, only 0 and 1 act here. Another integer such as 2 leaves
                // both BaseEventsOn and its per-event object as they were.
                if (enabled == 0)
                {
                    settings.BaseEventsOn = false;
                }
                else if (enabled == 1)
                {
                    settings.BaseEventsOn = true;
                    // A fresh object starts with every event on, so the child elements only need
                    // to list the events to switch off. For example, a lone close element with
                    // enabled="0" leaves the other five on. Any per-event object set earlier is
                    // discarded.
                    settings.BaseEventsSettings = new BaseEventsSettings();
                    var n2 = el.SelectSingleNode("baseEvents/install/@enabled");
                    if (n2 != null && int.TryParse(n2.InnerXml, out enabled))
                    {
                        settings.BaseEventsSettings.InstallEventOn = (enabled == 1);
                    }
                    var n3 = el.SelectSingleNode("baseEvents/launch/@enabled");
                    if (n3 != null && int.TryParse(n3.InnerXml, out enabled))
                    {
                        settings.BaseEventsSettings.LaunchEventOn = (enabled == 1);
                    }
                    var n4 = el.SelectSingleNode("baseEvents/close/@enabled");
                    if (n4 != null && int.TryParse(n4.InnerXml, out enabled))
                    {
                        settings.BaseEventsSettings.CloseEventOn = (enabled == 1);
                    }
                    // The element names focused and unfocused map to FocusEventOn and
                    // UnfocusEventOn.
                    var n5 = el.SelectSingleNode("baseEvents/focused/@enabled");
                    if (n5 != null && int.TryParse(n5.InnerXml, out enabled))
                    {
                        settings.BaseEventsSettings.FocusEventOn = (enabled == 1);
                    }
                    var n6 = el.SelectSingleNode("baseEvents/unfocused/@enabled");
                    if (n6 != null && int.TryParse(n6.InnerXml, out enabled))
                    {
                        settings.BaseEventsSettings.UnfocusEventOn = (enabled == 1);
                    }
                    var n7 = el.SelectSingleNode("baseEvents/updated/@enabled");
                    if (n7 != null && int.TryParse(n7.InnerXml, out enabled))
                    {
                        settings.BaseEventsSettings.UpdatedEventOn = (enabled == 1);
                    }
                }
            }

            n = el.SelectSingleNode("customEvents/@enabled");
            if (n != null && int.TryParse(n.InnerXml, out enabled))
            {
                settings.CustomEventsOn = (enabled == 1);
            }


            n = el.SelectSingleNode("systemEvents/@enabled");
            if (n != null && int.TryParse(n.InnerXml, out enabled))
            {
                settings.SystemEventsOn = (enabled == 1);
            }


            n = el.SelectSingleNode("recordMode/@enabled");
            if (n != null && int.TryParse(n.InnerXml, out enabled))
            {
                settings.RecordModeOn = (enabled == 1);
            }

            n = el.SelectSingleNode("hardwareInfo/@enabled");
            if (n != null && int.TryParse(n.InnerXml, out enabled))
            {
                settings.HardwareInfoOn = (enabled == 1);
            }

            n = el.SelectSingleNode("eventsTimeOffset/@value");
            long timeoffset;
            // The offset is parsed from the attribute text as a 64-bit integer and stored as is.
            // Text that does not parse keeps the previous offset.
            if (n != null && long.TryParse(n.InnerText, out timeoffset))
            {
                settings.EventsTimeOffset = timeoffset;
            }

            // Text values are copied without checks, so an attribute that is present but empty
            // sets an empty path rather than keeping the old one.
            n = el.SelectSingleNode("eventsBackupPath/@value");
            if (n != null)
            {
                settings.EventsBackupPath = n.InnerText;
            }

            // As with the backup path, any present attribute, even an empty one, replaces the
            // stored key.
            n = el.SelectSingleNode("productKey/@value");
            if (n != null)
            {
                settings.ProductKey = n.InnerText;
            }
        }
    }
}
