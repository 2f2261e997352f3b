/*
 * Builds tagging XML for one ActiveX form control placed on a PowerPoint slide, read through the
 * shape's OLE object by late-bound reflection. Tag reads the control's class through
 * PPUtility.FormField and picks one of three paths. Labels become a simple block element, and spin
 * buttons, scroll bars and images emit nothing. Every other control gets a data element with its
 * value, font, colours and box, linked to an enclosing structure node. Both emitting paths record
 * the shared Cursor before and after the step and then advance it, and PDFTag, ShapeInfo and
 * ToolTip feed the element name and its attributes.
 */
using System;
using System.Linq;
using SD = System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using GarsaNex.PAW.Common;
using T = Microsoft.Office.Interop.PowerPoint.Shape;
using PC = Microsoft.Office.Interop.PowerPoint.Chart;
using PG = Microsoft.Office.Interop.PowerPoint.GroupShapes;
using PM = Microsoft.Office.Core.MsoShapeType;
using System.Xml;
using GarsaNex.PAW.Common;
using System.Drawing;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    class TGField : Taggable, ITagGenerator
    {
        /// <summary>
        /// The slide shape that holds the control; every OLE lookup below goes through it.
        /// </summary>
        T _shape;
        /// <summary>
        /// Cache behind ShapeInfo; it stays null until that property is first read.
        /// </summary>
        PPUtility.ShapeInfo shapeInfo;
        public override string ObjectID
        {
            get
            {
                // The id is the parent's ObjectID with a fixed prefix, so sibling fields under the
                // same parent share one ParentId value.
                return "wdTextFrameStory" + this.Parent.ObjectID;
            }
        }

        public TGField(Taggable parent, T field) : base(parent) 
        {
            _shape = field;
        }

        public string ShapeID
        {
            get
            {
                return PPUtility.GetShapeID(this.ParentSlide, _shape, _shape);
            }
        }

        public PPUtility.ShapeInfo ShapeInfo
        {
            get
            {
                // The info is built once and reused, so later changes to the shape are not seen by
                // later reads.
                if (shapeInfo == null)
                {
                    shapeInfo = new PPUtility.ShapeInfo(this.ParentSlide, _shape, _shape, null, null);
                }
                return shapeInfo;
            }
        }

        public override string PDFTag
        {
            get
            {
                string tag = ShapeInfo.PDFTag;

                // The "[Artifact]" marker is mapped to the lower-case name that Tag compares
                // against to choose its artifact branch.
                if (tag == "[Artifact]")
                {
                    tag = "artifact";
                }

                // An empty tag falls back to a name detected from the shape itself.
                if (tag=="")
                {
                    tag = PPUtility.DetectShapeName(_shape);
                }
                return tag;
            }
        }

        private string ToolTip
        {
            get
            {
                // The ProgID is lower-cased so the prefix tests below match whatever case the
                // control reports.
                string toolTip = _shape.OLEFormat.ProgID.ToLower();
                if(toolTip.StartsWith("forms.textbox.") ||
                   toolTip.StartsWith("forms.combobox.") ||
                   toolTip.StartsWith("forms.listbox."))
                {
                    // Text-entry controls expose their current content as Text, which is read
                    // late-bound because the OLE object has no static type here.
                    return (string)_shape.OLEFormat.Object.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, null, _shape.OLEFormat.Object, null);
                    
                }
                else if(toolTip.StartsWith("forms.checkbox.") ||
                        toolTip.StartsWith("forms.label.") ||
                        toolTip.StartsWith("forms.optionbutton.") ||
                        toolTip.StartsWith("forms.commandbutton.") ||
                        toolTip.StartsWith("forms.togglebutton."))
                {
                    // Controls that show a fixed caption expose it as Caption instead of Text.
                    return (string)_shape.OLEFormat.Object.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, null, _shape.OLEFormat.Object, null);
                }
                
                // Any other control class yields an empty title.
                return ""; 
                
            }
        }

        public override bool Tag()
        {
            PPUtility.FormField field = new PPUtility.FormField(this.ParentSlide, _shape, null);

            // Labels are treated as static content rather than as input fields.
            if (field.ClassType.StartsWith("forms.label."))
            {
                // A label whose tag resolves to "P" is emitted as a Figure; any other tag name is
                // kept unchanged.
                XmlNode node = _tagsDoc.CreateNode(XmlNodeType.Element, (this.PDFTag == "P") ? "Figure" : this.PDFTag, "");

                node.SetXMLAttributeValue(enMetaTags.Id, Taggable.UniqueId);
                node.SetXMLAttributeValue(enMetaTags.Page, PageNumber.ToString());
                node.SetXMLAttributeValue(enMetaTags.ParentId, ObjectID);
                node.SetXMLAttributeValue(enMetaTags.OldCursor, (Cursor).ToString());
                // Cursor is written as one past OldCursor, matching the value it will hold after
                // the increment below.
                node.SetXMLAttributeValue(enMetaTags.Cursor, (Cursor + 1).ToString());
                node.SetXMLAttributeValue(enMetaTags.IsTableOrList, "1");
                node.SetXMLAttributeValue(enMetaTags.IsTableOrListType, "any");
                node.SetXMLAttributeValue(enMetaTags.IsSelected, "yes");
                node.SetXMLAttributeValue(enMetaTags.XPath, BoundingBox.XPath());
                node.SetXMLAttributeValue(enMetaTags.YPath, BoundingBox.YPath());
                node.SetXMLAttributeValue(enMetaTags.ObjectLeft, BoundingBox.Left.ToString());
                node.SetXMLAttributeValue(enMetaTags.ObjectTop, BoundingBox.Top.ToString());
                node.SetXMLAttributeValue(enMetaTags.ObjectRight, BoundingBox.Right.ToString());
                node.SetXMLAttributeValue(enMetaTags.ObjectBottom, BoundingBox.Bottom.ToString());
                node.SetXMLAttributeValue(enMetaTags.ReadOrder, "Block");
                node.SetXMLAttributeValue(enMetaTags.Value, field.Value);

                DataNode.AppendChild(node, this.Order);
                // Each emitted node advances the shared cursor by exactly one.
                Cursor++; //after appending set cursor value
                return true;

            }
            else if (field.ClassType.StartsWith("forms.spinbutton.") ||
                 field.ClassType.StartsWith("forms.scrollbar.") ||
                 field.ClassType.StartsWith("forms.image."))
            {
                // These controls carry no data to tag, so the method reports success without
                // adding a node or moving the cursor.
                return true;
            }

            XmlNode node1 = _tagsDoc.CreateNode(XmlNodeType.Element, this.PDFTag, "");
            // The node is appended before its attributes are set; it is the same object, so the
            // attributes set afterwards still appear in the tree.
            DataNode.AppendChild(node1, this.Order);

            node1.SetXMLAttributeValue(enMetaTags.DataName, field.FieldName);
            node1.SetXMLAttributeValue(enMetaTags.DataType, _shape.OLEFormat.ProgID);
            node1.SetXMLAttributeValue(enMetaTags.DataValue, field.Value);
            node1.SetXMLAttributeValue(enMetaTags.DataDefValue, field.DefaultValue);
            if (field.ClassType.StartsWith("forms.textbox.") ||
                field.ClassType.StartsWith("forms.combobox."))
            {
                // A maximum length is recorded only for text and combo boxes, and only when it is
                // positive, so zero means no limit and writes nothing.
                if (field.MaxFieldLength > 0)
                {
                    node1.SetXMLAttributeValue(enMetaTags.DataMaxlen, field.MaxFieldLength.ToString());
                }
            }

            // The help text attribute is written even when the text is empty, but Alt text is
            // added only for bookmarked fields with non-empty help.
            if (field.HelpText != null)
            {
                node1.SetXMLAttributeValue(enMetaTags.DataHelp, field.HelpText);
            }
            if (this.IsBookmark && !String.IsNullOrEmpty(field.HelpText))
            {
                node1.SetXMLAttributeValue(enMetaTags.Alt, GarsaNex.PAW.Common.StringUtility.GetReadableString(field.HelpText));
            }

            string options = field.DropDownOptions;
            // The Options attribute is created directly by name and is written only when the
            // control has drop-down entries.
            if (!options.Equals(""))
            {
                XmlAttribute attrOptions = _tagsDoc.CreateAttribute("Options");
                attrOptions.Value = options;
                node1.Attributes.Append(attrOptions);
            }

            // Font, size, weight and slant are read late-bound from the control's Font object;
            // bold and italic are turned into "1" or "0".
            object fontProperty = _shape.OLEFormat.Object.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, null, _shape.OLEFormat.Object, null);
            String strFont = (String)fontProperty.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, fontProperty, null);
            String strSize = ((decimal)fontProperty.GetType().InvokeMember("Size", System.Reflection.BindingFlags.GetProperty, null, fontProperty, null)).ToString();
            string strBold = ((bool)fontProperty.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.GetProperty, null, fontProperty, null)) == true ? "1" : "0";
            string strItalic = ((bool)fontProperty.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.GetProperty, null, fontProperty, null)) == true ? "1" : "0";

            node1.SetXMLAttributeValue(enMetaTags.DataFontName, strFont);
            node1.SetXMLAttributeValue(enMetaTags.DataFontSize, strSize);
            node1.SetXMLAttributeValue(enMetaTags.DataFontBold, strBold);
            node1.SetXMLAttributeValue(enMetaTags.DataFontItalic, strItalic);

            // ForeColor and BackColor come back as integers and are converted to hex colour
            // strings.
            string fontTextColor = GarsaNex.PAW.Common.Globals.MapSystemColorToHex((int)_shape.OLEFormat.Object.GetType().InvokeMember("ForeColor", System.Reflection.BindingFlags.GetProperty, null, _shape.OLEFormat.Object, null));
            node1.SetXMLAttributeValue(enMetaTags.DataTextColor, fontTextColor);

            string fontBackgroundColor = GarsaNex.PAW.Common.Globals.MapSystemColorToHex((int)_shape.OLEFormat.Object.GetType().InvokeMember("BackColor", System.Reflection.BindingFlags.GetProperty, null, _shape.OLEFormat.Object, null));
            node1.SetXMLAttributeValue(enMetaTags.DataBackgroundColor, fontBackgroundColor);

            node1.SetXMLAttributeValue(enMetaTags.Id, Taggable.UniqueId);
            // The page written here is CurrentPageNo, while the label branch and the structure
            // lookup below use PageNumber.
            node1.SetXMLAttributeValue(enMetaTags.Page, CurrentPageNo.ToString());
            node1.SetXMLAttributeValue(enMetaTags.IsTableOrListType, "text");
            node1.SetXMLAttributeValue(enMetaTags.ParentId, ObjectID.ToString());
            node1.SetXMLAttributeValue(enMetaTags.OldCursor, (Cursor).ToString());
            node1.SetXMLAttributeValue(enMetaTags.Cursor, (Cursor + 1).ToString());

            node1.SetXMLAttributeValue(enMetaTags.ObjectLeft, BoundingBox.Left.ToString());
            node1.SetXMLAttributeValue(enMetaTags.ObjectRight, BoundingBox.Right.ToString());
            node1.SetXMLAttributeValue(enMetaTags.ObjectTop, BoundingBox.Top.ToString());
            node1.SetXMLAttributeValue(enMetaTags.ObjectBottom, BoundingBox.Bottom.ToString());
            // Artifact fields are only flagged and are never linked to a structure node.
            if (this.PDFTag == "artifact")
            {
                node1.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
            }
            else
            {             
                //loked matching struct node in same page.
                string xpath = "//Structure//*" +
                    "[@left<='" + BoundingBox.Left.ToString() + "'" +
                    " and @right>='" + BoundingBox.Right.ToString() + "' " +
                    " and @top<='" + BoundingBox.Top.ToString() + "'" +
                    " and @bottom>='" + BoundingBox.Bottom.ToString() + "'" +
                    " and @pageNo='" + this.PageNumber.ToString() + "']";
                
                // In XPath 1.0, <= and >= turn both sides into numbers, so the quoted values are
                // compared numerically. A structure with left 90, right 210, top 40, bottom 100 on
                // the same page encloses a field boxed 100, 200, 50, 80 and matches. When several
                // structures match, the first one in document order is used.
                XmlNodeList structNodes = _rootStructsNode.SelectNodes(xpath);
                // The field is linked to the enclosing structure through that structure's Id.
                if (structNodes.Count > 0)
                {
                    node1.SetXMLAttributeValue(enMetaTags.TableOrListParentId, structNodes[0].GetXMLAttributeValue(enMetaTags.Id));
                }
                else
                {
                    //add default struct tag for it.
                    XmlNode parNode = _tagsDoc.CreateNode(XmlNodeType.Element, "P", "");
                    // With no enclosing structure, a new P structure with the field's own box and
                    // page is created. It is registered through AddStructureNode so later fields
                    // inside the same box can match it.
                    parNode.SetXMLAttributeValue(enMetaTags.Id, Taggable.UniqueId);
                    parNode.SetXMLAttributeValue(enMetaTags.Page, PageNumber.ToString());
                    parNode.SetXMLAttributeValue(enMetaTags.ParentId, ObjectID);
                    parNode.SetXMLAttributeValue(enMetaTags.IsTableOrList, "1");
                    parNode.SetXMLAttributeValue(enMetaTags.IsTableOrListType, "Text");
                    parNode.SetXMLAttributeValue(enMetaTags.ObjectLeft, BoundingBox.Left.ToString());
                    parNode.SetXMLAttributeValue(enMetaTags.ObjectTop, BoundingBox.Top.ToString());
                    parNode.SetXMLAttributeValue(enMetaTags.ObjectRight, BoundingBox.Right.ToString());
                    parNode.SetXMLAttributeValue(enMetaTags.ObjectBottom, BoundingBox.Bottom.ToString());
                    parNode.SetXMLAttributeValue(enMetaTags.OldCursor, (Cursor).ToString());
                    parNode.SetXMLAttributeValue(enMetaTags.Cursor, (Cursor + 1).ToString());

                    this.AddStructureNode(parNode);
                    node1.SetXMLAttributeValue(enMetaTags.TableOrListParentId, parNode.GetXMLAttributeValue(enMetaTags.Id));
                }

                if (field.ClassType.StartsWith("forms.commandbutton.") ||
                    field.ClassType.StartsWith("forms.togglebutton."))
                {
                    // Action attributes are written only for command and toggle buttons whose
                    // action type is not blank.
                    if (field.ActionType != null && !field.ActionType.Trim().Equals(""))
                    {
                        node1.SetXMLAttributeValue(enMetaTags.DataActionType, field.ActionType);
                        // The action type is compared case-insensitively; submit settings are
                        // stored trimmed, while a custom script is stored as given.
                        if (field.ActionType.ToLower().Equals("submit"))
                        {
                            if (field.SubmitType != null && !field.SubmitType.Trim().Equals(""))
                            {
                                node1.SetXMLAttributeValue(enMetaTags.DataSubmitType, field.SubmitType.Trim());
                            }

                            if (field.SubmitURL != null && !field.SubmitURL.Trim().Equals(""))
                            {
                                node1.SetXMLAttributeValue(enMetaTags.DataSubmitURL, field.SubmitURL.Trim());
                            }
                        }
                        else if (field.ActionType.ToLower().Equals("custom script") &&
                            field.ActionScript != null &&
                            !field.ActionScript.Trim().Equals(""))
                        {
                            node1.SetXMLAttributeValue(enMetaTags.DataActionScript, field.ActionScript);
                        }
                    }
                }
                // The title is the control's current text or caption, as worked out in ToolTip.
                node1.SetXMLAttributeValue(enMetaTags.Title, this.ToolTip);
                // The prefix here includes the version digit, unlike the other class tests, which
                // stop at the trailing dot.
                if (field.ClassType.StartsWith("forms.optionbutton.1"))
                {                  
                    string fontGroup = (string)_shape.OLEFormat.Object.GetType().InvokeMember("GroupName", System.Reflection.BindingFlags.GetProperty, null, _shape.OLEFormat.Object, null);                 
                    // A blank or missing group name is stored as the literal string "null", so all
                    // ungrouped option buttons share one group key.
                    if (fontGroup == null || fontGroup.Trim().Equals(""))
                    {
                        fontGroup = "null";
                    }
					
                    node1.SetXMLAttributeValue(enMetaTags.DataGroupKey, fontGroup); 
                }

            }

            if (field.ClassType.StartsWith("forms.checkbox.") ||
                field.ClassType.StartsWith("forms.optionbutton."))
            {
                // The check glyph is taken as a 10-unit band centred vertically in the box. With
                // top 100 and bottom 130, MinY is 100 + (30 - 10) / 2 = 110 and MaxY is 120.
                node1.SetXMLAttributeValue(enMetaTags.DataMinY, (BoundingBox.Top + (BoundingBox.Bottom - BoundingBox.Top - 10) / 2).ToString());
                node1.SetXMLAttributeValue(enMetaTags.DataMaxY, (BoundingBox.Top + (BoundingBox.Bottom - BoundingBox.Top - 10) / 2 + 10).ToString());
                // Alignment 0 places the glyph against the right edge with the text starting at
                // the left. With left 50 and right 200 the glyph spans 190 to 200 and the text
                // starts at 50.
                if ((int)(_shape.OLEFormat.Object.GetType().InvokeMember("Alignment", System.Reflection.BindingFlags.GetProperty, null, _shape.OLEFormat.Object, null)) == 0)
                {
                    node1.SetXMLAttributeValue(enMetaTags.DataMinX, (BoundingBox.Right - 10).ToString());
                    node1.SetXMLAttributeValue(enMetaTags.DataMaxX, (BoundingBox.Right).ToString());
                    node1.SetXMLAttributeValue(enMetaTags.DataTextX, (BoundingBox.Left).ToString());
                }
                else
                {
                    // Any other alignment places the glyph at the left. With left 50 the glyph
                    // spans 50 to 60, and the text starts 20 units in, at 70.
                    node1.SetXMLAttributeValue(enMetaTags.DataMinX, (BoundingBox.Left).ToString());
                    node1.SetXMLAttributeValue(enMetaTags.DataMaxX, (BoundingBox.Left + 10).ToString());
                    node1.SetXMLAttributeValue(enMetaTags.DataTextX, (BoundingBox.Left + 20).ToString());
                }
            }

            // The cursor advances once per field, after both the node and any new structure node
            // have recorded the old cursor value.
            Cursor++; //after appending set cursor value

            return true;

        }
    }
}
