/*
 * Builds a WinForms context menu from an XML element and reports each click together with the XML
 * behind the chosen item. createMenu adds one menu item per direct "Button" child, taking its text
 * from "desc" and its name from "name", and stores the Button element in the item's Tag.
 * OnMenu_Clicked reads that Tag back and passes it to the OnClicked subscribers.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

namespace XmlMenu
{
    public class XmlMenu
    {
        protected static int MARGIN_W = 1;
        protected static int MAGIN_H = 5;
        protected static int BUTTON_WIDTH = 191;
        protected static int BUTTON_HEIGHT = 26;

        /// <summary>
        /// This is a public delegate field rather than an event, and when nothing is attached to it
        /// clicks are ignored.
        /// </summary>
        public EventHandler<XmlMenuClickEventArgs> OnClicked;

        protected XmlElement oXmlPeer;
        public static XmlMenu createMenu(XmlElement xml_peer)
        {
            XmlMenu loMenu = new XmlMenu(xml_peer);
            ContextMenuStrip loVenue = loMenu.Menu;

            loVenue.SuspendLayout();
            {
                loVenue.Name = xml_peer.GetAttribute("name");
                loVenue.ImageScalingSize = new Size(20, 20);

                XmlNodeList xButtons = xml_peer.SelectNodes("Button");
                int nButtons = xButtons.Count;
                foreach (XmlElement xButton in xButtons)
                {
                    string text = xButton.GetAttribute("desc");
                    string name = xButton.GetAttribute("name");

                    ToolStripMenuItem tsmi = new ToolStripMenuItem();
                    tsmi.Size = new System.Drawing.Size(BUTTON_WIDTH, BUTTON_HEIGHT);
                    tsmi.Text = text;
                    tsmi.Name = name;
                    tsmi.Tag = xButton;
                    tsmi.Click += loMenu.OnMenu_Clicked;

                    loVenue.Items.Add(tsmi);
                }

                // Sets the strip size from the button count: with 3 buttons it is 192 by 83
                // pixels, that is 191 + 1 wide and 3 × 26 + 5 high.
                loVenue.Size = new Size(BUTTON_WIDTH + MARGIN_W, nButtons * BUTTON_HEIGHT + MAGIN_H);
            }
            loVenue.ResumeLayout(true);

            return loMenu;
        }

        /// <summary>
        /// Protected, so outside code gets menus through createMenu, which fills the empty strip
        /// made here.
        /// </summary>
        protected XmlMenu(XmlElement xml_peer)
        {
            this.oXmlPeer = xml_peer;
            this.Menu = new ContextMenuStrip();
        }

        public ContextMenuStrip Menu
        {
            get;
            protected set;
        }

        protected void OnMenu_Clicked(object sender, EventArgs args)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (tsmi != null && tsmi.Tag is XmlElement)
            {
                if (OnClicked != null)
                {
                    OnClicked(this, new XmlMenuClickEventArgs(tsmi.Tag as XmlElement));
                }
            }
        }
    }
}
