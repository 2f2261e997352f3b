/*
 * Holds the left and right operands of a combining region node and renders their combination.
 * CreateRegion acts only when both operands are leaves holding a rectangle or a path. It builds a
 * System.Drawing.Region from the left operand and combines it with the right using the operation
 * that matches the node type. It then breaks the result into scan rectangles and emits each one as
 * a rectangle through the graphics state. When either operand is itself a combining node, nothing
 * is emitted.
 */
using System;
using System.Linq;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusRegionNodeChildNodes : EmBaseObject
    {
        public UInt32 NodeCount
        {
            get
            {
                EmfPlusRegionNode left = this["Left"] as EmfPlusRegionNode;
                EmfPlusRegionNode right = this["Right"] as EmfPlusRegionNode;

                // Sums the descendants of both operands. The parent node adds its own 1 to this
                // total.
                uint count = left.NodeCount + right.NodeCount; // Don't include our node.
                
                return count;
            }
        }
        public EmfPlusRegionNodeChildNodes(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            // The left operand is read before the right because that is their order in the stream.
            // Swapping these two lines would swap the operands.
            this["Left"] = new EmfPlusRegionNode(this, "Left");
            this["Right"] = new EmfPlusRegionNode(this, "Right");
        }

        /// <summary>
        /// For example, take a left rectangle (0, 0, 10, 10) and a right rectangle (5, 0, 10, 10)
        /// with And. The intersection gives one scan rectangle, and Rectangle is called with 5, 0,
        /// 10, 10. The method always returns true.
        /// </summary>
        public bool CreateRegion(enRegionNodeDataType type)
        {
            EmfPlusRegionNode leftNode = this["Left"] as EmfPlusRegionNode;
            EmfPlusRegionNode rightNode = this["Right"] as EmfPlusRegionNode;

            EmfPlusRectF rectLeft = leftNode["RegionNodeData"] as EmfPlusRectF;
            EmfPlusRectF rectRight = rightNode["RegionNodeData"] as EmfPlusRectF;

            EmfPlusPath pathLeft = leftNode["RegionNodeData"] as EmfPlusPath;
            EmfPlusPath pathRight = rightNode["RegionNodeData"] as EmfPlusPath;

            if ((rectLeft != null) || (pathLeft != null))
            {
                if ((rectRight != null) || (pathRight != null))
                {
                    System.Drawing.Region region = null;

                    if (rectLeft != null)
                    {
                        region = new System.Drawing.Region(new System.Drawing.RectangleF(rectLeft.X1, rectLeft.Y1, rectLeft.Width, rectLeft.Height));
                    }
                    else
                    {
                        region = new System.Drawing.Region(pathLeft.GraphicsPath);
                    }

                    region.GetRegionData();

                    // The type maps to a System.Drawing operation: And to Intersect, Complement to
                    // Complement (the part of the right operand outside the left), Exclude to
                    // Exclude (the left operand minus the right), Or to Union, and Xor to Xor.
                    switch (type)
                    {
                        case enRegionNodeDataType.RegionNodeDataTypeAnd:
                            if (rectRight != null)
                            {
                                region.Intersect(new System.Drawing.RectangleF(rectRight.X1, rectRight.Y1, rectRight.Width, rectRight.Height));
                            }
                            else
                            {
                                region.Intersect(pathRight.GraphicsPath);
                            }
                            break;
                        case enRegionNodeDataType.RegionNodeDataTypeComplement:
                            if (rectRight != null)
                            {
                                region.Complement(new System.Drawing.RectangleF(rectRight.X1, rectRight.Y1, rectRight.Width, rectRight.Height));
                            }
                            else
                            {
                                region.Complement(pathRight.GraphicsPath);
                            }
                            break;
                        case enRegionNodeDataType.RegionNodeDataTypeExclude:
                            if (rectRight != null)
                            {
                                region.Exclude(new System.Drawing.RectangleF(rectRight.X1, rectRight.Y1, rectRight.Width, rectRight.Height));
                            }
                            else
                            {
                                region.Exclude(pathRight.GraphicsPath);
                            }
                            break;
                        case enRegionNodeDataType.RegionNodeDataTypeOr:
                            if (rectRight != null)
                            {
                                region.Union(new System.Drawing.RectangleF(rectRight.X1, rectRight.Y1, rectRight.Width, rectRight.Height));
                            }
                            else
                            {
                                region.Union(pathRight.GraphicsPath);
                            }
                            break;
                        case enRegionNodeDataType.RegionNodeDataTypeXor:
                            if (rectRight != null)
                            {
                                region.Xor(new System.Drawing.RectangleF(rectRight.X1, rectRight.Y1, rectRight.Width, rectRight.Height));
                            }
                            else
                            {
                                region.Xor(pathRight.GraphicsPath);
                            }
                            break;
                    }

                    // With the identity matrix, the scans come back in the region's own
                    // coordinates without any extra transform.
                    System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f);

                    System.Drawing.RectangleF[] rectFs = region.GetRegionScans(m);
                    
                    GSObject.SetRGBColorStroke(255, 0, 0); // I'm using this to show up the clip region, this should be an unstroked path for a clip region.

                    if (rectFs != null)
                    {
                        System.Drawing.RectangleF rectF;
                        rectF = new System.Drawing.RectangleF();

                        for (int i = 0; i < rectFs.Length; i++)
                        {
                            rectF = rectFs[i];
                            // The rectangle is passed as corner coordinates: left, top, right
                            // (left + width) and bottom (top + height).
                            GSObject.Rectangle(rectF.Left, rectF.Top, rectF.Left + rectF.Width, rectF.Top + rectF.Height);
                        }
                    }
                }
            }

            return true;
        }
    }
}
