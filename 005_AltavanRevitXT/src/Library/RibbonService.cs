/*
 * Builds the Revit ribbon from a set of XML definition files. LoadRibbonFiles first reads an
 * optional master settings file whose Disabled list can leave out whole files, panels or single
 * buttons. It then walks each file's panels and child nodes, adding push buttons, stacks, toggle
 * groups, pull-downs and slide-outs. The Parse* methods read a node's attributes and give each
 * item a name that is unique in the shared _names list, and the Add* methods turn those values
 * into Revit data objects with images, tooltips and help links. A tooltip image that is not a PNG
 * is packed into LongDescription after a ";~;" separator, and SetRibbonItemToolTip later unpacks
 * it once the item is on a panel. The static lists live for the whole process, so a name taken
 * during one load stays taken for any later call.
 */
namespace Altavan.RevitXT.Library
{
    using Autodesk.Revit.UI;
    using Autodesk.Windows;
    using Altavan.Library;
    using Altavan.Library.Extensions;
    using Altavan.RevitXT.Library.Interfaces;
    using RevitXT.Library;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using RibbonItem = Autodesk.Revit.UI.RibbonItem;
    using RibbonPanel = Autodesk.Revit.UI.RibbonPanel;

    /// <summary>
    /// Summary description for RibbonService.
    /// </summary>
    public static class RibbonService
    {
        /// <summary>
        /// Every button and pull-down name handed out so far, across all files and all calls. The
        /// Parse* methods and CreateOrGetPullDownButton test it to keep names unique and add to it
        /// once a name is chosen. Nothing in this class clears it.
        /// </summary>
        private static List<string> _names = new List<string>();
        /// <summary>
        /// Names of items whose node carries a hidetext attribute that bool.TryParse reads as true;
        /// GetHideTextAttribute fills it.
        /// </summary>
        private static List<string> _offText = new List<string>();

        /// <summary>
        /// Loads the ribbon files.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="ribbonAvailable">if set to <c>true</c> [ribbon available].</param>
        /// <param name="rootFolder">The root folder.</param>
        /// <param name="files">The files.</param>
        /// <param name="createTab">if set to <c>true</c> [create tab].</param>
        /// <param name="panels">The panels.</param>
        /// <param name="pullDowns">The pull downs.</param>
        /// <param name="allbuttons">The allbuttons.</param>
        /// <param name="suppressCheck">if set to <c>true</c> [suppress check].</param>
        /// <returns></returns>
        public static bool LoadRibbonFiles(UIControlledApplication application, ref bool ribbonAvailable, ref string rootFolder, FileInfo[] files, bool createTab, ref Dictionary<string, RibbonPanel> panels, ref Dictionary<string, PulldownButton> pullDowns, ref List<RibbonItem> allbuttons, ref bool suppressCheck)
        {
            // The first file matching *master.settings in the assembly folder supplies the
            // settings, and its SuppressUpdateCheck value is passed back through suppressCheck. If
            // no file is found or LoadJson yields null, a default-constructed model is used, so
            // the Disabled checks below always have a model to ask.
            MasterSettingsModel masterSettings = null;
            var masterSettingsFile = File.FindApplicationFile(Msg.AssemblyFolder(), "*master.settings");
            if (masterSettingsFile != null)
            {
                var jsonString = System.IO.File.ReadAllText(masterSettingsFile.FullName);
                if (jsonString != null)
                {
                    masterSettings = MasterSettingsModel.LoadJson(jsonString);
                    suppressCheck = masterSettings.SuppressUpdateCheck;
                }
            }

            if (masterSettings == null)
            {
                masterSettings = new MasterSettingsModel();
            }

            // The list is created for a caller that passed null before the early return below, so
            // the caller gets a list back even when nothing is built.
            if (allbuttons == null)
            {
                allbuttons = new List<RibbonItem>();
            }

            // A ribbon that is already built is not built again: the method returns false and
            // leaves panels, pull-downs and buttons as they are. Otherwise it goes through every
            // file, returns true and sets ribbonAvailable, even if some files failed part way.
            if (ribbonAvailable)
            {
                return false;
            }

            // Both names live outside the file loop, so a file that does not reach the tab block
            // below puts its new panels on the tab chosen by the last file that did.
            var tabName = string.Empty;
            var currentTabName = string.Empty;
            foreach (var file in files)
            {
                // A whole file is skipped when its file name, including the extension, is listed
                // in Disabled.
                if (!masterSettings.Disabled.Contains(file.Name))
                {
                    // Help links are gathered fresh for each file. They map a button or pull-down
                    // name to a URL that becomes that item's contextual help, so a link only
                    // applies to items defined in the same file.
                    var helpStrings = new Dictionary<string, string>();
                    var buttonCount = 0;
                    // An exception anywhere in one file abandons the rest of that file. Panels and
                    // buttons already added stay on the ribbon, and the loop moves on to the next
                    // file.
                    try
                    {
                        XmlDocument xmlConfig = new XmlDocument();
                        xmlConfig.Load(file.FullName);
                        try
                        {
                            // Each link element under revitXTribbon/help gives an id and a help
                            // URL. The first entry for an id wins and later duplicates are
                            // dropped. A failure here only loses the help links; the ribbon is
                            // still built from the rest of the file.
                            XmlNodeList xmlHelpNodes = xmlConfig.SelectNodes("revitXTribbon/help/link");
                            foreach (XmlNode helpNode in xmlHelpNodes)
                            {
                                string id = helpNode.GetAttributeValue("id");
                                string value = helpNode.GetAttributeValue("help");
                                if (!helpStrings.ContainsKey(id))
                                {
                                    helpStrings.Add(id, value);
                                }
                            }
                        }
                        catch (Exception innerEx)
                        {
                        }

                        // The tab name comes from the root element of each file. createTab is
                        // set to false when no name attribute is given. After that, this block is
                        // skipped for the remaining files, and all of them add their panels to the
                        // default tab.
                        if (createTab)
                        {
                            var xmlTabNodes = xmlConfig.SelectNodes("revitXTribbon");
                            // currentTabName falls back to a fixed default when the root has no
                            // name attribute. rtab is read without a fallback, and its length is
                            // what tells whether the attribute was actually given.
                            currentTabName = xmlTabNodes[0].GetAttributeValue("name", "TALNENIX_XT");
                            var rtab = xmlTabNodes[0].GetAttributeValue("name");
                            tabName = currentTabName;
                            // A new tab is only created when GetExistingTab finds no tab with
                            // exactly this title, so several files that name the same tab share
                            // one tab.
                            if (rtab.Length > 0)
                            {
                                // see if we have a tab by this name
                                var revitTab = GetExistingTab(currentTabName);
                                if (revitTab == null)
                                {
                                    // nope make one
                                    application.CreateRibbonTab(tabName);
                                }
                            }
                            else
                            {
                                createTab = false;
                            }
                        }

                        // Each panel element under the root becomes a new ribbon panel or joins an
                        // existing one.
                        XmlNodeList xmlRibbonPanelNodes = xmlConfig.SelectNodes("revitXTribbon/panel");

                        // we may (will) have multiple xml files going to the same tab
                        // let's add if the tab exists we want it
                        string panelName = "";
                        RibbonPanel currentRibbonPanel = null;
                        foreach (XmlNode node in xmlRibbonPanelNodes)
                        {
                            // panelName is declared outside this loop, so a panel element without
                            // a name attribute keeps the previous panel's name. The first such
                            // element in a file gets the empty string.
                            foreach (XmlAttribute a in node.Attributes)
                            {
                                if (a.Name == "name")
                                {
                                    panelName = a.Value;
                                    break;
                                }
                            }

                            // A disabled panel name skips the whole element, including every
                            // button inside it.
                            if (!masterSettings.Disabled.Contains(panelName))
                            {
                                // The panels dictionary is keyed by the untranslated name, while
                                // Revit panels are matched by their translated title (Locale._T)
                                // ignoring case. A panel found on the ribbon is cached in panels
                                // so later files and calls skip the search. TryGetValue sets
                                // currentRibbonPanel to null on a miss, which the null test below
                                // relies on.
                                if (!panels.TryGetValue(panelName, out currentRibbonPanel))
                                {
                                    //check to see if panel has been created new dictionary has been created each time
                                    foreach (RibbonPanel pan in application.GetRibbonPanels())
                                    {
                                        if (string.Compare(pan.Name, Altavan.Library.Locale._T(panelName), true) == 0)
                                        {
                                            currentRibbonPanel = pan;
                                            panels.Add(panelName, currentRibbonPanel);
                                            break;
                                        }
                                    }

                                    if (currentRibbonPanel == null && panelName.Length > 0)
                                    {
                                        // A panel is only created for a non-empty name. It goes on
                                        // tabName while createTab is still true; otherwise it goes
                                        // on Revit's default Add-Ins tab.
                                        currentRibbonPanel = createTab ? application.CreateRibbonPanel(tabName, Altavan.Library.Locale._T(panelName)) : application.CreateRibbonPanel(Altavan.Library.Locale._T(panelName));
                                        panels.Add(panelName, currentRibbonPanel);
                                    }
                                }

                                // Each child of a panel is matched by element name, through
                                // IsEqualTo, against the five kinds handled below. The tests are
                                // separate ifs, but a node has only one name, so at most one
                                // branch runs. A child matching none is still counted but adds
                                // nothing.
                                foreach (XmlNode rbnode in node.ChildNodes)
                                {
                                    // The count covers every child node of every panel in the
                                    // file, whatever its kind, not the buttons actually created.
                                    buttonCount++;
                                    if (rbnode.Name.IsEqualTo("stackedbuttons"))
                                    {
                                        XmlNode stackedNode = rbnode;
                                        // addseparator is parsed with bool.TryParse, so "true" or
                                        // "True" puts a separator before the group. A missing or
                                        // unparseable value adds none.
                                        string separator = stackedNode.GetAttributeValue("addseparator", string.Empty);
                                        bool sep = false;
                                        if (((separator.Length > 0 && bool.TryParse(separator, out sep)) && (sep == true)))
                                        {
                                            currentRibbonPanel.AddSeparator();
                                        }

                                        // Revit stacks take two or three items, so at most three
                                        // accepted children are kept and later ones are ignored.
                                        // Disabled or excluded buttons do not use a slot. For
                                        // example, children A (disabled), B, C, D give the stack
                                        // B, C, D.
                                        RibbonItemData[] items = new RibbonItemData[3];
                                        int itemscount = 0;
                                        foreach (XmlNode item in stackedNode.ChildNodes)
                                        {
                                            if (itemscount == 3)
                                            {
                                                break;
                                            }

                                            PushButtonData pushButtonData = ParsePushButtonData(item, rootFolder, helpStrings);
                                            if (pushButtonData != null && !masterSettings.Disabled.Contains(pushButtonData.Name) && !masterSettings.Disabled.Contains(pushButtonData.Text))
                                            {
                                                items[itemscount++] = pushButtonData;
                                            }
                                        }

                                        // The accepted count decides the layout: one item becomes
                                        // a normal button, and two or three become a stack. With
                                        // zero nothing is added, although a separator may already
                                        // be placed. Tooltips are set after adding because
                                        // SetRibbonItemToolTip works on the live ribbon item, not
                                        // on the data.
                                        if (itemscount == 1)
                                        {
                                            var ri1 = currentRibbonPanel.AddItem(items[0]);
                                            SetRibbonItemToolTip(ri1);
                                            allbuttons.Add(ri1);
                                        }
                                        else if (itemscount == 2)
                                        {
                                            var ris2 = currentRibbonPanel.AddStackedItems(items[0], items[1]);
                                            SetRibbonItemToolTip(ris2[0]);
                                            SetRibbonItemToolTip(ris2[1]);
                                            allbuttons.AddRange(ris2);
                                        }
                                        else if (itemscount == 3)
                                        {
                                            var ris3 = currentRibbonPanel.AddStackedItems(items[0], items[1], items[2]);
                                            SetRibbonItemToolTip(ris3[0]);
                                            SetRibbonItemToolTip(ris3[1]);
                                            SetRibbonItemToolTip(ris3[2]);
                                            allbuttons.AddRange(ris3);
                                        }
                                    }

                                    if (rbnode.Name.IsEqualTo("togglebuttons"))
                                    {
                                        XmlNode toggleNode = rbnode;
                                        string separator = toggleNode.GetAttributeValue("addseparator", string.Empty);
                                        bool sep = false;
                                        if (separator.Length > 0 && bool.TryParse(separator, out sep) && sep == true)
                                        {
                                            currentRibbonPanel.AddSeparator();
                                        }

                                        // The group takes its name attribute, or the empty string
                                        // when it has none. AddItem returns a RibbonItem, which is
                                        // cast to reach the group's own AddItem.
                                        var radioButtonGroupData = new RadioButtonGroupData(toggleNode.GetAttributeValue("name", string.Empty));
                                        RadioButtonGroup radioButtonGroup = currentRibbonPanel.AddItem(radioButtonGroupData) as RadioButtonGroup;
                                        foreach (XmlNode item in toggleNode.ChildNodes)
                                        {
                                            // Only togglebutton children become buttons in the
                                            // group; other child elements are passed over.
                                            if (item.Name.IsEqualTo("togglebutton"))
                                            {
                                                ToggleButtonData toggleButtonData = ParseToggleButtonData(item, rootFolder, helpStrings);
                                                if (toggleButtonData != null && !masterSettings.Disabled.Contains(toggleButtonData.Name) && !masterSettings.Disabled.Contains(toggleButtonData.Text))
                                                {
                                                    ToggleButton tbtn = radioButtonGroup.AddItem(toggleButtonData);
                                                    allbuttons.Add(tbtn);
                                                }
                                            }
                                        }
                                    }

                                    if (rbnode.Name.IsEqualTo("stackedpulldowns"))
                                    {
                                        XmlNode stackedNode = rbnode;
                                        string separator = stackedNode.GetAttributeValue("addseparator", string.Empty);
                                        bool sep = false;
                                        if (((separator.Length > 0 && bool.TryParse(separator, out sep)) && (sep == true)))
                                        {
                                            currentRibbonPanel.AddSeparator();
                                        }

                                        // items holds the Revit data for each of up to three
                                        // slots. butts holds, for the same slot index, the push
                                        // buttons meant for a pull-down in that slot. Both are
                                        // filled at itemscount, so a slot's pull-down and its
                                        // child buttons line up. A slot holding a plain button
                                        // leaves its butts entry null.
                                        RibbonItemData[] items = new RibbonItemData[3];
                                        var butts = new List<PushButtonData>[3];
                                        int itemscount = 0;
                                        foreach (XmlNode item in stackedNode.ChildNodes)
                                        {
                                            if (itemscount == 3)
                                            {
                                                break;
                                            }

                                            if (item.Name.IsEqualTo("ribbonbutton"))
                                            {
                                                XmlNode subNode = item;
                                                PulldownButtonData subpulldowndata = null;
                                                // With addToPanel false the pull-down data is only
                                                // built, not placed. It is placed below as part of
                                                // the stack, and its child buttons can only be added
                                                // once that PulldownButton exists on the ribbon.
                                                CreateOrGetPullDownButton(subNode, currentRibbonPanel, rootFolder, ref pullDowns, false, out subpulldowndata, helpStrings);
                                                butts[itemscount] = new List<PushButtonData>();
                                                foreach (var xmln in subNode.ChildNodes)
                                                {
                                                    XmlNode ribbonSubNode = (XmlNode)xmln;
                                                    PushButtonData pushButtonData = ParsePushButtonData(ribbonSubNode, rootFolder, helpStrings);
                                                    if (pushButtonData != null && !masterSettings.Disabled.Contains(pushButtonData.Name) && !masterSettings.Disabled.Contains(pushButtonData.Text))
                                                    {
                                                        butts[itemscount].Add(pushButtonData);
                                                    }
                                                }

                                                // The slot is taken even when every child button was
                                                // filtered out, which leaves a pull-down with no
                                                // entries.
                                                items[itemscount++] = subpulldowndata;
                                            }

                                            if (item.Name.IsEqualTo("button"))
                                            {
                                                // A plain button in the stack uses a slot only when
                                                // it parses and is not disabled by name or by text.
                                                PushButtonData pushButtonData = ParsePushButtonData(item, rootFolder, helpStrings);
                                                if (pushButtonData != null && !masterSettings.Disabled.Contains(pushButtonData.Name) && !masterSettings.Disabled.Contains(pushButtonData.Text))
                                                {
                                                    items[itemscount++] = pushButtonData;
                                                }
                                            }
                                        }

                                        // now add all the items to the panel...
                                        {
                                            List<RibbonItem> buttons = new List<RibbonItem>();
                                            if (itemscount == 1)
                                            {
                                                RibbonItem ri = currentRibbonPanel.AddItem(items[0]);
                                                SetRibbonItemToolTip(ri);
                                                buttons.Add(ri);
                                            }
                                            else if (itemscount == 2)
                                            {
                                                var ris2 = currentRibbonPanel.AddStackedItems(items[0], items[1]);
                                                SetRibbonItemToolTip(ris2[0]);
                                                SetRibbonItemToolTip(ris2[1]);
                                                buttons.AddRange(ris2);
                                            }
                                            else if (itemscount == 3)
                                            {
                                                var ris3 = currentRibbonPanel.AddStackedItems(items[0], items[1], items[2]);
                                                SetRibbonItemToolTip(ris3[0]);
                                                SetRibbonItemToolTip(ris3[1]);
                                                SetRibbonItemToolTip(ris3[2]);
                                                buttons.AddRange(ris3);
                                            }

                                            // buttons[i] is paired with butts[i] by position,
                                            // which holds because the stacked items are passed to
                                            // Revit in slot order. A slot holding a plain button
                                            // is not a PulldownButton, so its null butts entry is
                                            // never read.
                                            for (int i = 0; i < buttons.Count; i++)
                                            {
                                                PulldownButton pu = buttons[i] as PulldownButton;
                                                if (pu != null)
                                                {
                                                    foreach (var pbbtn in butts[i])
                                                    {
                                                        if (pbbtn != null)
                                                        {
                                                            var add = pu.AddPushButton(pbbtn);
                                                            SetRibbonItemToolTip(add);
                                                        }
                                                    }
                                                }
                                            }

                                            allbuttons.AddRange(buttons);
                                        }
                                    }

                                    // A top-level ribbonbutton is a pull-down placed straight on
                                    // the panel. If a pull-down with the same name is already in
                                    // pullDowns from an earlier file, that button is returned and
                                    // the new children are added to it. Two files can therefore
                                    // fill one pull-down.
                                    if (rbnode.Name.IsEqualTo("ribbonbutton"))
                                    {
                                        XmlNode subNode = rbnode;
                                        PulldownButtonData pulldowndata = null;
                                        PulldownButton button = CreateOrGetPullDownButton(subNode, currentRibbonPanel, rootFolder, ref pullDowns, true, out pulldowndata, helpStrings);
                                        foreach (var xmln in subNode.ChildNodes)
                                        {
                                            XmlNode ribbonSubNode = (XmlNode)xmln;
                                            PushButtonData pushButtonData = ParsePushButtonData(ribbonSubNode, rootFolder, helpStrings);
                                            if (pushButtonData != null && !masterSettings.Disabled.Contains(pushButtonData.Name) && !masterSettings.Disabled.Contains(pushButtonData.Text))
                                            {
                                                button.AddPushButton(pushButtonData);
                                            }
                                        }
                                    }

                                    if (rbnode.Name.IsEqualTo("slideout"))
                                    {
                                        // Every item added after AddSlideOut goes into the panel's
                                        // slide-out area. These children are not checked against
                                        // Disabled and are not added to allbuttons.
                                        currentRibbonPanel.AddSlideOut();
                                        foreach (var xmln in rbnode.ChildNodes)
                                        {
                                            XmlNode ribbonSubNode = (XmlNode)xmln;
                                            PushButtonData pushButtonData = ParsePushButtonData(ribbonSubNode, rootFolder, helpStrings);
                                            if (pushButtonData != null)
                                            {
                                                var buttonz = currentRibbonPanel.AddItem(pushButtonData);
                                                SetRibbonItemToolTip(buttonz);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // just ignore for now.
                    }
                }
            }

            // Marks the ribbon as built, so a later call returns false straight away.
            ribbonAvailable = true;
            return true;
        }

        /// <summary>
        /// Unpacks a LongDescription that the Add* methods wrote as "text;~;path". For example,
        /// "Draws walls;~;C:\media\walls.swf" splits into the text "Draws walls" and that media
        /// path. Only a path ending in .swf whose file exists gets a custom tooltip; every other
        /// item keeps the tooltip Revit built from its data. A null item or an empty
        /// LongDescription does nothing.
        /// </summary>
        private static void SetRibbonItemToolTip(Autodesk.Revit.UI.RibbonItem item)
        {
            if (item != null)
            {
                if (item.LongDescription.IsNotEmpty())
                {
                    string text = item.LongDescription;
                    string mediaPath = string.Empty;
                    // Without the separator, mediaPath stays empty, its extension matches nothing,
                    // and the method ends without changes.
                    if (text.Contains(";~;"))
                    {
                        // An empty first part clears the text, so the expanded tooltip then shows
                        // only the video.
                        string[] splitText = text.Split(";~;");
                        if (splitText[0] != null)
                        {
                            if (splitText[0].IsEmpty())
                            {
                                text = string.Empty;
                            }
                            else
                            {
                                text = splitText[0].Replace(";~;", "");
                            }
                        }

                        if (splitText[1] != null && splitText[1].IsNotEmpty())
                        {
                            mediaPath = splitText[1].Replace(";~;", "");
                        }
                    }

                    if (Path.GetExtension(mediaPath).IsEqualTo(".swf"))
                    {
                        string url = mediaPath;
                        if (System.IO.File.Exists(url))
                        {
                            // Title and Content come from the item itself, ExpandedContent is the
                            // text before the separator and the video is the .swf file.
                            // ExpandedImage is the image from ResourceMgr.Separator, converted to
                            // a bitmap.
                            RibbonToolTip ttip = new RibbonToolTip
                            {
                                Title = item.ItemText,
                                Content = item.ToolTip,
                                ExpandedContent = text,
                                ExpandedVideo = new Uri(url),
                                ExpandedImage = BitmapSourceConverter.ConvertFromImage(ResourceMgr.Separator()),
                                IsHelpEnabled = true,
                                IsProgressive = true,
                            };

                            // The Revit API item is mapped to the underlying Autodesk.Windows
                            // ribbon item, whose ToolTip accepts a RibbonToolTip object. If no
                            // mapping is found, the tooltip is dropped without error.
                            Autodesk.Windows.RibbonItem ribitem = ((IUIRevitItemConverter)new InternalMethodUIRevitItemConverter()).GetRibbonItem(item);
                            if (ribitem == null)
                            {
                                return;
                            }

                            ribitem.ToolTip = ttip;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds a unique name for a pull-down node, builds its PulldownButtonData and, when
        /// addToPanel is true, places it on panel. Results are cached in pullDowns by name. A name
        /// already cached returns the cached button and leaves pulldownData null. When addToPanel
        /// is false, the caller gets the data through pulldownData, and the returned button, which
        /// is also what pullDowns stores, is null.
        /// </summary>
        private static PulldownButton CreateOrGetPullDownButton(XmlNode node, RibbonPanel panel, string rootFolder, ref Dictionary<string, PulldownButton> pullDowns, bool addToPanel, out PulldownButtonData pulldownData, Dictionary<string, string> helpStrings)
        {
            string name = string.Empty;
            string defaultText = string.Empty;
            string defaultToolTip = string.Empty;
            string fileName = string.Empty;
            string classVsColMethod = string.Empty;
            string longDescription = string.Empty;
            string contextualHelp = string.Empty;
            // showpaneltext stays true throughout this method, so AddPulldownData never clears the
            // label here.
            bool showpaneltext = true;
            string sExtCmdAvailability = string.Empty;
            string toolTipImage = string.Empty;

            defaultText = node.GetAttributeValue("text");
            // Dots become underscores before any lookup. A help link for this pull-down must
            // therefore use the underscored form of its name.
            name = node.GetAttributeValue("name").Replace(".", "_");
            defaultToolTip = node.GetAttributeValue("tooltip");
            // fileName holds the largeimage path and classVsColMethod holds the image path. They
            // are passed to AddPulldownData as its largeImage and image arguments.
            fileName = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("largeimage"));
            longDescription = node.GetAttributeValue("longdescription");
            classVsColMethod = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("image"));
            if (helpStrings.ContainsKey(name))
            {
                contextualHelp = helpStrings[name];
            }

            sExtCmdAvailability = node.GetAttributeValue("availability");
            toolTipImage = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("tooltipimage"));

            // An empty or already used name is replaced by one built from the display text, with
            // dots changed to underscores. If "Tools" is taken, the names tried are "Tools_2",
            // "Tools_3" and so on. A name whose pull-down is already on a panel is kept for reuse.
            if (string.IsNullOrEmpty(name) || (_names.Contains(name) && !(addToPanel && pullDowns.ContainsKey(name) && pullDowns[name] != null)))
            {
                var i = 2;
                var test = defaultText.Replace('.', '_');
                while (_names.Contains(test))
                {
                    test = defaultText.Replace('.', '_').ConcatWith("_").ConcatWith(i.ToString());
                    i++;
                }

                name = test;
            }

            // The name is recorded even when a cached button is about to be returned, so _names
            // can hold it twice; Contains still answers the same.
            _names.Add(name);
            GetHideTextAttribute(node, name);
            Autodesk.Revit.UI.PulldownButton pullDownButton = null;
            pulldownData = null;
            if (!pullDowns.ContainsKey(name))
            {
                // Name, text, tooltip and long description pass through Locale._T. The pull-down's
                // Revit name is therefore the translated one, while pullDowns stays keyed by the
                // untranslated name.
                pulldownData = AddPulldownData(Locale._T(name), Locale._T(defaultText), Locale._T(defaultToolTip), fileName, classVsColMethod, showpaneltext, Locale._T(longDescription), toolTipImage);
                // A help URL from the file's help links becomes URL-type contextual help on the
                // pull-down.
                if (contextualHelp.IsNotEmpty())
                {
                    // set the attributes.
                    pulldownData.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, contextualHelp));
                }

                if (addToPanel)
                {
                    pullDownButton = panel.AddItem(pulldownData) as PulldownButton;
                }

                SetRibbonItemToolTip(pullDownButton);
                pullDowns.Add(name, pullDownButton);
            }
            else
            {
                pullDownButton = pullDowns[name];
            }

            return pullDownButton;
        }

        /// <summary>
        /// Adds name to _offText when the node's hidetext attribute parses as true. A missing or
        /// unparseable value leaves hide false and adds nothing.
        /// </summary>
        private static void GetHideTextAttribute(XmlNode node, string name)
        {
            string hideText = string.Empty;
            hideText = node.GetAttributeValue("hidetext");
            bool hide = false;
            if (hideText.IsNotEmpty())
            {
                bool.TryParse(hideText, out hide);
            }

            if (hide)
            {
                _offText.Add(name);
            }
        }

        /// <summary>
        /// Reads a button node into PushButtonData. It returns null when the running Revit version
        /// appears in the node's exclude list, or when building throws, in which case the full
        /// exception is logged. Help is looked up by the name attribute as written, before any
        /// renaming below.
        /// </summary>
        private static PushButtonData ParsePushButtonData(XmlNode node, string rootFolder, Dictionary<string, string> helpStrings)
        {
            try
            {
                string defaultText = string.Empty;
                string defaultToolTip = string.Empty;
                string classVsColMethod = string.Empty;
                string fileName = string.Empty;
                string name = string.Empty;
                string contextualHelp = string.Empty;
                string excludeRevitYears = string.Empty;
                string myAvailabilityType = string.Empty;
                string toolTipImage = string.Empty;
                string longDescription = string.Empty;

                // first get name.
                name = node.GetAttributeValue("name");
                defaultText = node.GetAttributeValue("text");
                defaultToolTip = node.GetAttributeValue("tooltip");
                classVsColMethod = node.GetAttributeValue("classname");
                // The filename attribute is resolved against rootFolder and becomes the button's
                // assembly path; classname is the command class inside it.
                fileName = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("filename"));
                var largeImage = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("largeimage"));
                var image = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("image"));
                excludeRevitYears = node.GetAttributeValue("exclude");
                if (helpStrings.ContainsKey(name))
                {
                    contextualHelp = helpStrings[name];
                }

                myAvailabilityType = node.GetAttributeValue("availability");
                toolTipImage = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("tooltipimage"));
                longDescription = node.GetAttributeValue("longdescription");

                // exclude is a ";"-separated list compared as text with the string form of
                // Msg.ApplicationVersion. For example, exclude="A;B" hides the button when that
                // string equals A or B.
                if (excludeRevitYears.IsNotEmpty())
                {
                    foreach (string exclYear in excludeRevitYears.Split(";"))
                    {
                        if (exclYear.IsEqualTo(Msg.ApplicationVersion.ToString()))
                        {
                            // An excluded button returns before its name is added to _names, so it
                            // reserves no name.
                            return null;
                        }
                    }
                }


                // so if the xml doesn't provide a name attribute or we've already seen one we make one up
                if (string.IsNullOrEmpty(name) || _names.Contains(name))
                {
                    // The fallback name is the class name with dots changed to underscores. For
                    // example, "Tools.Draw" gives "Tools_Draw", then "Tools_Draw_2",
                    // "Tools_Draw_3" while each one is taken.
                    var i = 2;
                    var test = classVsColMethod.Replace('.', '_');
                    while (_names.Contains(test))
                    {
                        test = classVsColMethod.Replace('.', '_').ConcatWith("_").ConcatWith(i.ToString());
                        i++;
                    }

                    name = test;
                }

                _names.Add(name);
                GetHideTextAttribute(node, name);
                PushButtonData pbd = AddPushButtonData(name, defaultText, defaultToolTip, fileName, classVsColMethod, largeImage, image, toolTipImage, longDescription);

                // When availability reads as true through ToBoolean, the command class is also
                // used as the availability class. Revit then asks that same class whether the
                // button is enabled.
                if (myAvailabilityType.IsNotEmpty())
                {
                    if (myAvailabilityType.ToBoolean() == true)
                    {
                        pbd.AvailabilityClassName = classVsColMethod;
                    }
                }

                // The URL from the file's help links becomes URL-type contextual help on the
                // button.
                if (contextualHelp.IsNotEmpty())
                {
                    pbd.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, contextualHelp));
                }

                return pbd;
            }
            catch (Exception ex)
            {
                TalnenixLog.LogError(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Follows the same steps as ParsePushButtonData, including the exclude check, the renaming
        /// and the help and availability handling, but builds ToggleButtonData. Push and toggle
        /// buttons share _names, so neither can take a name the other already used.
        /// </summary>
        private static ToggleButtonData ParseToggleButtonData(XmlNode node, string rootFolder, Dictionary<string, string> helpStrings)
        {
            try
            {
                string defaultText = string.Empty;
                string defaultToolTip = string.Empty;
                string classVsColMethod = string.Empty;
                string fileName = string.Empty;
                string name = string.Empty;
                string contextualHelp = string.Empty;
                string excludeRevitYears = string.Empty;
                string myAvailabilityType = string.Empty;
                string toolTipImage = string.Empty;
                string longDescription = string.Empty;

                // first get name.
                name = node.GetAttributeValue("name");
                defaultText = node.GetAttributeValue("text");
                defaultToolTip = node.GetAttributeValue("tooltip");
                classVsColMethod = node.GetAttributeValue("classname");
                fileName = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("filename"));
                var largeImage = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("largeimage"));
                var image = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("image"));
                excludeRevitYears = node.GetAttributeValue("exclude");
                if (helpStrings.ContainsKey(name))
                {
                    contextualHelp = helpStrings[name];
                }

                myAvailabilityType = node.GetAttributeValue("availability");
                toolTipImage = Msg.GetResourceFileName(rootFolder, node.GetAttributeValue("tooltipimage"));
                longDescription = node.GetAttributeValue("longdescription");

                // As for push buttons, an excluded toggle returns null before claiming a name, and
                // its group simply lacks that button.
                if (excludeRevitYears.IsNotEmpty())
                {
                    foreach (string exclYear in excludeRevitYears.Split(";"))
                    {
                        if (exclYear.IsEqualTo(Msg.ApplicationVersion.ToString()))
                        {
                            return null;
                        }
                    }
                }


                // so if the xml doesn't provide a name attribute or we've already seen one we make one up
                if ((name.IsEmpty()) || _names.Contains(name))
                {
                    // The fallback is the class name with dots changed to underscores, then with
                    // "_2", "_3" and so on added while the candidate is taken.
                    var i = 2;
                    var test = classVsColMethod.Replace('.', '_');
                    while (_names.Contains(test))
                    {
                        test = classVsColMethod.Replace('.', '_').ConcatWith("_").ConcatWith(i.ToString());
                        i++;
                    }

                    name = test;
                }

                _names.Add(name);
                GetHideTextAttribute(node, name);
                ToggleButtonData tbd = AddToggleButtonData(name, defaultText, defaultToolTip, fileName, classVsColMethod, largeImage, image, toolTipImage, longDescription);

                if (myAvailabilityType.IsNotEmpty())
                {
                    if (myAvailabilityType.ToBoolean() == true)
                    {
                        tbd.AvailabilityClassName = classVsColMethod;
                    }
                }

                if (contextualHelp.IsNotEmpty())
                {
                    tbd.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, contextualHelp));
                }

                return tbd;
            }
            catch (Exception ex)
            {
                TalnenixLog.LogError(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Turns parsed values into PushButtonData. Text, tooltip and long description are
        /// translated with Locale._T, and images are set only for files that exist. On any
        /// exception the message is logged and null is returned, which the callers treat as a
        /// button to skip.
        /// </summary>
        private static PushButtonData AddPushButtonData(string name, string defaultButtonText, string defaultToolTip, string fileName, string className, string largeImage, string image, string tooltipImage, string longDescription)
        {
            try
            {
                // A missing name gets a fresh GUID string. Callers here always pass a chosen name,
                // so this only matters for an empty fallback.
                if (string.IsNullOrEmpty(name))
                {
                    name = Guid.NewGuid().ToString();
                }

                string buttonText = Locale._T(defaultButtonText);
                // A literal backslash-r in the text becomes a carriage return, which splits the
                // label. For example, "Split\rWall" shows on two lines.
                buttonText = buttonText.Replace(@"\r", "\r");
                PushButtonData buttonData = new PushButtonData(name, buttonText, fileName, className);
                buttonData.Name = name;
                buttonData.ToolTip = Locale._T(defaultToolTip);
                if (System.IO.File.Exists(largeImage))
                {
                    buttonData.LargeImage = new BitmapImage(new Uri(largeImage, UriKind.Absolute));
                }

                buttonData.LongDescription = Locale._T(longDescription);
                // A PNG tooltip image is shown directly. Any other existing file, such as a video,
                // is appended to LongDescription as "description;~;path" for SetRibbonItemToolTip
                // to unpack once the button is on a panel.
                if (System.IO.File.Exists(tooltipImage))
                {
                    if (Path.GetExtension(tooltipImage).IsEqualTo(".png"))
                    {
                        buttonData.ToolTipImage = new BitmapImage(new Uri(tooltipImage, UriKind.Absolute));
                    }
                    else
                    {
                        buttonData.LongDescription = string.Format("{0};~;{1}", Locale._T(longDescription), tooltipImage);
                    }
                }

                // When no large image was given, the small image is used for both sizes.
                if (System.IO.File.Exists(image))
                {
                    buttonData.Image = new BitmapImage(new Uri(image, UriKind.Absolute));
                    if (buttonData.LargeImage == null)
                    {
                        buttonData.LargeImage = buttonData.Image;
                    }
                }
                else
                {
                    // Without a usable image, a blank 16-pixel image under the application path is
                    // used. The path is joined by plain concatenation, so ApplicationPath must end
                    // with a separator.
                    image = Application.ApplicationPath + @"Images\Blank.16.png";
                    if (System.IO.File.Exists(image))
                    {
                        buttonData.Image = new BitmapImage(new Uri(image, UriKind.Absolute));
                        if (buttonData.LargeImage == null)
                        {
                            buttonData.LargeImage = buttonData.Image;
                        }
                    }
                }

                return buttonData;
            }
            catch (Exception ex)
            {
                TalnenixLog.LogError(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Builds ToggleButtonData in the same way as AddPushButtonData builds push button data:
        /// translated text, images only for existing files, a small image standing in for a missing
        /// large one, and the same blank-image fallback. On an exception the message is logged and
        /// null is returned.
        /// </summary>
        private static ToggleButtonData AddToggleButtonData(string name, string defaultButtonText, string defaultToolTip, string fileName, string className, string largeImage, string image, string tooltipImage, string longDescription)
        {
            try
            {
                if (string.IsNullOrEmpty(name))
                {
                    name = Guid.NewGuid().ToString();
                }

                string buttonText = Locale._T(defaultButtonText);
                // A literal backslash-r in the text becomes a line break in the label, as for push
                // buttons.
                buttonText = buttonText.Replace(@"\r", "\r");
                ToggleButtonData buttonData = new ToggleButtonData(name, buttonText, fileName, className);
                buttonData.Name = name;
                buttonData.ToolTip = Locale._T(defaultToolTip);
                if (System.IO.File.Exists(largeImage))
                {
                    buttonData.LargeImage = new BitmapImage(new Uri(largeImage, UriKind.Absolute));
                }

                buttonData.LongDescription = Locale._T(longDescription);
                // A non-PNG tooltip file is packed into LongDescription after ";~;" so
                // SetRibbonItemToolTip can attach it later.
                if (System.IO.File.Exists(tooltipImage))
                {
                    if (Path.GetExtension(tooltipImage).IsEqualTo(".png"))
                    {
                        buttonData.ToolTipImage = new BitmapImage(new Uri(tooltipImage, UriKind.Absolute));
                    }
                    else
                    {
                        buttonData.LongDescription = string.Format("{0};~;{1}", Locale._T(longDescription), tooltipImage);
                    }
                }

                if (System.IO.File.Exists(image))
                {
                    buttonData.Image = new BitmapImage(new Uri(image, UriKind.Absolute));
                    if (buttonData.LargeImage == null)
                    {
                        buttonData.LargeImage = buttonData.Image;
                    }
                }
                else
                {
                    image = Application.ApplicationPath + @"Images\Blank.16.png";
                    if (System.IO.File.Exists(image))
                    {
                        buttonData.Image = new BitmapImage(new Uri(image, UriKind.Absolute));
                        if (buttonData.LargeImage == null)
                        {
                            buttonData.LargeImage = buttonData.Image;
                        }
                    }
                }

                return buttonData;
            }
            catch (Exception ex)
            {
                TalnenixLog.LogError(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Builds PulldownButtonData from values the caller has already translated. Unlike the
        /// button builders, it has no try/catch, so a failure propagates to the caller. Images
        /// follow the same rules as for buttons: only existing files are used, and the small image
        /// stands in for a missing large one.
        /// </summary>
        private static PulldownButtonData AddPulldownData(string name, string text, string defaultToolTip, string largeImage, string image, bool showText, string longDescription, string tooltipImage)
        {
            // A literal backslash-r in the text becomes a line break in the pull-down's label.
            string buttonText = text.Replace(@"\r", "\r");
            PulldownButtonData pullDownData = new PulldownButtonData(name, buttonText);
            pullDownData.Name = name;
            pullDownData.LongDescription = longDescription;
            if (System.IO.File.Exists(tooltipImage))
            {
                if (Path.GetExtension(tooltipImage).IsEqualTo(".png"))
                {
                    pullDownData.ToolTipImage = new BitmapImage(new Uri(tooltipImage, UriKind.Absolute));
                }
                else
                {
                    // A non-PNG tooltip file is packed as "description;~;path", the same form
                    // SetRibbonItemToolTip expects from the button builders.
                    pullDownData.LongDescription = string.Format("{0};~;{1}", Locale._T(longDescription), tooltipImage);
                }
            }

            // With showText false the label is cleared, leaving only the image on the ribbon.
            if (!showText)
            {
                pullDownData.Text = string.Empty;
            }

            pullDownData.ToolTip = defaultToolTip;
            if (System.IO.File.Exists(largeImage))
            {
                pullDownData.LargeImage = new BitmapImage(new Uri(largeImage, UriKind.Absolute));
            }

            if (System.IO.File.Exists(image))
            {
                pullDownData.Image = new BitmapImage(new Uri(image, UriKind.Absolute));
                if (pullDownData.LargeImage == null)
                {
                    pullDownData.LargeImage = pullDownData.Image;
                }
            }
            else
            {
                // This fallback looks for blank.16.png directly under the application path, not in
                // the Images folder that the button builders use.
                image = Application.ApplicationPath + "blank.16.png";
                if (System.IO.File.Exists(image))
                {
                    pullDownData.Image = new BitmapImage(new Uri(image, UriKind.Absolute));
                    if (pullDownData.LargeImage == null)
                    {
                        pullDownData.LargeImage = pullDownData.Image;
                    }
                }
            }

            return pullDownData;
        }

        /// <summary>
        /// Walks the tabs of Revit's underlying ribbon control and returns the first tab whose
        /// title equals tabName exactly, with a case-sensitive comparison, or null when none
        /// matches. Panel matching in LoadRibbonFiles, by contrast, ignores case.
        /// </summary>
        private static RibbonTab GetExistingTab(string tabName)
        {
            foreach (RibbonTab tab in UIFramework.RevitRibbonControl.RibbonControl.Tabs)
            {
                if (tab != null && tab.Title != null && tab.Title.Equals(tabName))
                {
                    return tab;
                }
            }

            return null;
        }
    }
}
