/*
 * Turns one Word form element (a legacy form field, an ActiveX control, a content control, a SEQ
 * field or a PAGEREF field) into XML in the shared tags document. The constructors capture the
 * range, whether it sits in a table, a bounding box and a story hash. Tag filters through the
 * instance IsSupportedField and then dispatches to exactly one tagging method. Form-producing
 * methods create a Form element, attach it with AddDataNode, and fill name, type, value, options,
 * font, colour and page geometry, taking width, subtype and geometry overrides from the
 * verification document or the field's metadata. SEQ fields become Span text nodes instead,
 * possibly merging two structure nodes, and the static IsSupportedField overloads let callers
 * decide whether to build a TGField at all.
 */
namespace GarsaNex.PAW.Converters.Word
{
    using GarsaNex.PAW.Common;
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Xml;
    using Microsoft.Office.Interop.Word;

    /// <summary>
    /// Tag generator for one field or content control, working through base members such as
    /// _tagsDoc, _verificationDoc, UniqueId, CurrentPageNo and CurrentStrcturNode; TagXmlNode
    /// exposes whatever Form node the chosen tagging method created.
    /// </summary>
    internal class TGField : Taggable, ITagGenerator
    {
        /// <summary>
        /// _range is the subrange passed with a Field, or the content control's own Range; it feeds
        /// the story hash, the table test for content controls and the fallback right-edge
        /// measurement in the tagging methods.
        /// </summary>
        private readonly Microsoft.Office.Interop.Word.Range _range;

        /// <summary>
        /// Returns the Form node built by TagLegacyFormElement, TagContentControlFormElement or
        /// TagOCXFormElement; it stays null before Tag runs, and after Tag for unsupported
        /// elements, SEQ fields and the ActiveX classes that emit nothing.
        /// </summary>
        public override XmlNode TagXmlNode
        {
            get
            {
                return FieldXmlNode;
            }
        }

        /// <summary>
        /// Set from outside the class; ProcessSequenceField compares its END_INDEX with the current
        /// structure node's START_INDEX to decide whether the two nodes should become one.
        /// </summary>
        public XmlNode OriginalStructureNode { get; set; }

        /// <summary>
        /// Which of _field and _contentControl is set depends on the constructor that ran;
        /// _formField is only looked up from a Field, so it is null on the content control path.
        /// </summary>
        private readonly Field _field = null;
        private readonly FormField _formField = null;
        private readonly ContentControl _contentControl = null;
        private XmlNode FieldXmlNode = null;
        /// <summary>
        /// Decides whether the tagging methods apply the 2-point cell padding and paragraph
        /// alignment corrections.
        /// </summary>
        private readonly bool _isTableRange = false;
        /// <summary>
        /// When not null, supplies top and bottom directly instead of measuring the first character
        /// of the range.
        /// </summary>
        private readonly BoundingBox _boundingBox = null;
        private readonly Microsoft.Office.Interop.Word.Rectangle _rect = null;
        protected string storyID = "";

        /// <summary>
        /// Builds the tagger for a Word field. The story hash uses the passed subrange, while the
        /// table test uses the field's Result range. The bounding box comes from the field's inline
        /// shape when it has one, and otherwise from the form field returned by GetFormField.
        /// </summary>
        public TGField(Taggable parent, Field field, Microsoft.Office.Interop.Word.Range subrange) : base (parent)
        {
            _field = field;
            _range = subrange;
            _rect = parent.Rectangle;
            storyID = MSWordUtility.BuildStoryHashID(PageNumber, Rectangle, _range);
            _formField = MSWordUtility.GetFormField(field);
            _isTableRange = TableUtility.IsTableRange(PageNumber, Rectangle, _field.Result);
            if (_field.InlineShape != null) 
            {
                _boundingBox = MSWordUtility.GetShapeBoundingBox(_field.InlineShape);
            } 
            else
                _boundingBox = MSWordUtility.GetFieldBoundingBox(_formField);
        }

        /// <summary>
        /// Builds the tagger for a content control; _field and _formField stay null, so Start, End,
        /// Story, FieldName and FieldType all fall back to the control's Range and Type.
        /// </summary>
        public TGField(Taggable parent, ContentControl cc) : base(parent)
        {
            _contentControl = cc;
            _range = _contentControl.Range;
            _rect = parent.Rectangle;
            _isTableRange = TableUtility.IsTableRange(PageNumber, Rectangle, _range);
            _boundingBox = MSWordUtility.GetContentControlBoundingBox(cc);
            storyID = MSWordUtility.BuildStoryHashID(PageNumber, Rectangle, _range);
        }

        /// <summary>
        /// Decides up front whether a content control is worth wrapping. A control whose range lies
        /// in a text frame story is rejected before the type is looked at, building block galleries
        /// are rejected, plain text, rich text, combo box, drop-down list and group controls are
        /// accepted, and every other type, as well as null, ends as false.
        /// </summary>
        public static bool IsSupportedField(ContentControl contentControl)
        {
            if(contentControl!= null) 
            {
                if (contentControl.Range.StoryType == WdStoryType.wdTextFrameStory)
                    return false;
                switch (contentControl.Type)
                {
                    case WdContentControlType.wdContentControlBuildingBlockGallery:
                        return false;
                    case WdContentControlType.wdContentControlRichText:
                    case WdContentControlType.wdContentControlText:
                    case WdContentControlType.wdContentControlComboBox:
                    case WdContentControlType.wdContentControlDropdownList:
                    case WdContentControlType.wdContentControlGroup:
                        return true;
                    default:
                        break;
            }
            }
            return false;
        }

        /// <summary>
        /// Re-checks support from the stored element before Tag does any work. The type lists match
        /// the static overloads, but this version neither rejects text frame stories nor probes a
        /// checkbox's value. A content control of an unlisted type breaks out of the switch and,
        /// with _field null, ends as false.
        /// </summary>
        private bool IsSupportedField()
        {
            if(_contentControl != null)
            {
                switch (_contentControl.Type)
                {
                    case WdContentControlType.wdContentControlBuildingBlockGallery:
                        return false;
                    case WdContentControlType.wdContentControlRichText:
                    case WdContentControlType.wdContentControlText:
                    case WdContentControlType.wdContentControlComboBox:
                    case WdContentControlType.wdContentControlDropdownList:
                    case WdContentControlType.wdContentControlGroup:
                        return true;
                    default:
                        break;
                }
            }
            if(_field != null)
            {
                switch (_field.Type)
                {
                    case WdFieldType.wdFieldSequence:
                    case WdFieldType.wdFieldFormTextInput:
                    case WdFieldType.wdFieldFormCheckBox:
                    case WdFieldType.wdFieldFormDropDown:
                        return true;
                    // For ActiveX controls the decision rests on the lowercased OLE class type
                    // prefix, so any version suffix after the trailing dot is accepted; a class
                    // outside the ten listed prefixes breaks out of the switch and ends as false.
                    case WdFieldType.wdFieldOCX:
                        string item = _field.OLEFormat.ClassType.ToLower();
                        if (item.StartsWith("forms.textbox.") || item.StartsWith("forms.checkbox.") || item.StartsWith("forms.label.") || item.StartsWith("forms.optionbutton.") || item.StartsWith("forms.combobox.") || item.StartsWith("forms.commandbutton.") || item.StartsWith("forms.listbox.") || item.StartsWith("forms.togglebutton.") || item.StartsWith("forms.spinbutton.") || item.StartsWith("forms.scrollbar."))
                        {
                            return true;
                        }
                        break;
                    case WdFieldType.wdFieldPageRef:
                        return true;
                    default:
                        break;
                }            
            }          
            return false;
        }

        /// <summary>
        /// Builds the value written to FORM_ELEMENT_NAME. A non-ActiveX field strips the
        /// 11-character wdFieldForm prefix from its type name and appends the result start, so a
        /// text input whose result starts at 120 becomes TextInput.120; a type name without that
        /// prefix, such as a SEQ field's, contributes only the dot and start. Content controls
        /// strip the 16-character wdContentControl prefix and append the range start, or the
        /// control ID when there is no range, giving for example RichText.57.
        /// </summary>
        private string FieldName
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                if (_field != null)
                {
                    WdFieldType type = _field.Type;
                    if (type != WdFieldType.wdFieldOCX)
                    {
                        String item = type.ToString();
                        if (item.StartsWith("wdFieldForm"))
                            stringBuilder.Append(item.Substring(11));
                        Microsoft.Office.Interop.Word.Range result = _field.Result;
                        if (result != null)
                            stringBuilder.Append(".").Append((result.Start).ToString());
                    }
                    else
                    {
                        // ActiveX controls use their own Name, read by a late-bound property get
                        // because OLEFormat.Object is typed only as object.
                        stringBuilder.Append((string)_field.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, (object)_field.OLEFormat.Object, (object[])null));
                    }
                    return stringBuilder.ToString();
                }
                else if (_contentControl != null)
                {
                    String item = _contentControl.Type.ToString();
                    if (item.StartsWith("wdContentControl"))
                        stringBuilder.Append(item.Substring(16));
                    Microsoft.Office.Interop.Word.Range range = _contentControl.Range;
                    stringBuilder.Append(".").Append(range != null ? range.Start.ToString() : _contentControl.ID);
                    return stringBuilder.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Value written to FORM_ELEMENT_TYPE: the content control type's enum name when there is
        /// no field, the OLE class type in its original casing for ActiveX controls, otherwise the
        /// field type's enum name such as wdFieldFormCheckBox.
        /// </summary>
        private string FieldType
        {
            get
            {
                if (_field == null)
                    return _contentControl.Type.ToString();
                else
                {
                    if (_field.Type == WdFieldType.wdFieldOCX)
                    {
                        return _field.OLEFormat.ClassType;
                    }
                    else
                    {
                        return _field.Type.ToString();
                    }
                }         
            }
        }

        /// <summary>
        /// Start, End and Story read the field's Result range when a field is present and the
        /// content control's Range otherwise, so START_INDEX and END_INDEX describe the displayed
        /// result rather than the field code.
        /// </summary>
        private int Start
        {
            get
            {
                if (_field == null)
                    return _contentControl.Range.Start;
                else
                    return _field.Result.Start;         
            }
        }
        private int End
        {
            get
            {
                if (_field == null)
                    return _contentControl.Range.End;
                else
                    return _field.Result.End;
            }
        }

        private WdStoryType Story
        {
            get
            {
                if (_field == null)
                    return _contentControl.Range.StoryType;
                else
                    return _field.Result.StoryType;
            }
        }

        /// <summary>
        /// Current value written to FORM_ELEMENT_NAME_VALUE. ActiveX text boxes and combo boxes
        /// give their Text, check boxes and option buttons give their boolean Value as True or
        /// False, and labels, command buttons and toggle buttons give their Caption; list boxes,
        /// spin buttons and scroll bars fall through to an empty string. Content controls always
        /// yield an empty string.
        /// </summary>
        private string Value
        {
            get
            {
                if (_field != null)
                {
                    if (_field.Type == WdFieldType.wdFieldOCX)
                    {
                        string item = _field.OLEFormat.ClassType.ToLower();
                        if (item.StartsWith("forms.textbox."))
                        {
                            return (string)_field.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null);
                        }
                        if (item.StartsWith("forms.combobox."))
                        {
                            return (string)_field.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null);
                        }
                        if (item.StartsWith("forms.checkbox."))
                        {
                            return ((bool)_field.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null)).ToString();
                        }
                        if (item.StartsWith("forms.label."))
                        {
                            return (string)_field.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null);
                        }
                        if (item.StartsWith("forms.optionbutton."))
                        {
                            return ((bool)_field.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null)).ToString();
                        }
                        if (item.StartsWith("forms.commandbutton.") || item.StartsWith("forms.togglebutton."))
                        {
                            return (string)_field.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null);
                        }
                    }
                    else
                    {
                        // Legacy form fields switch on the form field type: a text input returns
                        // its result text, a checkbox its checked state, and a drop-down falls
                        // through to an empty string.
                        switch (_formField.Type)
                        {
                            case WdFieldType.wdFieldFormTextInput:
                                return _field.Result.Text;
                            case WdFieldType.wdFieldFormCheckBox:
                                return _formField.CheckBox.Value.ToString();
                        }
                    }
                }
                return "";
            }
        }
        private string ToolTip
        {
            get
            {
                if(_formField != null)
                {
                    return _formField.HelpText;
                }
                else if (_field != null)
                {
                    if (_field.Type == WdFieldType.wdFieldOCX)
                    {
                        string item = _field.OLEFormat.ClassType.ToLower();
                        if (item.StartsWith("forms.textbox.") || item.StartsWith("forms.combobox.") || item.StartsWith("forms.listbox."))
                        {
                            return (string)_field.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null);
                        }
                        else if (item.StartsWith("forms.checkbox.") || item.StartsWith("forms.label.") || item.StartsWith("forms.optionbutton.") || item.StartsWith("forms.commandbutton.") || item.StartsWith("forms.togglebutton."))
                        {
                            return (string)_field.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null);
                        }
                        return "";
                    }
                    return _field.Result.Text;
                }
                return _contentControl.Title;
            }
        }

        /// <summary>
        /// Default written to FORM_ELEMENT_DEFAULT_ELEMENT_NAME_VALUE. ActiveX text, combo and list
        /// boxes report their current Text, and check boxes and option buttons report their current
        /// Value. Legacy text inputs return TextInput.Default and checkboxes CheckBox.Default.
        /// Drop-downs, other ActiveX classes and content controls return an empty string.
        /// </summary>
        private string DefaultValue
        {
            get
            {
                if (_field != null && _field.Type == WdFieldType.wdFieldOCX)
                {
                    string item = _field.OLEFormat.ClassType.ToLower();
                    if (item.StartsWith("forms.textbox.") || item.StartsWith("forms.combobox.") || item.StartsWith("forms.listbox."))
                    {
                        return (string)_field.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null);
                    }
                    if (item.StartsWith("forms.checkbox.") || item.StartsWith("forms.optionbutton."))
                    {
                        return ((bool)_field.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, _field.OLEFormat.Object, (object[])null)).ToString();
                    }
                }
                if (_formField != null)
                {
                    switch (_formField.Type)
                    {
                        case WdFieldType.wdFieldFormTextInput:
                            return _formField.TextInput.Default;
                        case WdFieldType.wdFieldFormCheckBox:
                            return _formField.CheckBox.Default.ToString();
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Decides whether a Word field should get a TGField. Text inputs, drop-downs, SEQ and
        /// PAGEREF fields are accepted. ActiveX controls are accepted by the same ten class
        /// prefixes as the instance check. Every other type, and null, returns false.
        /// </summary>
        public static bool IsSupportedField(Field field)
        {
            if (field != null)
            {
                switch (field.Type)
                {
                    case WdFieldType.wdFieldFormCheckBox:
                        // A legacy checkbox is accepted only if its checked value can be read: any
                        // exception while finding the form field or reading CheckBox.Value rejects
                        // it, while a null form field skips the read and is accepted.
                        try
                        {
                            FormField formField = MSWordUtility.GetFormField(field);
                            if (formField != null)
                            {
                                // The value is discarded; only whether the read throws matters to
                                // the result.
                                formField.CheckBox.Value.ToString();
                            }
                        }
                        catch
                        {
                            return false;
                        }
                        return true;
                    case WdFieldType.wdFieldFormTextInput:
                    case WdFieldType.wdFieldFormDropDown:
                        return true;
                    case WdFieldType.wdFieldOCX:
                        string item = (field.OLEFormat.ClassType).ToLower();
                        if (item.StartsWith("forms.textbox.") || item.StartsWith("forms.checkbox.") || item.StartsWith("forms.label.") || item.StartsWith("forms.optionbutton.") || item.StartsWith("forms.combobox.") || item.StartsWith("forms.commandbutton.") || item.StartsWith("forms.listbox.") || item.StartsWith("forms.togglebutton.") || item.StartsWith("forms.spinbutton.") || item.StartsWith("forms.scrollbar."))
                        {
                            return true;
                        }
                        break;
                    case WdFieldType.wdFieldSequence:
                    case WdFieldType.wdFieldPageRef:
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Entry point for this generator. An unsupported element returns true without creating
        /// anything, just as a successful tag does. A supported one goes to exactly one tagging
        /// method, tested in this order: legacy form field, content control, SEQ field, any other
        /// non-PAGEREF field (the ActiveX path), and finally PAGEREF.
        /// </summary>
        public override bool Tag()
        {
            if (!this.IsSupportedField())
            {
                return true;
            }
            // The form field test must come first, because a field backed by a legacy form field
            // also has _field set and would otherwise reach TagOCXFormElement, which returns
            // immediately for non-ActiveX types.
            if (_formField != null)
                return TagLegacyFormElement();
            else if (_contentControl != null)
                return TagContentControlFormElement();
            else if (_field != null && _field.Type == WdFieldType.wdFieldSequence)
                return ProcessSequenceField();
            else if (_field != null && _field.Type != WdFieldType.wdFieldPageRef)
                return TagOCXFormElement();
            else if (_field != null)
            {
                // Only PAGEREF fields are left at this point.
                return TagTableOfContentRef();
            }
            return false;
        }

        /// <summary>
        /// Emits the text of a SEQ field as a Span under the current structure node rather than as
        /// a Form element, and always returns true. First, if OriginalStructureNode ends exactly
        /// one character before the current structure node starts, the two are joined. The current
        /// node is removed, CurrentStrcturNode switches to the node under _rootStructsNode carrying
        /// the original's ID, and that node's END_INDEX widens to the removed node's end. For
        /// example, an original ending at 40 and a current node spanning 41 to 60 leave one node
        /// ending at 60.
        /// </summary>
        protected bool ProcessSequenceField()
        {
            Microsoft.Office.Interop.Word.Range result = _field.Result;
            if (result != null)
            {
                // The story hash is rebuilt here with CurrentPageNo, whereas the constructor built
                // storyID with PageNumber.
                string id = MSWordUtility.BuildStoryHashID(CurrentPageNo, Rectangle, _range);
                string text2 = result.Text;
                int i;
                int j;
                // Both indexes must parse as integers and differ by exactly one. A missing or
                // non-numeric attribute, or any other gap, leaves the structure untouched. The
                // merge also does nothing if the current END_INDEX then fails to parse.
                if (OriginalStructureNode != null && int.TryParse(OriginalStructureNode.GetXMLAttributeValue(enMetaTags.END_INDEX), out i) && int.TryParse(CurrentStrcturNode.GetXMLAttributeValue(enMetaTags.START_INDEX), out j) && i == j - 1)
                {
                    int num;
                    if (int.TryParse(CurrentStrcturNode.GetXMLAttributeValue(enMetaTags.END_INDEX), out num))
                    {
                        // Removal has to happen before the reassignment, because afterwards
                        // CurrentStrcturNode refers to the surviving node.
                        CurrentStrcturNode.ParentNode.RemoveChild(CurrentStrcturNode);
                        CurrentStrcturNode = _rootStructsNode.SelectSingleNode("*[@ID=" + OriginalStructureNode.GetXMLAttributeValue(enMetaTags.ID) + "]");
                        CurrentStrcturNode.SetXMLAttributeValue(enMetaTags.END_INDEX, num);
                    }
                }
                // An empty result adds no Span. Whitespace-only text is stored as it is, while any
                // other text goes through XMLUtilities.Encode before becoming TEXT_DATA.
                if (!string.IsNullOrEmpty(text2))
                {
                    // The Span goes under CurrentStrcturNode, which after a merge is the surviving
                    // node. It carries the result range, the story hash, Layer as Z_INDEX and
                    // PrintOrder, with element type text.
                    AddDataNode(_tagsDoc.CreateNodeWithAttributes("Span", "", new System.Collections.Generic.Dictionary<enMetaTags, object>
                        {
                            {
                                enMetaTags.ID,
                                UniqueId
                            },
                            {
                                enMetaTags.PAGE_NUMBER,
                                CurrentPageNo
                            },
                            {
                                enMetaTags.START_INDEX,
                                result.Start
                            },
                            {
                                enMetaTags.END_INDEX,
                                result.End
                            },
                            {
                                enMetaTags.STORY_TYPE,
                                id
                            },
                            {
                                enMetaTags.TEXT_DATA,
                                !string.IsNullOrWhiteSpace(text2) ? XMLUtilities.Encode(text2) : text2
                            },
                            {
                                enMetaTags.Z_INDEX,
                                Layer
                            },
                            {
                                enMetaTags.ELEMENT_TYPE,
                                "text"
                            },
                            {
                                enMetaTags.PRINT_ORDER,
                                PrintOrder
                            }
                        }), CurrentStrcturNode, false);
                }
            }
            return true;
        }

        protected bool TagTableOfContentRef()
        {
            if (_field.Code != null)
            {
                throw new System.Exception("Not Implemented Yet");
            }
            return true;
        }

        /// <summary>
        /// Tags a legacy text input, checkbox or drop-down form field and always returns true. It
        /// creates the Form node, attaches it through AddDataNode with no structure node, and fills
        /// the descriptive attributes. It then computes a horizontal and a vertical span in points,
        /// letting a verification Object with the form field's ID override them, and finally writes
        /// font, colours, indexes and the four bounds. Watch the local names: top ends up as
        /// FORM_ELEMENT_LEFT, left as FORM_ELEMENT_RIGHT, height as FORM_ELEMENT_TOP and bottom as
        /// FORM_ELEMENT_BOTTOM.
        /// </summary>
        protected bool TagLegacyFormElement()
        {
            this.FieldXmlNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Form", "");
            // Here STORY_TYPE is set before AddDataNode, whereas the other two Form-producing
            // methods set it after the geometry.
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.STORY_TYPE, this.Story.ToString());
            this.AddDataNode(this.FieldXmlNode, null, false);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_NAME, this.FieldName);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TYPE, this.FieldType);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_NAME_VALUE, this.Value);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_DEFAULT_ELEMENT_NAME_VALUE, this.DefaultValue);
            // Geometry is measured on the form field's own Range, and its font size is reused as
            // the step for the inch-based width rebuild below.
            Microsoft.Office.Interop.Word.Range range = _formField.Range;
            float size = range.Font.Size;
            WdFieldType type = this._formField.Type;
            // The verification document is searched for an Object element whose ID equals the form
            // field's ID; when none exists, node stays null and every override below is skipped.
            string str2 = "//Object[@ID='" + this._formField.GetID() + "']";
            XmlNode node = _verificationDoc.DocumentElement.SelectSingleNode(str2);
            if (node != null)
            {
                // A width override applies only to text inputs and drop-downs, and only when it
                // parses to a positive integer, so legacy checkboxes never receive
                // FORM_ELEMENT_WIDTH.
                if ((node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_WIDTH) != null) && ((type == WdFieldType.wdFieldFormTextInput) || (type == WdFieldType.wdFieldFormDropDown)))
                {
                    int result = 0;
                    int.TryParse(node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_WIDTH), out result);
                    if (result > 0)
                    {
                        this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_WIDTH, result.ToString());
                    }
                }
                if (node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_OBJECT_SUB_TYPE) != null)
                {
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_SUB_TYPE, node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_OBJECT_SUB_TYPE));
                }
            }
            float left = 0f;
            float top = 0f;
            float num4 = 0f;
            // The first out value, top, becomes FORM_ELEMENT_LEFT and is the base the unit
            // conversions add to; the second, num4, is the starting point for the right edge.
            MSWordUtility.GetCharacterLeftAndRight(range, range.Start, out top, out num4, false);
            if (node != null)
            {
                if ((node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_LEFT) != null) && !node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_LEFT).Trim().Equals(""))
                {
                    float.TryParse(node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_LEFT), out left);
                    // The unit attribute is lowercased and compared with inches, centimeters and
                    // millimeters; any other unit leaves the raw parsed number as left without
                    // adding top.
                    string str3 = node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_UNIT).ToLower();
                    if (str3.Equals("inches"))
                    {
                        // For inches with a measured num4, the stored value is not used: the right
                        // edge is rebuilt as num4 plus the font size plus 4, so num4 90 with size
                        // 10 gives 104.
                        if (num4 > 0f)
                        {
                            left = num4;
                            left += size + 4f;
                            // A drop-down with status text widens by one font size per status
                            // character beyond those the width already covers, less one. With top
                            // 72, left 104, size 10 and an eight-character status text, num7 is
                            // ceil(3.2) = 4 and num8 is 8 - 4 - 1 = 3, so left grows to 134. The
                            // growth is undone if it passes the page width, and top is subtracted
                            // if the width then exceeds top.
                            if ((type == WdFieldType.wdFieldFormDropDown) && (this._formField.StatusText.Length > 0))
                            {
                                int num7 = (int)Math.Ceiling((double)((left - top) / size));
                                int num8 = (this._formField.StatusText.Length - num7) - 1;
                                if (num8 > 0)
                                {
                                    left += num8 * size;
                                    if (range.PageSetup.PageWidth < left)
                                    {
                                        left -= num8 * size;
                                    }
                                    else if ((left - top) > top)
                                    {
                                        left -= top;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a measured right edge, the inch value is converted to points
                            // and added to top, so it acts as an offset from the element's left
                            // edge; centimeters and millimeters are handled the same way below.
                            left = MathUtility.ConvertUnits(left, MathUtility.enMeasurementUnit.Inches, MathUtility.enMeasurementUnit.Points);
                            left += top;
                        }
                    }
                    else if (str3.Equals("centimeters"))
                    {
                        left = MathUtility.ConvertUnits(left, MathUtility.enMeasurementUnit.Centimeters, MathUtility.enMeasurementUnit.Points);
                        left += top;
                    }
                    else if (str3.Equals("millimeters"))
                    {
                        left = MathUtility.ConvertUnits(left, MathUtility.enMeasurementUnit.Millimeters, MathUtility.enMeasurementUnit.Points);
                        left += top;
                    }
                }
            }
            // A left of zero means no override took effect, including one that parsed to zero. The
            // right edge is then measured at the range end on _range, taking the second out value,
            // or falls back to num4 when the range has no characters.
            if (left == 0f)
            {
                if (range.Characters.Count >= 1)
                    MSWordUtility.GetCharacterLeftAndRight(this._range, range.End, out num4, out left, false);
                else
                    left = num4;
            }
            float height = 0f;
            float bottom = 0f;
            // Vertical extent comes from the bounding box when the constructor found one,
            // otherwise from the first character; from here on height holds the top value and
            // bottom the bottom value.
            if (_boundingBox == null)
            {
                MSWordUtility.GetCharacterTopAndBottom(range, range.Start, out height, out bottom, false);
            }
            else
            {
                height = _boundingBox.Top;
                bottom = _boundingBox.Bottom;
            }
            // Table cells get small corrections. A bottom-aligned cell with under 2 points of
            // bottom padding and of space after moves the element up 2 points. A top-aligned cell
            // meeting the same test on top padding and space before moves it down 2. Left
            // paragraph alignment shifts both horizontal values 2 points right, and right
            // alignment shifts them 2 left. Any exception is swallowed, keeping whatever shifts
            // were already applied.
            if (_isTableRange)
            {
                try
                {
                    // Word collections are 1-based, so Cells[1] is the first cell the range
                    // touches.
                    Microsoft.Office.Interop.Word.Cell cell = range.Cells[1];
                    switch (cell.VerticalAlignment)
                    {
                        case WdCellVerticalAlignment.wdCellAlignVerticalBottom:
                            if (cell.BottomPadding < 2f && range.ParagraphFormat.SpaceAfter < 2f)
                            {
                                height -= 2f;
                                bottom -= 2f;
                            }
                            break;
                        case WdCellVerticalAlignment.wdCellAlignVerticalTop:
                            if (cell.TopPadding < 2f && range.ParagraphFormat.SpaceBefore < 2f)
                            {
                                height += 2f;
                                bottom += 2f;
                            }
                            break;
                    }
                    switch (range.ParagraphFormat.Alignment)
                    {
                        case WdParagraphAlignment.wdAlignParagraphLeft:
                            top += 2f;
                            left += 2f;
                            break;
                        case WdParagraphAlignment.wdAlignParagraphRight:
                            top -= 2f;
                            left -= 2f;
                            break;
                    }
                }
                catch
                {
                }
            }
            
            // A verification top value replaces bottom: it is converted to points by its unit and
            // added to height, so it works as an offset below the top edge; an unknown unit adds
            // the raw number.
            if (node != null)
            {
                if ((node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_TOP) != null) && !node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_TOP).Trim().Equals(""))
                {
                    float.TryParse(node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_TOP), out bottom);
                    string str3 = node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_UNIT).ToLower();
                    if (str3.Equals("inches"))
                    {
                        bottom = MathUtility.ConvertUnits(bottom, MathUtility.enMeasurementUnit.Inches, MathUtility.enMeasurementUnit.Points);
                    }
                    else if (str3.Equals("centimeters"))
                    {
                        bottom = MathUtility.ConvertUnits(bottom, MathUtility.enMeasurementUnit.Centimeters, MathUtility.enMeasurementUnit.Points);
                    }
                    else if (str3.Equals("millimeters"))
                    {
                        bottom = MathUtility.ConvertUnits(bottom, MathUtility.enMeasurementUnit.Millimeters, MathUtility.enMeasurementUnit.Points);
                    }
                    bottom += height;
                }
            }

            WdParagraphAlignment alignment = range.ParagraphFormat.Alignment;
            // Checkboxes replace both spans with a square sized by CheckBox.Size and report the
            // opposite of the paragraph alignment. With top 72, height 100 and size 10, the right
            // edge becomes 84, the top 101 and the bottom 111. The same values go both to the
            // CHECKBOX_FORM_LAYOUT attributes and to the general bounds written at the end.
            if (type == WdFieldType.wdFieldFormCheckBox)
            {
                switch (alignment)
                {
                    case WdParagraphAlignment.wdAlignParagraphLeft:
                        this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Right");
                        break;
                    case WdParagraphAlignment.wdAlignParagraphRight:
                        this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Left");
                        break;
                }
                left = top + this._formField.CheckBox.Size + 2f;
                bottom = height + this._formField.CheckBox.Size;
                height++;
                bottom++;
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_TOP, height.ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_BOTTOM, bottom.ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_LEFT, top.ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_RIGHT, left.ToString());
            }
            else
            {
                // Other form fields report left or right paragraph alignment as it is; centred or
                // justified paragraphs set no alignment attribute.
                switch (alignment)
                {
                    case WdParagraphAlignment.wdAlignParagraphLeft:
                        this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Left");
                        break;
                    case WdParagraphAlignment.wdAlignParagraphRight:
                        this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Right");
                        break;
                }
            }
            string s = "";
            // Drop-down entry names are joined with ,,, after each one, so entries Red and Blue
            // give Red,,,Blue,,, and no Options attribute is added when the list is empty.
            if (type == WdFieldType.wdFieldFormDropDown)
            {
                foreach (Microsoft.Office.Interop.Word.ListEntry entry in _formField.DropDown.ListEntries)
                {
                    s = s + entry.Name + ",,,";
                }
            }
            if (!s.Equals(""))
            {
                XmlAttribute node2 = _tagsDoc.CreateAttribute("Options");
                node2.Value = s;
                this.FieldXmlNode.Attributes.Append(node2);
            }
            if (_field == null)
            {
                Microsoft.Office.Interop.Word.Font font = range.Font;
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_NAME, font.Name);
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_SIZE, font.Size.ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_BOLD, font.Bold.ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_ITALIC, font.Italic.ToString());
            }
            else
            {
                Microsoft.Office.Interop.Word.Font font2 = _field.Result.Font;
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_NAME, font2.Name);
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_SIZE, font2.Size.ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_BOLD, font2.Bold.ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_ITALIC, font2.Italic.ToString());
            }

            string textcolor;
            string highlightcolor;
            // Text and highlight colour both come from the range through out parameters.
            MSWordUtility.GetTextColorForRange(range, out textcolor, out highlightcolor);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TEXT_COLOR, textcolor);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_HIGHLIGHT_COLOR, highlightcolor);

            // Identity and position are written last; START_INDEX and END_INDEX come from the
            // Start and End properties, which here read the field's Result range.
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.PAGE_NUMBER, CurrentPageNo.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.ELEMENT_TYPE, "text");
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.START_INDEX, this.Start.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.END_INDEX, this.End.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_LEFT, top.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_RIGHT, left.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TOP, height.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_BOTTOM, bottom.ToString());
            return true;
        }

        /// <summary>
        /// Tags a content control in the same shape as TagLegacyFormElement and always returns
        /// true. Only text, rich text, combo box and drop-down list controls are looked up in the
        /// verification document, by the control's ID. The left override is converted and added to
        /// top for any unit, with no inch-specific rebuild. There is no checkbox square, and
        /// Options come from the list entries' Text. The same local-name mapping holds: top, left,
        /// height and bottom become FORM_ELEMENT_LEFT, RIGHT, TOP and BOTTOM.
        /// </summary>
        protected bool TagContentControlFormElement()
        {
            this.FieldXmlNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Form", "");
            this.AddDataNode(this.FieldXmlNode, null, false);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_NAME, this.FieldName);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TYPE, this.FieldType);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_NAME_VALUE, this.Value);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_DEFAULT_ELEMENT_NAME_VALUE, this.DefaultValue);

            Microsoft.Office.Interop.Word.Range range = this._contentControl.Range;
            WdContentControlType type = this._contentControl.Type;
            WdParagraphAlignment alignment = range.ParagraphFormat.Alignment;
            // Only left and right paragraph alignment set FORM_ELEMENT_ALIGNMENT; centred or
            // justified controls get no alignment attribute.
            switch (alignment)
            {
                case WdParagraphAlignment.wdAlignParagraphRight:
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Right");
                    break;
                case WdParagraphAlignment.wdAlignParagraphLeft:
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Left");
                    break;
            }
            XmlNode node = null;
            string str = null;
            // _formField is always null on the content control path, so this branch is not taken.
            // The else branch then looks up text, rich text, combo box and drop-down controls by
            // the content control's metadata ID (GetID).
            if (((this._formField != null) && ((this._formField.Type == WdFieldType.wdFieldFormTextInput) || (this._formField.Type == WdFieldType.wdFieldFormDropDown))) || ((this._formField != null) && (this._formField.Type == WdFieldType.wdFieldFormCheckBox)))
            {
                str = "//Object[@ID='" + this._formField.GetID() + "']";
                if (this._formField.Type == WdFieldType.wdFieldFormCheckBox)
                {
                    switch (alignment)
                    {
                        case WdParagraphAlignment.wdAlignParagraphRight:
                            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Left");
                            break;
                        case WdParagraphAlignment.wdAlignParagraphLeft:
                            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Right");
                            break;
                    }
                }
            }
            else
            {
                // Group controls match none of these cases, so str stays null, node stays null and
                // no verification overrides apply to them.
                switch (type)
                {
                    case WdContentControlType.wdContentControlText:
                    case WdContentControlType.wdContentControlRichText:
                    case WdContentControlType.wdContentControlComboBox:
                    case WdContentControlType.wdContentControlDropdownList:
                        str = "//Object[@ID='" + this._contentControl.GetID() + "']";
                        break;
                }
            }
            if (str != null)
            {
                node = _verificationDoc.DocumentElement.SelectSingleNode(str);
                if (node != null)
                {
                    // Unlike the legacy path, the width override is not restricted by control
                    // type; any width that parses to a positive integer is copied.
                    if (node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_WIDTH) != null)
                    {
                        int result = 0;
                        int.TryParse(node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_WIDTH), out result);
                        if (result > 0)
                        {
                            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_WIDTH, result.ToString());
                        }
                    }
                    if (node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_OBJECT_SUB_TYPE) != null)
                    {
                        this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_SUB_TYPE, node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_OBJECT_SUB_TYPE));
                    }
                }
            }
            float left = 0f;
            float top = 0f;
            float num4 = 0f;
            MSWordUtility.GetCharacterLeftAndRight(range, range.Start, out top, out num4, false);
            if (node != null)
            {
                if ((node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_LEFT) != null) && !node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_LEFT).Trim().Equals(""))
                {
                    float.TryParse(node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_LEFT), out left);
                    string str2 = node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_UNIT).ToLower();
                    if (str2.Equals("inches"))
                    {
                        left = MathUtility.ConvertUnits(left, MathUtility.enMeasurementUnit.Inches, MathUtility.enMeasurementUnit.Points);
                    }
                    else if (str2.Equals("centimeters"))
                    {
                        left = MathUtility.ConvertUnits(left, MathUtility.enMeasurementUnit.Centimeters, MathUtility.enMeasurementUnit.Points);
                    }
                    else if (str2.Equals("millimeters"))
                    {
                        left = MathUtility.ConvertUnits(left, MathUtility.enMeasurementUnit.Millimeters, MathUtility.enMeasurementUnit.Points);
                    }
                    // top is added after conversion whatever the unit, so an unrecognised unit
                    // yields the raw parsed number plus top.
                    left += top;
                }
            }
            // Same fallback as the legacy path: measure the right edge at the range end on _range,
            // which here is the control's own Range, or use num4 for an empty range.
            if (left == 0f)
            {
                if (range.Characters.Count >= 1)
                    MSWordUtility.GetCharacterLeftAndRight(this._range, range.End, out num4, out left, false);
                else
                    left = num4;
            }
            float height = 0f;
            float bottom = 0f;
            // A bounding box from the constructor replaces character measurement for the vertical
            // span.
            if (_boundingBox == null)
            {
                MSWordUtility.GetCharacterTopAndBottom(range, range.Start, out height, out bottom, false);
            }
            else
            {
                height = _boundingBox.Top;
                bottom = _boundingBox.Bottom;
            }           

            // Same table corrections as the legacy path, again swallowing any exception after
            // partial shifts.
            if (_isTableRange)
            {
                try
                {
                    Microsoft.Office.Interop.Word.Cell cell = range.Cells[1];
                    switch (cell.VerticalAlignment)
                    {
                        case WdCellVerticalAlignment.wdCellAlignVerticalBottom:
                            if (cell.BottomPadding < 2f && range.ParagraphFormat.SpaceAfter < 2f)
                            {
                                height -= 2f;
                                bottom -= 2f;
                            }
                            break;
                        case WdCellVerticalAlignment.wdCellAlignVerticalTop:
                            if (cell.TopPadding < 2f && range.ParagraphFormat.SpaceBefore < 2f)
                            {
                                height += 2f;
                                bottom += 2f;
                            }
                            break;
                    }
                    switch (range.ParagraphFormat.Alignment)
                    {
                        case WdParagraphAlignment.wdAlignParagraphLeft:
                            top += 2f;
                            left += 2f;
                            break;
                        case WdParagraphAlignment.wdAlignParagraphRight:
                            top -= 2f;
                            left -= 2f;
                            break;
                    }
                }
                catch
                {
                }
            }

            // A verification top value replaces bottom as an offset below height, converted by
            // unit as in the legacy path.
            if (node != null)
            {
                if ((node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_TOP) != null) && !node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_TOP).Trim().Equals(""))
                {
                    float.TryParse(node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_TOP), out bottom);
                    string str3 = node.GetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GEOMETRY_UNIT).ToLower();
                    if (str3.Equals("inches"))
                    {
                        bottom = MathUtility.ConvertUnits(bottom, MathUtility.enMeasurementUnit.Inches, MathUtility.enMeasurementUnit.Points);
                    }
                    else if (str3.Equals("centimeters"))
                    {
                        bottom = MathUtility.ConvertUnits(bottom, MathUtility.enMeasurementUnit.Centimeters, MathUtility.enMeasurementUnit.Points);
                    }
                    else if (str3.Equals("millimeters"))
                    {
                        bottom = MathUtility.ConvertUnits(bottom, MathUtility.enMeasurementUnit.Millimeters, MathUtility.enMeasurementUnit.Points);
                    }
                    bottom += height;
                }
            }
            string s = "";
            // Drop-down lists and combo boxes both contribute each entry's Text followed by ,,, to
            // Options.
            if ((type == WdContentControlType.wdContentControlDropdownList) || (type == WdContentControlType.wdContentControlComboBox))
            {
                foreach (Microsoft.Office.Interop.Word.ContentControlListEntry entry in this._contentControl.DropdownListEntries)
                {
                    s = s + entry.Text + ",,,";
                }
            }
            if (!s.Equals(""))
            {
                XmlAttribute node2 = _tagsDoc.CreateAttribute("Options");
                node2.Value = s;
                this.FieldXmlNode.Attributes.Append(node2);
            }
            // The font is read from the control's whole range, and STORY_TYPE is written only
            // after the geometry.
            Microsoft.Office.Interop.Word.Font font = range.Font;
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_NAME, font.Name);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_SIZE, font.Size.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_BOLD, font.Bold.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_ITALIC, font.Italic.ToString());
            string textcolor;
            string highlightcolor;
            MSWordUtility.GetTextColorForRange(range, out textcolor, out highlightcolor);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TEXT_COLOR, textcolor);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_HIGHLIGHT_COLOR, highlightcolor);

            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.PAGE_NUMBER, this.CurrentPageNo.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.ELEMENT_TYPE, "text");
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.STORY_TYPE, this.Story.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.START_INDEX, this.Start.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.END_INDEX, this.End.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_LEFT, top.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_RIGHT, left.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TOP, height.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_BOTTOM, bottom.ToString());
            return true;
        }

        /// <summary>
        /// Tags an ActiveX control embedded as an OCX field and always returns true. Non-OCX
        /// fields, labels, spin buttons and scroll bars get no Form node, though spin buttons and
        /// scroll bars can still widen an adjacent control below. Width and subtype come from the
        /// field's metadata rather than the verification document. Sizes come from the control's
        /// own Height and Width read late-bound, and font and colours also come from the control
        /// rather than the Word range.
        /// </summary>
        protected bool TagOCXFormElement()
        {
            if (this._field.Type != WdFieldType.wdFieldOCX)
            {
                return true;
            }
            OLEFormat olef = this._field.OLEFormat;
            string str = olef.ClassType.ToLower();
            if (str.StartsWith("forms.label."))
            {
                return true;
            }
            if (str.StartsWith("forms.spinbutton.") || str.StartsWith("forms.scrollbar."))
            {
                return true;
            }
            this.FieldXmlNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Form", "");
            this.AddDataNode(this.FieldXmlNode, null, false);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_NAME, this.FieldName);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TYPE, this.FieldType);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_NAME_VALUE, this.Value);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_DEFAULT_ELEMENT_NAME_VALUE, this.DefaultValue);
            // Alignment is taken from the result's paragraph; for check boxes, option buttons, and
            // buttons with metadata it is overwritten further down.
            Microsoft.Office.Interop.Word.Range result = this._field.Result;
            switch (result.ParagraphFormat.Alignment)
            {
                case WdParagraphAlignment.wdAlignParagraphRight:
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Right");
                    break;
                case WdParagraphAlignment.wdAlignParagraphLeft:
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Left");
                    break;
            }
            // Metadata is read only when IsMetaDataExist reports some, and a width is copied only
            // when it parses as a positive integer.
            if (this._field.IsMetaDataExist())
            {
                if (this._field.GetMetaAtt(enMetaTags.FORM_ELEMENT_WIDTH) != null)
                {
                    string s = this._field.GetMetaAtt(enMetaTags.FORM_ELEMENT_WIDTH);
                    if ((s != null) && (s.Length != 0))
                    {
                        int num2;
                        if (int.TryParse(s, out num2) && (num2 > 0))
                        {
                            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_WIDTH, num2.ToString());
                        }
                    }
                }
                if (this._field.GetMetaAtt(enMetaTags.FORM_ELEMENT_OBJECT_SUB_TYPE) != null)
                {
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_SUB_TYPE, this._field.GetMetaAtt(enMetaTags.FORM_ELEMENT_OBJECT_SUB_TYPE));
                }
            }
            float left = 0f;
            float right = 0f;
            float charRight = 0f;
            float height = 0f;
            // Height is the control's own Height property; the horizontal span starts at the first
            // out value for the result's first character, and its right edge is that left plus the
            // control's Width.
            height = (float)this._field.GetType().InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
            MSWordUtility.GetCharacterLeftAndRight(result, result.Start, out left, out charRight, false);
            right = (float)this._field.GetType().InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
            right += left;
            // Every field in WordConverter.WDoc is scanned through the 1-based Fields collection
            // for a spin button or scroll bar that touches this control. It qualifies if its right
            // edge is within 3 points of this control's left, or its left within 3 points of this
            // control's right, and the heights differ by at most 3. The first match extends the
            // span and ends the scan. A control spanning 100 to 180 with height 20, next to a spin
            // button at 180.5 with width 15 and height 21, ends up with a right edge of 195.5.
            int count = WordConverter.WDoc.Fields.Count;
            for (int i = 1; i <= count; i++)
            {
                Field field = WordConverter.WDoc.Fields[i];
                if ((field.Type == WdFieldType.wdFieldOCX) && (field.OLEFormat != null) && (field.OLEFormat.ClassType.ToLower().StartsWith("forms.scrollbar.") || field.OLEFormat.ClassType.ToLower().StartsWith("forms.spinbutton.")))
                {
                    Microsoft.Office.Interop.Word.Range range2 = field.Result;
                    float otherLeft;
                    float otherRight = 0f;
                    MSWordUtility.GetCharacterLeftAndRight(range2, range2.Start, out otherLeft, out charRight, false);
                    otherRight = (float)field.GetType().InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, field.OLEFormat.Object, (object[])null);
                    otherRight += otherLeft;
                    if ((Math.Abs(otherRight - left) <= 3f) || (Math.Abs(otherLeft - right) <= 3f))
                    {
                        float otherHeight = (float)field.GetType().InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, field.OLEFormat.Object, (object[])null);
                        if (Math.Abs(height - otherHeight) <= 3f)
                        {
                            // If both edges qualify, the neighbour on the left wins because it is
                            // tested first.
                            if (Math.Abs(otherRight - left) <= 3f)
                            {
                                left = otherLeft;
                            }
                            else
                            {
                                right = otherRight;
                            }
                            break;
                        }
                    }
                }
            }
            float top = 0f;
            float bottom = 0f;
            // Without a bounding box only the top is measured from the first character; bottom
            // becomes top plus the control's Height rather than the character's own bottom.
            if (_boundingBox == null)
            {
                MSWordUtility.GetCharacterTopAndBottom(result, result.Start, out top, out bottom, false);
                bottom = top + height;
            }
            else
            {
                top = _boundingBox.Top;
                bottom = _boundingBox.Bottom;
            }           
            string s2 = "";
            // Combo and list box entries are read by index, from 0 to ListCount minus 1, through
            // the List property with the index as argument. DBNull becomes empty, blank or
            // whitespace entries are dropped, and an entry whose read throws is skipped, so
            // Options lists only non-blank entries, each followed by ,,,.
            if (str.StartsWith("forms.combobox.") || str.StartsWith("forms.listbox."))
            {
                int num13 = 0;
                if (str.StartsWith("forms.combobox."))
                {
                    // A combo box iterates ListCount, the total entry count, as a list box does.
                    num13 = (int)this._field.GetType().InvokeMember("ListCount", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
                }
                if (str.StartsWith("forms.listbox."))
                {
                    num13 = (int)this._field.GetType().InvokeMember("ListCount", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
                }
                for (int j = 0; j < num13; j++)
                {
                    try
                    {
                        object item = this._field.GetType().InvokeMember("List", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, new object[] { j });
                        string str4 = item == DBNull.Value ? string.Empty : Convert.ToString(item);
                        if (!string.IsNullOrWhiteSpace(str4))
                        {
                            s2 = s2 + str4 + ",,,";
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (!s2.Equals(""))
            {
                XmlAttribute node = _tagsDoc.CreateAttribute("Options");
                node.Value = s2;
                this.FieldXmlNode.Attributes.Append(node);
            }
            // The control's font is a separate late-bound object. Size must unbox as decimal or
            // the cast throws, and Bold and Italic are written as 1 or 0, whereas the other paths
            // write the Word font values' own ToString.
            object obj2 = this._field.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_NAME, (string)obj2.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, obj2, (object[])null));
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_SIZE, ((decimal)obj2.GetType().InvokeMember("Size", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, obj2, (object[])null)).ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_BOLD, ((bool)obj2.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, obj2, (object[])null)) ? "1" : "0");
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_FONT_ITALIC, ((bool)obj2.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, obj2, (object[])null)) ? "1" : "0");
            // ForeColor and BackColor are read as integers and turned into strings by
            // Globals.MapSystemColorToHex, becoming the text and highlight colours.
            int num16 = (int)this._field.GetType().InvokeMember("ForeColor", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
            string str5 = Globals.MapSystemColorToHex(num16);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TEXT_COLOR, str5);
            num16 = (int)this._field.GetType().InvokeMember("BackColor", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
            str5 = Globals.MapSystemColorToHex(num16);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_HIGHLIGHT_COLOR, str5);
            // In this method the local names match the bounds they fill: left and right become
            // FORM_ELEMENT_LEFT and RIGHT.
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.PAGE_NUMBER, this.CurrentPageNo.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.ELEMENT_TYPE, "text");
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.STORY_TYPE, this.Story.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.START_INDEX, this.Start.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.END_INDEX, this.End.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_LEFT, left.ToString());
            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_RIGHT, right.ToString());
            if (result.Tables.Count > 0 && this.FieldType == "wdFieldFormTextInput")
            {
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TOP, (top + 1f).ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_BOTTOM, (bottom + 1f).ToString());
            }
            else
            {
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_TOP, top.ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_BOTTOM, bottom.ToString());
            }
            // Command and toggle buttons with metadata have their alignment cleared to an empty
            // string and carry a button action. The action type is matched case-insensitively but
            // stored trimmed in its original casing. Submit adds the trimmed URL and method when
            // present, and custom script adds the stored script type.
            if (((str.StartsWith("forms.commandbutton.") || str.StartsWith("forms.togglebutton.")) && this._field.IsMetaDataExist()))
            {
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, string.Empty);
                if ((this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_TYPE) != null) && !this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_TYPE).Trim().Equals(""))
                {
                    string str6 = this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_TYPE).Trim();
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.BUTTON_ACTION_TYPE, str6);
                    if (str6.ToLower().Equals("submit"))
                    {
                        if ((this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_URL) != null) && !this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_URL).Trim().Equals(""))
                        {
                            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.BUTTON_ACTION_URL, this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_URL).Trim());
                        }
                        if ((this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_METHOD) != null) && !this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_METHOD).Trim().Equals(""))
                        {
                            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.BUTTON_ACTION_METHOD, this._field.GetMetaAtt(enMetaTags.BUTTON_ACTION_METHOD).Trim());
                        }
                    }
                    else if (str6.ToLower().Equals("custom script"))
                    {
                        if ((this._field.GetMetaAtt(enMetaTags.BUTTON_CUSTOM_SCRIPT_TYPE) != null) && !this._field.GetMetaAtt(enMetaTags.BUTTON_CUSTOM_SCRIPT_TYPE).Trim().Equals(""))
                        {
                            this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.BUTTON_CUSTOM_SCRIPT_TYPE, this._field.GetMetaAtt(enMetaTags.BUTTON_CUSTOM_SCRIPT_TYPE));
                        }
                    }
                }
            }
            // Check boxes and option buttons get a 10-point box centred vertically in the span, so
            // top 100 and bottom 120 give a box from 105 to 115. An Alignment of 0 puts the box at
            // the right end, starts the label at left and reports Left. Any other value puts the
            // box at left, starts the label 20 points in and reports Right, replacing the
            // alignment set earlier.
            if (str.StartsWith("forms.checkbox.") || str.StartsWith("forms.optionbutton."))
            {
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_TOP, (top + ((bottom - top) - 10f) / 2f).ToString());
                this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_BOTTOM, (top + ((bottom - top) - 10f) / 2f + 10f).ToString());
                int num17 = (int)this._field.GetType().InvokeMember("Alignment", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
                if (num17 == 0)
                {
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_LEFT, (right - 10f).ToString());
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_RIGHT, right.ToString());
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LABEL_LEFT, left.ToString());
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Left");
                }
                else
                {
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_LEFT, left.ToString());
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LAYOUT_RIGHT, (left + 10f).ToString());
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.CHECKBOX_FORM_LABEL_LEFT, (left + 20f).ToString());
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_ALIGNMENT, "Right");
                }
                // Only class types beginning forms.optionbutton.1 write a group; a missing or
                // blank GroupName is written as the literal string null.
                if (str.StartsWith("forms.optionbutton.1"))
                {
                    string groupName = (string)this._field.GetType().InvokeMember("GroupName", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, olef.Object, (object[])null);
                    if ((groupName == null) || groupName.Trim().Equals(""))
                        groupName = "null";
                    this.FieldXmlNode.SetXMLAttributeValue(enMetaTags.FORM_ELEMENT_GROUP_NAME, groupName);
                }
            }
            return true;
        }
    }
}
