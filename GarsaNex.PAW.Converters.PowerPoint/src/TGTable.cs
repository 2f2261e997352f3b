/*
 * Builds the XML tag tree for a PowerPoint table: a Table element with one TR per row, or per
 * column for a text matrix marked "V", and one cell element per merged cell. Tag creates the nodes
 * in order. GenerateTagsForCell settles each cell's header and scope by table type, writes its
 * attributes, stores its node on the PPCell and tags the cell's shape. Once every cell exists,
 * text matrices get progressmatrix flags. Tabular and data tables get linkedHeaders from
 * GenerateLinkHeadersInfo, which writes into the stored cell nodes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MsoCore = Microsoft.Office.Core;
using Microsoft.Office.Core;

using GarsaNex.PAW.Common;
using Tags = System.Xml.enMetaTags;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    using PowerPoint = Microsoft.Office.Interop.PowerPoint;

    // Table or matrix.
    internal class TGTable : Taggable, ITagGenerator
    {
        private readonly PowerPoint.Table _table;

        public override string ObjectID { get { return "wdTextFrameStory" + Parent.ObjectID; } }

        /// <summary>
        /// Grid model of the table, read by [row, col] from 1 or by cell ID; every grid position a
        /// merged cell covers can return that same PPCell.
        /// </summary>
        private readonly PPUtility.PPTable _PPTable;

        public TGTable(Taggable parent, PowerPoint.Table table) : base(parent)
        {
            _table = table;
            // The grid is built from the parent slide and parent shape, not from the table
            // argument.
            _PPTable = new PPUtility.PPTable(ParentSlide, ParentShape);
        }

        public override bool Tag()
        {
            // The table's UniqueId is read once and passed to every cell, which writes it as its
            // tableId.
            String uid = UniqueId;

            XmlNode tableNode = ((XmlDocument)_tagsDoc).CreateNode(XmlNodeType.Element, "Table", "");

            // Column-major layout: a text matrix whose ppmattexttag is "V" gets one TR per column,
            // listing that column's cells top to bottom. A missing tag reads as "H" and falls to
            // the row-major branch.
            if (_PPTable.TableType == PPUtility.DataTableType.TEXT_MATRIX && _PPTable.xTable.GetAttribute(Tags.ppmattexttag, "H") == "V")
            {
                tableNode.SetXMLAttributeValue(Tags.uid, UniqueId);
                tableNode.SetXMLAttributeValue(Tags.enabled, "0");
                // Pre-increment gives the table node a fresh cursor value, which the first TR then
                // reuses.
                tableNode.SetXMLAttributeValue(Tags.cursor, (++Cursor).ToString());
                tableNode.SetXMLAttributeValue(Tags.oid, ObjectID);
                tableNode.SetXMLAttributeValue(Tags.ytop, BoundingBox.Top.ToString("0.00"));
                tableNode.SetXMLAttributeValue(Tags.ybottom, BoundingBox.Bottom.ToString("0.00"));
                tableNode.SetXMLAttributeValue(Tags.xright, BoundingBox.Right.ToString("0.00"));
                tableNode.SetXMLAttributeValue(Tags.xleft, BoundingBox.Left.ToString("0.00"));
                tableNode.SetXMLAttributeValue(Tags.texttype, "Block");
                tableNode.SetXMLAttributeValue(Tags.pptabletitle, _PPTable.xTable.GetAttribute(Tags.pptabletitle, ""));
                tableNode.SetXMLAttributeValue(Tags.ppmattexttag, _PPTable.xTable.GetAttribute(Tags.ppmattexttag, ""));                
                AddStructureNode(tableNode);

                for (int col = 1; col <= _PPTable.Cols; col++)
                {
                    XmlNode tr = ((XmlDocument)_tagsDoc).CreateNode(XmlNodeType.Element, "TR", "");
                    tr.SetXMLAttributeValue(Tags.uid, UniqueId);
                    tableNode.AppendChild(tr);
                    tr.SetXMLAttributeValue(Tags.enabled, "0");
                    tr.SetXMLAttributeValue(Tags.oid, ObjectID);
                    tr.SetXMLAttributeValue(Tags.cursor, Cursor.ToString());
                    for (int rowCol = 1; rowCol <= _PPTable.Rows; rowCol++)
                    {
                        PPUtility.PPCell cellInfo = _PPTable[rowCol, col];                        
                        // A merged cell is reached from every position it covers, so it is tagged
                        // only at its own top-left position. For a 2x2 merge anchored at (1,1),
                        // positions (1,2), (2,1) and (2,2) are skipped.
                        if (cellInfo.Row == rowCol && cellInfo.Col == col)
                        {
                            if (!GenerateTagsForCell(tr, cellInfo, uid))
                                return false;
                        }

                    }
                    // Read after the column's cells are tagged, so it picks up any Cursor change
                    // made while tagging them.
                    tr.SetXMLAttributeValue(Tags.xmlcursor, Cursor.ToString());
                }
            }
            else
            {                
                // Row-major layout for every other case: one TR per row, with cells left to right.
                tableNode.SetXMLAttributeValue(Tags.uid, UniqueId);
                tableNode.SetXMLAttributeValue(Tags.enabled, "0");
                tableNode.SetXMLAttributeValue(Tags.cursor, (++Cursor).ToString());
                tableNode.SetXMLAttributeValue(Tags.oid, ObjectID);
                tableNode.SetXMLAttributeValue(Tags.ytop, BoundingBox.Top.ToString("0.00"));
                tableNode.SetXMLAttributeValue(Tags.ybottom, BoundingBox.Bottom.ToString("0.00"));
                tableNode.SetXMLAttributeValue(Tags.xright, BoundingBox.Right.ToString("0.00"));
                tableNode.SetXMLAttributeValue(Tags.xleft, BoundingBox.Left.ToString("0.00"));
                tableNode.SetXMLAttributeValue(Tags.texttype, "Block");
                tableNode.SetXMLAttributeValue(Tags.pptabletitle, _PPTable.xTable.GetAttribute(Tags.pptabletitle, ""));
                tableNode.SetXMLAttributeValue(Tags.ppmattexttag, _PPTable.xTable.GetAttribute(Tags.ppmattexttag, ""));
                AddStructureNode(tableNode);                
                for (int row = 1; row <= _PPTable.Rows; row++)
                {
                    XmlNode tr = ((XmlDocument)_tagsDoc).CreateNode(XmlNodeType.Element, "TR", "");
                    tr.SetXMLAttributeValue(Tags.uid, UniqueId);
                    tableNode.AppendChild(tr);
                    tr.SetXMLAttributeValue(Tags.enabled, "0");
                    tr.SetXMLAttributeValue(Tags.oid, ObjectID);
                    tr.SetXMLAttributeValue(Tags.cursor, Cursor.ToString());
                    for (int col = 1; col <= _PPTable.Cols; col++)
                    {
                        PPUtility.PPCell cellInfo = _PPTable[row, col];
                        // The same merged-cell rule as in the column-major loop.
                        if (cellInfo.Row == row && cellInfo.Col == col)
                        {
                            if (!GenerateTagsForCell(tr, cellInfo, uid))
                                return false;
                        }

                    }
                    tr.SetXMLAttributeValue(Tags.xmlcursor, Cursor.ToString());
                }
            }
            // Runs after both loops, so every TR and cell node already exists for the selections
            // below.
            if (_PPTable.TableType == PPUtility.DataTableType.TEXT_MATRIX)
            {
                tableNode.SetXMLAttributeValue(Tags.progressmatrix, "yes");
                
                XmlNodeList trList = tableNode.SelectNodes("TR");
                foreach (XmlNode tr in trList)
                    tr.SetXMLAttributeValue(Tags.progressmatrix, "yes");

                XmlNodeList tdList = tableNode.SelectNodes("TR/TD");
                foreach (XmlNode td in tdList)
                    td.SetXMLAttributeValue(Tags.progressmatrix, "yes");
            }
            else if (_PPTable.TableType == PPUtility.DataTableType.TABULAR_MATRIX || _PPTable.TableType == PPUtility.DataTableType.TABULAR_WO_SUMMARY ||
                     _PPTable.TableType == PPUtility.DataTableType.DATA_TABLE)
            {
                // Linked headers need each cell's Header, Scope and XmlNode, which
                // GenerateTagsForCell sets, so this must come after all cells are tagged.
                GenerateLinkHeadersInfo(_PPTable.TableType);
            }
            
            return true;
        }

        /// <summary>
        /// Keeps, in order, only the comma-separated cell IDs that resolve to header cells; empty
        /// entries are dropped and an empty string is returned when none survive. Example:
        /// "c1,,c2,c9", where c1 is a header, c2 a plain cell and c9 returns null, gives "c1".
        /// </summary>
        private string ValidateLinkedHeaders(PPUtility.PPTable tableInfo, string LinkedHeaders)
        {
            string[] cellIDs = LinkedHeaders.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string newLinkedHeaders = string.Empty;
            foreach (string cellID in cellIDs)
            {
                PPUtility.PPCell linkedHeaderCell = tableInfo[cellID];
                if (linkedHeaderCell != null && linkedHeaderCell.Header)
                {
                    newLinkedHeaders += cellID + ",";
                }
            }
            // Removes the trailing comma appended after the last kept ID.
            if(!string.IsNullOrWhiteSpace(newLinkedHeaders))
                newLinkedHeaders = newLinkedHeaders.Substring(0, newLinkedHeaders.Length-1);
            return newLinkedHeaders;
        }

        /// <summary>
        /// Sets linkedHeaders on every cell and on its stored XML node. For data tables, an
        /// existing list that still names a header after validation is kept. Otherwise the list is
        /// derived: the nearest Row-scoped header to the left in each row the cell spans, then the
        /// nearest Column-scoped header above in each column it spans.
        /// </summary>
        private void GenerateLinkHeadersInfo(int tableType)
        {
            Dictionary<string, bool> taggedCellsList = new Dictionary<string, bool>();
            // The walk goes from bottom-right to top-left, so a merged cell is first met at its
            // bottom-right corner. Here row and col are the cell's last row and column, which the
            // span loops below rely on.
            for (int row = _PPTable.Rows; row >= 1; row--)
            {                
                for (int col = _PPTable.Cols; col >= 1; col--)
                {
                    PPUtility.PPCell cellInfo = _PPTable[row, col];

                    // Each merged cell is handled once, at the first position the reverse walk
                    // reaches.
                    if (taggedCellsList.ContainsKey(cellInfo.CellID))
                        continue;
                    else
                        taggedCellsList[cellInfo.CellID] = true;


                    if (!string.IsNullOrWhiteSpace(cellInfo.LinkedHeaders) && tableType == PPUtility.DataTableType.DATA_TABLE)
                    {
                        cellInfo.LinkedHeaders = ValidateLinkedHeaders(_PPTable, cellInfo.LinkedHeaders);
                        cellInfo.XmlNode.SetXMLAttributeValue(Tags.linkedHeaders, cellInfo.LinkedHeaders);
                        // A surviving list is kept; a list emptied by validation falls through to
                        // the derived list.
                        if (!string.IsNullOrWhiteSpace(cellInfo.LinkedHeaders))
                            continue;
                    }

                    string headerCells = "";
                    // Rows row-RowSpan+1 through row are the rows the cell covers. Example: a cell
                    // whose bottom-right is (4,3) with RowSpan 2 scans rows 3 and 4.
                    for (int upRow = row - cellInfo.RowSpan + 1; upRow <= row; upRow++)
                    {
                        // Scans leftwards from the column before the cell; the first header with
                        // Row or Both scope is taken and the scan for this row ends.
                        for (int lCol = cellInfo.Col - 1; lCol >= 1; lCol--)
                        {
                            PPUtility.PPCell upperCellInfo = _PPTable[upRow, lCol];
                            if (upperCellInfo.CellID == cellInfo.CellID)
                                continue;

                            if (upperCellInfo.Header)
                            {
                                if (upperCellInfo.Scope == "Row" || upperCellInfo.Scope == "Both")
                                {
                                    headerCells = (headerCells == "" ? upperCellInfo.CellID : headerCells + "," + upperCellInfo.CellID);
                                    break;
                                }
                            }

                            // A Row-scoped header cell only links a row header directly beside it:
                            // after one non-matching position the scan stops.
                            if (cellInfo.Header && (cellInfo.Scope == "Row" || cellInfo.Scope == "Both"))
                                break;
                        }
                    }

                    // Same search upwards in each column the cell spans, for Column or Both scope;
                    // its IDs are appended after the row-header IDs.
                    for (int lCol = col - cellInfo.ColSpan + 1; lCol <= col; lCol++)
                    {
                        for (int upRow = cellInfo.Row - 1; upRow >= 1; upRow--)
                        {
                            PPUtility.PPCell upperCellInfo = _PPTable[upRow, lCol];
                            if (upperCellInfo.CellID == cellInfo.CellID)
                                continue;

                            if (upperCellInfo.Header)
                            {
                                if (upperCellInfo.Scope == "Column" || upperCellInfo.Scope == "Both")
                                {
                                    headerCells = (headerCells == "" ? upperCellInfo.CellID : headerCells + "," + upperCellInfo.CellID);
                                    break;
                                }
                            }

                            // Likewise, a Column-scoped header checks only the single position
                            // above it.
                            if (cellInfo.Header && (cellInfo.Scope == "Column" || cellInfo.Scope == "Both"))
                                break;                            
                        }
                    }
                    // Replaces any earlier value. Example: with row 1 as Column-scoped headers and
                    // column 1 as Row-scoped headers, cell (3,3) gets the IDs of (3,1) then (1,3),
                    // comma-joined.
                    cellInfo.LinkedHeaders = headerCells;
                    cellInfo.XmlNode.SetXMLAttributeValue(Tags.linkedHeaders, cellInfo.LinkedHeaders);
                }
            }
        }

        /// <summary>
        /// Creates one cell's XML element under rowXmlNode after settling its Header and Scope from
        /// the table type, then tags the cell's shape with this table as its parent. groupId is
        /// written as tableId only for non-text-matrix tables, and only when given.
        /// </summary>
        public bool GenerateTagsForCell(XmlNode rowXmlNode, PPUtility.PPCell cellInfo, string groupId = null)
        {            
            int dataTableType = _PPTable.TableType;

            switch (dataTableType)
            {
                // Text-matrix cells never become headers or captions.
                case PPUtility.DataTableType.TEXT_MATRIX:
                    cellInfo.Header = false;
                    cellInfo.Caption = false;
                    break;
                case PPUtility.DataTableType.TABULAR_MATRIX: 
                    // Only the first HeaderRows rows are headers, all with Column scope; other
                    // cells keep their existing Scope.
                    if(cellInfo.Row <= _PPTable.HeaderRows)
                    {
                        cellInfo.Header = true;
                        cellInfo.Scope = "Column";
                    }                    
                    else
                        cellInfo.Header = false;

                    break;
                case PPUtility.DataTableType.TABULAR_WO_SUMMARY:
                    // Both header rows and header columns make a cell a header, and corner cells
                    // count as Column scope. Example: with 1 header row and 1 header column, (1,1)
                    // and (1,3) are Column, (3,1) is Row, and (3,3) is not a header and keeps its
                    // Scope.
                    cellInfo.Header = cellInfo.Col <= _PPTable.HeaderColumns || cellInfo.Row <= _PPTable.HeaderRows;
                    if (cellInfo.Col <= _PPTable.HeaderColumns && cellInfo.Row <= _PPTable.HeaderRows)                    
                        cellInfo.Scope = "Column";                        
                    else if (cellInfo.Col <= _PPTable.HeaderColumns)
                        cellInfo.Scope = "Row";
                    else if (cellInfo.Row <= _PPTable.HeaderRows)
                        cellInfo.Scope = "Column";
                    break;
                // Data tables keep the Header, Caption and Scope already on the PPCell.
                case PPUtility.DataTableType.DATA_TABLE:
                    break;
            }
            // Element name is P for text-matrix cells; otherwise Caption takes precedence over TH,
            // then TD.
            XmlNode cellNode = ((XmlDocument)_tagsDoc).CreateNode(XmlNodeType.Element, _PPTable.TableType == PPUtility.DataTableType.TEXT_MATRIX ? "P" :
                                    cellInfo.Caption ? "Caption" : cellInfo.Header ? "TH" : "TD", "");

            // Stored so GenerateLinkHeadersInfo can later set linkedHeaders on this node.
            cellInfo.XmlNode = cellNode;
            // The cell's oid comes from its own shape's ID, not from the table's.
            string shapeID = "wdTextFrameStory" + PPUtility.GetShapeID(ParentSlide, cellInfo.PPCELL.Shape, GrandParentShape);
            rowXmlNode.AppendChild(cellNode);
            cellNode.SetXMLAttributeValue(Tags.uid, UniqueId);
            cellNode.SetXMLAttributeValue(Tags.row, cellInfo.Row.ToString());
            cellNode.SetXMLAttributeValue(Tags.enabled, "0");
            cellNode.SetXMLAttributeValue(Tags.col, cellInfo.Col.ToString());
            cellNode.SetXMLAttributeValue(Tags.cursor, "1");
            cellNode.SetXMLAttributeValue(Tags.exclude, cellInfo.Exclude ? "yes" : "no");
            // Writes whatever list the cell holds now; for tabular and data tables
            // GenerateLinkHeadersInfo rewrites it afterwards.
            cellNode.SetXMLAttributeValue(Tags.linkedHeaders, cellInfo.LinkedHeaders);
            cellNode.SetXMLAttributeValue(Tags.cellId, cellInfo.CellID);
            cellNode.SetXMLAttributeValue(Tags.oid, shapeID);
            // Text-matrix cells are excluded whatever cellInfo.Exclude says, overwriting the
            // exclude value set above.
            if (dataTableType == PPUtility.DataTableType.TEXT_MATRIX)
            {
                cellNode.SetXMLAttributeValue(Tags.progressmatrix, "yes");
                cellNode.SetXMLAttributeValue(Tags.exclude, "yes");
            }
            else if (groupId != null)
                cellNode.SetXMLAttributeValue(Tags.tableId, groupId);

            // Cell bounds use default number formatting, unlike the table node's two-decimal
            // values.
            cellNode.SetXMLAttributeValue(Tags.xleft, cellInfo.BBOX.Left.ToString());
            cellNode.SetXMLAttributeValue(Tags.ytop, cellInfo.BBOX.Top.ToString());
            cellNode.SetXMLAttributeValue(Tags.xright, cellInfo.BBOX.Right.ToString());
            cellNode.SetXMLAttributeValue(Tags.ybottom, cellInfo.BBOX.Bottom.ToString());
            cellNode.SetXMLAttributeValue(Tags.texttype, "Inline");
            cellNode.SetXMLAttributeValue(Tags.page, PageNumber.ToString());
            // Speak text is written only for table types numbered above TEXT_MATRIX and only when
            // the table has speak text. Column-scoped header cells are left without it.
            if (_PPTable.TableType > PPUtility.DataTableType.TEXT_MATRIX && _PPTable.HasSpeakText)
            {
                if (cellInfo.Header == false || !cellInfo.Scope.Equals("Column"))
                    cellNode.SetXMLAttributeValue(Tags.speaktext, XMLUtilities.Encode(cellInfo.SpeakText));
            }
            cellNode.SetXMLAttributeValue(Tags.colspan, cellInfo.ColSpan.ToString());
            cellNode.SetXMLAttributeValue(Tags.rowspan, cellInfo.RowSpan.ToString());
            cellNode.SetXMLAttributeValue(Tags.scope, cellInfo.Scope);
            cellNode.SetXMLAttributeValue(Tags.xmlcursor, "99999");            
            
            new TGShape(this, cellInfo.PPCELL.Shape).Tag();                        
            return true;
        }
    }    
}
