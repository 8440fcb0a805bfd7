/*
 * Wraps one monitor node for display. The constructor asks the Viewer for that monitor's
 * display-mode XML by its id attribute, and turns every mode element found anywhere in it into a
 * gvDisplayMode with a running index from 0.
 */
using System.Xml;

using System.Collections.ObjectModel;
using Amazon.S3;
using Amazon.S3.Model;

namespace openglex
{
    public class gvMonitor:gvNodal
    {
        XmlDocument m_DocDisplay;

        /// <summary>
        /// Shows "Primary (2)" for Name "Primary" and Id "2".
        /// </summary>
        public override string ToString()
        {
            return Name+" ("+Id+")";
        }
        public gvMonitor(Viewer owner,XmlNode node)
        {
            m_DocDisplay=new XmlDocument();

            m_DocDisplay.LoadXml(owner.ClientGetDisplayModeList(node.Attributes["id"].Value));
			
            XmlNodeList xnodes=m_DocDisplay.SelectNodes("//mode");

            DisplayModes = new System.Collections.ObjectModel.ObservableCollection<gvDisplayMode>();
            int index = 0;
                foreach (System.Xml.XmlNode _node in xnodes)
                {
                    DisplayModes.Add(new gvDisplayMode(_node,index++));
                }     
            this.Name = node.Attributes["name"].Value;
            this.Id = node.Attributes["id"].Value;
        }

        public string Name{get ;set;}
        public string Id{get ;set;}
        public ObservableCollection<gvDisplayMode> DisplayModes{get; set;}
    }
}
