/*
 * Reads an EMF+ DrawImagePoints record and draws the image it refers to into the PDF output. The
 * constructor decodes the flag bits and fields into named attributes on the record, choosing
 * relative, integer or float point readers from the flags. At output time, WritePDF sends sub-EMF
 * processing to WritePDF1New and all other records to WritePDF1; WritePDF2 and WritePDF3 are
 * alternative placement routines. Each writer looks up the image and image-attributes objects in
 * GSObject, builds an axis-aligned destination box from the three points and maps it through the
 * graphics state. WritePDF1, WritePDF1New and WritePDF3 skip drawing when IsInsideFormTag reports
 * the box, and otherwise draw between StartTagAt and EndTag.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser.EmfObjects;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Attributes are stored by name through the record's indexer, so the writers read back
    /// "ObjectID", "ImageAttributesID", "SrcRect" and "Point1" to "Point3" under exactly the names
    /// the constructor uses.
    /// </summary>
    internal class EmfPlusDrawImagePoints : EmRecord
    {
        /// <summary>
        /// Fields are read in stream order, so the Get calls and point constructors must follow the
        /// record layout: attributes id, source unit, source rectangle, count, then three points.
        /// </summary>
        public EmfPlusDrawImagePoints( EMFXmlWriter parent )
            : base( parent )
        {
            // Bit 14 is C, bit 13 is E and bit 11 is P; each is stored as a bool attribute.
            bool C = EMFXmlWriter.GetBits3( Flags, 14, 1 ) == 1;
            this["C"] = C;
            bool E = EMFXmlWriter.GetBits3( Flags, 13, 1 ) == 1;
            this["E"] = E;
            bool P = EMFXmlWriter.GetBits3( Flags, 11, 1 ) == 1;
            this["P"] = P;
            // The low 8 bits of Flags hold the id of the image object that the writers look up in
            // GSObject.
            byte objectID = (byte)EMFXmlWriter.GetBits3( Flags, 0, 8 );
            this["ObjectID"] = objectID;
            this["ImageAttributesID"] = GetUINT32();
            this["SrcUnit"] = (enUnitType)GetInt32();
            this["SrcRect"] = new EmfPlusRectF( this, "SrcRect" );
            // Count is stored, but exactly three points are read whatever its value.
            uint count = this.GetUINT32();
            this["Count"] = count;
            // P is tested before C, so when both bits are set the points are read as relative
            // points.
            if( P )
            {
                this["Point1"] = new EmfPlusPointR( this, "Point1" );
                this["Point2"] = new EmfPlusPointR( this, "Point2" );
                this["Point3"] = new EmfPlusPointR( this, "Point3" );
            }
            else if( C )
            {
                this["Point1"] = new EmfPlusPoint( this, "Point1" );
                this["Point2"] = new EmfPlusPoint( this, "Point2" );
                this["Point3"] = new EmfPlusPoint( this, "Point3" );
            }
            else
            {
                this["Point1"] = new EmfPlusPointF( this, "Point1" );
                this["Point2"] = new EmfPlusPointF( this, "Point2" );
                this["Point3"] = new EmfPlusPointF( this, "Point3" );
            }
        }

        /// <summary>
        /// Euclidean distance; for example, (0,0) and (3,4) give 5.
        /// </summary>
        public static double GetDistanceBetweenPoints( PointF p, PointF q )
        {
            double dx = p.X - q.X;
            double dy = p.Y - q.Y;

            return Math.Sqrt( dx * dx + dy * dy );
        }

        /// <summary>
        /// Places the image with a rotation and scale taken from the CTM, not from the size of the
        /// destination box. Returns false when ObjectID does not name an EmfPlusImage, and throws
        /// NotImplementedException for any other point type.
        /// </summary>
        protected bool WritePDF2()
        {
            EmfPlusImage image = GSObject.GetMetaObject( (uint)GetUINT32Attribute( "ObjectID" ), true ) as EmfPlusImage;
            if( image == null )
                return false;

            float x1, y1, x2, y2;

            // Destination corner points
            if( this["Point1"] is EmfPlusPoint )
            {
                // x and y come from Point1, the second x from Point2 and the second y from Point3,
                // so the three points are reduced to an axis-aligned box and any skew is lost.
                x1 = ( this["Point1"] as EmfPlusPoint).X;
                y1 = ( this["Point1"] as EmfPlusPoint).Y;
                x2 = ( this["Point2"] as EmfPlusPoint ).X;
                y2 = ( this["Point3"] as EmfPlusPoint ).Y;
            }
            else if( this["Point1"] is EmfPlusPointF )
            {
                x1 = ( this["Point1"] as EmfPlusPointF ).X;
                y1 = ( this["Point1"] as EmfPlusPointF ).Y;
                x2 = ( this["Point2"] as EmfPlusPointF ).X;
                y2 = ( this["Point3"] as EmfPlusPointF ).Y;
            }
            else
                throw new NotImplementedException();


            // Sorts the corners so that x1 <= x2 and y1 <= y2; for example, x1 = 50 and x2 = 10
            // become 10 and 50.
            float l = Math.Max( x1, x2 );
            x1 = Math.Min( x1, x2 );
            x2 = l;
            float b = Math.Max( y1, y2 );
            y1 = Math.Min( y1, y2 );
            y2 = b;


            // The attributes are written before the image is added, so anything they emit comes
            // ahead of the image in the output.
            EmfPlusImageAttribute imageAttribute = GSObject.GetMetaObject( (uint)GetUINT32Attribute( "ImageAttributesID" ), true ) as EmfPlusImageAttribute;
            if( imageAttribute != null )
                imageAttribute.WriteImageAttributesToPDF();

            // Source image rectangle
            EmfPlusRectF srcRect = (EmfPlusRectF)this["SrcRect"];
            // The source rectangle is sorted the same way, so a rectangle stored with reversed
            // corners still has a positive width and height.
            float sx1 = Math.Min( ( srcRect.X1 ), ( srcRect.X2 ) );
            float sy1 = Math.Min( srcRect.Y1, srcRect.Y2 );
            float sx2 = Math.Max( srcRect.X1, srcRect.X2 );
            float sy2 = Math.Max( srcRect.Y1, srcRect.Y2 );

            iTextSharp.text.Rectangle srcRect2 = new iTextSharp.text.Rectangle( sx1, sy1, sx2, sy2 );
            // The template covers only the sorted source rectangle, and w and h are its size in
            // source units.
            PdfTemplate imgTemplate = image.GetImageTemplate( srcRect2 );
            float w = srcRect2.Width;
            float h = srcRect2.Height;

            Matrix destPoint1 = new Matrix( x1, y1 );
            Matrix destPoint2 = new Matrix( x2, y2 );
            Matrix ctm = GSObject.CTM;
            Matrix totalMatrix = new Matrix( 0, 0 );
            Matrix totalMatrix2 = new Matrix( 0, 100 );

            // Mapping the origin and (0,100) through the CTM gives a vector: its direction sets
            // the rotation and its length divided by 100 sets the scale. With an identity CTM the
            // vector is (0,100), so angle is pi/2 and scale is 1.
            totalMatrix = totalMatrix * GSObject.CTM;
            totalMatrix2 = totalMatrix2 * GSObject.CTM;

            float dX1 = totalMatrix[0];
            float dY1 = totalMatrix[1];

            float dX2 = totalMatrix2[0];
            float dY2 = totalMatrix2[1];

            double angle = Math.Atan2( ( dY2 - dY1 ), ( dX2 - dX1 ) );
            float width = Math.Abs( x2 - x1 );
            float height = Math.Abs( y2 - y1 );

            float scale = (float)GetDistanceBetweenPoints( new PointF( dX1, dY1 ), new PointF( dX2, dY2 ) ) / 100;

            float cos = (float)Math.Cos( angle );
            float sin = (float)Math.Sin( angle );

            // Read left to right, the factors rotate the image and shift it by half the scaled
            // source size, then scale it and move it to the mapped origin, then convert device
            // units to points at 72 per LogicalDpi (0.75 at 96 dpi).
            Matrix aMatrix = new Matrix( cos, sin, -sin, cos, w * scale / 2, h * scale / 2 ) * new Matrix( scale, 0, 0, scale, dX1, dY1 ) *
                new Matrix( 72f / GSObject.LogicalDpiX, 0, 0, 72f / GSObject.LogicalDpiY, 0, 0 );

            // The six matrix entries are passed as a, b, c, d, e, f for the template placement.
            Parent.OW.AddTemplate( imgTemplate, aMatrix[0], aMatrix[1], aMatrix[2], aMatrix[3], aMatrix[4], aMatrix[5] );

            return true;
        }

        /// <summary>
        /// Default writer. It maps the destination box through GSObject and either places the image
        /// straight into the box when the CTM has no rotation or scale, or places it through a full
        /// matrix built on VCTM. Returns false only when the image object is missing; a drawn or
        /// skipped image returns true.
        /// </summary>
        protected bool WritePDF1()
        {
            EmfPlusImage image = GSObject.GetMetaObject( (uint)GetUINT32Attribute( "ObjectID" ), true ) as EmfPlusImage;
            if( image == null )
                return false;

            float x1, y1, x2, y2;

            // Destination corner points
            if( this["Point1"] is EmfPlusPoint )
            {
                x1 = ( this["Point1"] as EmfPlusPoint ).X;
                y1 = ( this["Point1"] as EmfPlusPoint ).Y;
                x2 = ( this["Point2"] as EmfPlusPoint ).X;
                y2 = ( this["Point3"] as EmfPlusPoint ).Y;
            }
            else if( this["Point1"] is EmfPlusPointF )
            {
                x1 = ( this["Point1"] as EmfPlusPointF ).X;
                y1 = ( this["Point1"] as EmfPlusPointF ).Y;
                x2 = ( this["Point2"] as EmfPlusPointF ).X;
                y2 = ( this["Point3"] as EmfPlusPointF ).Y;
            }
            else
                throw new NotImplementedException();


            float leftx = Math.Max( x1, x2 );
            x1 = Math.Min( x1, x2 );
            x2 = leftx;
            float b = Math.Max( y1, y2 );
            y1 = Math.Min( y1, y2 );
            y2 = b;

            // w, h, ix and iy stay in record units. x1 to y2 are overwritten by Transform further
            // down, so these copies are what feed the full-matrix path.
            float w = x2 - x1;
            float h = y2 - y1;
            float ix = x1;
            float iy = y1;

            EmfPlusImageAttribute imageAttribute = GSObject.GetMetaObject( (uint)GetUINT32Attribute( "ImageAttributesID" ), true ) as EmfPlusImageAttribute;
            if( imageAttribute != null )
                imageAttribute.WriteImageAttributesToPDF();

            // Source image rectangle
            EmfPlusRectF srcRect = (EmfPlusRectF)this["SrcRect"];
            float sx1 = Math.Min( srcRect.X1, srcRect.X2 );
            float sy1 = Math.Min( srcRect.Y1, srcRect.Y2 );
            float sx2 = Math.Max( srcRect.X1, srcRect.X2 );
            float sy2 = Math.Max( srcRect.Y1, srcRect.Y2 );

            iTextSharp.text.Rectangle srcRect2 = new iTextSharp.text.Rectangle( sx1, sy1, sx2, sy2 );
            float scaleX = sx2 - sx1;
            float scaleY = sy2 - sy1;

            // srcNormTm moves the source corner (sx1, sy2) to the origin, and destNormTm scales
            // source units to the destination size at (x1, y1); a source 200 wide in a box 100
            // wide gives 0.5.
            Matrix srcNormTm = new Matrix( 1, 0, 0, 1, -sx1, -sy2 );
            Matrix destNormTm = new Matrix( w / ( scaleX ), 0, 0, h / ( scaleY ), x1, y1 );

            Matrix imgTM = srcNormTm * destNormTm;

            enImageDataType imageTypeId = (enImageDataType)image.GetInt32Attribute( "TypeID" );
            object imgTemplate = null;

            try
            {
                // A bitmap becomes an iTextSharp Image through GetPDFImage, and any other type
                // becomes a PdfTemplate; that choice later selects AddImage or AddTemplate. Any
                // exception is swallowed and leaves imgTemplate null.
                if( imageTypeId != enImageDataType.ImageDataTypeBitmap )
                    imgTemplate = image.GetImageTemplate( srcRect2 );
                else
                    imgTemplate = image.GetPDFImage( srcRect2 );
            }
            catch( Exception )
            {

            }

            // From here on, x1 to y2 are in GSObject's output space. The tag y is measured from
            // the top of the page: a page height of 792 and y1 of 100 give y = 692.
            GSObject.Transform( ref x1, ref y1 );
            GSObject.Transform( ref x2, ref y2 );

            float width = x2 - x1;
            float height = Math.Abs( y2 - y1 );

            float x = x1;
            float wx = x1 + width;

            float y = PDF.writer.PageSize.Height - y1;
            float wy = y + height;

            // If the box lies inside a form tag, nothing is drawn and no tag is opened, yet the
            // method reports success.
            if( PDF.IsInsideFormTag( x, y, wx, wy ) )
                return true;
            float tagX1 = x, tagY1 = y, tagX2 = wx, tagY2 = wy;

            // AddImage draws into a unit square, so a bitmap is first scaled to its own Width and
            // Height; a template already has its own size, so 1 is used.
            float elWidth = imageTypeId == enImageDataType.ImageDataTypeBitmap ? ( imgTemplate as iTextSharp.text.Image ).Width : 1;
            float elHeight = imageTypeId == enImageDataType.ImageDataTypeBitmap ? ( imgTemplate as iTextSharp.text.Image ).Height : 1;

            // Read left to right, the first three factors flip the image vertically within height
            // h (with h = 10, y = 0 becomes 10 and y = 10 becomes 0). The image is then moved to
            // (ix, iy), passed through VCTM, and flipped again onto the page, offset by
            // RectanglePositionX, RectanglePositionY and PAGEHEIGHT.
            Matrix imgTotalMatrix = new Matrix( elWidth, 0, 0, elHeight, 0, -h / 2 ) * new Matrix( 1, 0, 0, -1, 0, 0 ) * new Matrix( 1, 0, 0, 1, 0, h / 2 ) * new Matrix( 1, 0, 0, 1, ix, iy ) *
                GSObject.VCTM * new Matrix( 1, 0, 0, -1, RectanglePositionX, RectanglePositionY + GSObject.PAGEHEIGHT );

            // The second test accepts any CTM whose linear part is the identity, that is, a pure
            // translation, and so it also covers the first test; only then is the simple box
            // placement used.
            if( GSObject.CTM.Equals( new Matrix( 1, 0, 0, 1, 0, 0 ) ) || ( GSObject.CTM[0] == 1 && GSObject.CTM[1] == 0 && GSObject.CTM[2] == 0 && GSObject.CTM[3] == 1 ) )
            {
                PDF.StartTagAt( tagX1, tagY1, tagX2, tagY2, false, false );
                if( imageTypeId == enImageDataType.ImageDataTypeBitmap )
                {
                    // The unit square is stretched to width by height, with its lower-left corner
                    // at (x1, y1 - height).
                    Parent.OW.AddImage( imgTemplate as iTextSharp.text.Image, width, 0, 0, height, x1, y1 - height );
                }
                else
                {
                    // Dividing by the source rectangle size scales the template to the box; a
                    // source 200 wide in a box 100 wide gives 0.5.
                    Parent.OW.AddTemplate( imgTemplate as PdfTemplate, width / srcRect2.Width, 0, 0, height / srcRect2.Height, x1, y1 - height );
                }
            }
            else
            {
                // The tag box is derived from the matrix: the translation gives the corner,
                // entries 0 and 3 give the extent, and y is measured down from PAGEHEIGHT.
                x = imgTotalMatrix[4] + 0;
                wx = imgTotalMatrix[4] + imgTotalMatrix[0] + 0;
                y = GSObject.PAGEHEIGHT - imgTotalMatrix[5] - imgTotalMatrix[3] + 0;
                wy = GSObject.PAGEHEIGHT - imgTotalMatrix[5] + 0;
                tagX1 = x;
                tagY1 = y;
                tagX2 = wx;
                tagY2 = wy;
                PDF.StartTagAt( tagX1, tagY1, tagX2, tagY2, false, false );
                if( imageTypeId == enImageDataType.ImageDataTypeBitmap )
                {
                    Parent.OW.AddImage( imgTemplate as iTextSharp.text.Image, imgTotalMatrix[0], imgTotalMatrix[1], imgTotalMatrix[2], imgTotalMatrix[3], imgTotalMatrix[4], imgTotalMatrix[5] );
                }
                else
                {
                    Parent.OW.AddTemplate( imgTemplate as PdfTemplate, imgTotalMatrix[0], imgTotalMatrix[1], imgTotalMatrix[2], imgTotalMatrix[3], imgTotalMatrix[4], imgTotalMatrix[5] );
                }
            }
            PDF.EndTag();
            return true;
        }

        /// <summary>
        /// Draws the template scaled into the transformed destination box, keeping the source
        /// aspect ratio when it differs strongly from the box's. Drawing goes to Parent.CB whenever
        /// that differs from OW.DirectContent.
        /// </summary>
        protected bool WritePDF3()
        {
            EmfPlusImage image = GSObject.GetMetaObject( (uint)GetUINT32Attribute( "ObjectID" ), true ) as EmfPlusImage;
            if( image == null )
                return false;

            float x1, y1, x2, y2;

            // Destination corner points
            if( this["Point1"] is EmfPlusPoint )
            {
                x1 = ( this["Point1"] as EmfPlusPoint ).X;
                y1 = ( this["Point1"] as EmfPlusPoint ).Y;
                x2 = ( this["Point2"] as EmfPlusPoint ).X;
                y2 = ( this["Point3"] as EmfPlusPoint ).Y;
            }
            else if( this["Point1"] is EmfPlusPointF )
            {
                x1 = ( this["Point1"] as EmfPlusPointF ).X;
                y1 = ( this["Point1"] as EmfPlusPointF ).Y;
                x2 = ( this["Point2"] as EmfPlusPointF ).X;
                y2 = ( this["Point3"] as EmfPlusPointF ).Y;
            }
            else
                throw new NotImplementedException();


            float l = Math.Max( x1, x2 );
            x1 = Math.Min( x1, x2 );
            x2 = l;
            float b = Math.Max( y1, y2 );
            y1 = Math.Min( y1, y2 );
            y2 = b;


            EmfPlusImageAttribute imageAttribute = GSObject.GetMetaObject( (uint)GetUINT32Attribute( "ImageAttributesID" ), true ) as EmfPlusImageAttribute;
            if( imageAttribute != null )
                imageAttribute.WriteImageAttributesToPDF();

            // Source image rectangle
            EmfPlusRectF srcRect = (EmfPlusRectF)this["SrcRect"];
            float sx1 = Math.Min( srcRect.X1, srcRect.X2 );
            float sy1 = Math.Min( srcRect.Y1, srcRect.Y2 );
            float sx2 = Math.Max( srcRect.X1, srcRect.X2 );
            float sy2 = Math.Max( srcRect.Y1, srcRect.Y2 );

            iTextSharp.text.Rectangle srcRect2 = new iTextSharp.text.Rectangle( sx1, sy1, sx2, sy2 );
            PdfTemplate imgTemplate = image.GetImageTemplate( srcRect2 );
            float w = srcRect2.Width;
            float h = srcRect2.Height;

            GSObject.Transform( ref x1, ref y1 );
            GSObject.Transform( ref x2, ref y2 );

            float width = x2 - x1;
            float height = Math.Abs( y2 - y1 );

            float x = x1;
            // w * (width / w) reduces to width, so the tag box is simply the transformed
            // destination box.
            float wx = x + w * ( width / w );

            float y = PDF.writer.PageSize.Height - y1;
            float wy = y + h * ( height / h );

            if( PDF.IsInsideFormTag( x, y, wx, wy ) )
                return true;
            PDF.StartTagAt( x, y, wx, wy, false, false );

            // Both aspect ratios are rounded to one decimal, and only a difference above 2
            // switches to uniform scaling. For example, a 400x100 source (4.0) in a 100x100 box
            // (1.0) differs by 3; w/width is 4 and h/height is 1, so both axes use width/w = 0.25
            // and the image is drawn 100x25.
            if( Math.Abs( Math.Round( (float)( w / h ), 1 ) - Math.Round( (float)( width / height ), 1 ) ) > 2 )
            {
                if( ( w / width ) > ( h / height ) )
                {
                    // Each placement goes to Parent.CB when it is a different object from
                    // OW.DirectContent, and to OW otherwise, with the same matrix either way.
                    if( Parent.CB != Parent.OW.DirectContent )
                        Parent.CB.AddTemplate( imgTemplate, width / w, 0, 0, width / w, x1, y1 - height );
                    else
                        Parent.OW.AddTemplate( imgTemplate, width / w, 0, 0, width / w, x1, y1 - height );
                }
                else
                {
                    if( Parent.CB != Parent.OW.DirectContent )
                        Parent.CB.AddTemplate( imgTemplate, height / h, 0, 0, height / h, x1, y1 - height );
                    else
                        Parent.OW.AddTemplate( imgTemplate, height / h, 0, 0, height / h, x1, y1 - height );
                }
            }
            else
            {
                // When the aspect ratios are close, each axis is scaled on its own, so the image
                // fills the box exactly.
                if( Parent.CB != Parent.OW.DirectContent )
                    Parent.CB.AddTemplate( imgTemplate, width / w, 0, 0, height / h, x1, y1 - height );
                else
                    Parent.OW.AddTemplate( imgTemplate, width / w, 0, 0, height / h, x1, y1 - height );
            }

            PDF.EndTag();

            return true;
        }

        /// <summary>
        /// Sub-EMF variant of WritePDF1. A metafile image with a non-zero source x is rasterized to
        /// a PNG inside a template, the simple path requires an exact identity CTM, and the tag box
        /// is ordered so that its smaller y comes first.
        /// </summary>
        protected bool WritePDF1New()
        {
            EmfPlusImage image = GSObject.GetMetaObject( (uint)GetUINT32Attribute( "ObjectID" ), true ) as EmfPlusImage;
            if( image == null )
                return false;

            float x1, y1, x2, y2;

            // Destination corner points
            if( this["Point1"] is EmfPlusPoint )
            {
                x1 = ( this["Point1"] as EmfPlusPoint ).X;
                y1 = ( this["Point1"] as EmfPlusPoint ).Y;
                x2 = ( this["Point2"] as EmfPlusPoint ).X;
                y2 = ( this["Point3"] as EmfPlusPoint ).Y;
            }
            else if( this["Point1"] is EmfPlusPointF )
            {
                x1 = ( this["Point1"] as EmfPlusPointF ).X;
                y1 = ( this["Point1"] as EmfPlusPointF ).Y;
                x2 = ( this["Point2"] as EmfPlusPointF ).X;
                y2 = ( this["Point3"] as EmfPlusPointF ).Y;
            }
            else
                throw new NotImplementedException();


            float leftx = Math.Max( x1, x2 );
            x1 = Math.Min( x1, x2 );
            x2 = leftx;
            float b = Math.Max( y1, y2 );
            y1 = Math.Min( y1, y2 );
            y2 = b;

            float w = x2 - x1;
            float h = y2 - y1;
            float ix = x1;
            float iy = y1;

            EmfPlusImageAttribute imageAttribute = GSObject.GetMetaObject( (uint)GetUINT32Attribute( "ImageAttributesID" ), true ) as EmfPlusImageAttribute;
            if( imageAttribute != null )
                imageAttribute.WriteImageAttributesToPDF();

            // Source image rectangle
            EmfPlusRectF srcRect = (EmfPlusRectF)this["SrcRect"];
            float sx1 = Math.Min( srcRect.X1, srcRect.X2 );
            float sy1 = Math.Min( srcRect.Y1, srcRect.Y2 );
            float sx2 = Math.Max( srcRect.X1, srcRect.X2 );
            float sy2 = Math.Max( srcRect.Y1, srcRect.Y2 );

            iTextSharp.text.Rectangle srcRect2 = new iTextSharp.text.Rectangle( sx1, sy1, sx2, sy2 );
            float scaleX = sx2 - sx1;
            float scaleY = sy2 - sy1;

            Matrix srcNormTm = new Matrix( 1, 0, 0, 1, -sx1, -sy2 );
            Matrix destNormTm = new Matrix( w / ( scaleX ), 0, 0, h / ( scaleY ), x1, y1 );

            Matrix imgTM = srcNormTm * destNormTm;

            enImageDataType imageTypeId = (enImageDataType)image.GetInt32Attribute( "TypeID" );
            object imgTemplate = null;

            bool metaRendered = false;

            try
            {
                if( imageTypeId != enImageDataType.ImageDataTypeBitmap )
                {
                    // Rasterizing is tried only when sx1 or sx2 is non-zero, the type is metafile,
                    // and a Metafile object is attached under "META".
                    if( ( sx1 != 0 || sx2 != 0 ) )
                    {
                        if( imageTypeId == enImageDataType.ImageDataTypeMetafile && image["Metafile"] != null && ( image["Metafile"] as EmfPlusMetafile )["META"] != null )
                        {
                            Metafile meta = ( image["Metafile"] as EmfPlusMetafile )["META"] as Metafile;

                            // The template is w by h record units in size; the later AddTemplate
                            // divides by w and h when metaRendered is set.
                            PdfTemplate metaTemplate = PDF.writer.DirectContent.CreateTemplate( w, h );
                            imgTemplate = metaTemplate;
                            // metaRendered is set before rasterizing, so an exception in this
                            // block, which is swallowed below, leaves imgTemplate as the empty
                            // template and skips GetImageTemplate.
                            metaRendered = true;

                            float mx1 = x1, my1 = y1, mx2 = x2, my2 = y2;
                            // Copies are transformed so that the pixel size follows the output
                            // size, while x1 to y2 stay in record units for now.
                            GSObject.Transform( ref mx1, ref my1 );
                            GSObject.Transform( ref mx2, ref my2 );

                            // Rasterize the metafile at 300 dpi, at most 8000 pixels per side
                            int pixelWidth = (int)Math.Ceiling( Math.Abs( mx2 - mx1 ) / 72f * 300f );
                            // Points are converted to pixels at 300 per 72, so a box 144 points
                            // wide becomes 600 pixels; Ceiling rounds any partial pixel up.
                            int pixelHeight = (int)Math.Ceiling( Math.Abs( my2 - my1 ) / 72f * 300f );
                            // An empty box still gets at least a 1-pixel bitmap, because Bitmap
                            // rejects a zero size.
                            if( pixelWidth < 1 )
                                pixelWidth = 1;
                            if( pixelHeight < 1 )
                                pixelHeight = 1;
                            if( pixelWidth > 8000 || pixelHeight > 8000 )
                            {
                                // Both sides shrink by the same factor, which keeps the aspect
                                // ratio; 16000 by 4000 pixels gives reduce = 0.5 and a result of
                                // 8000 by 2000.
                                float reduce = Math.Min( 8000f / pixelWidth, 8000f / pixelHeight );
                                pixelWidth = Math.Max( 1, (int)( pixelWidth * reduce ) );
                                pixelHeight = Math.Max( 1, (int)( pixelHeight * reduce ) );
                            }

                            using( Bitmap bitmap = new Bitmap( pixelWidth, pixelHeight ) )
                            {
                                using( Graphics graphics = Graphics.FromImage( bitmap ) )
                                {
                                    // The white fill is baked into the PNG, so transparent parts
                                    // of the metafile come out white.
                                    graphics.Clear( System.Drawing.Color.White );
                                    graphics.CompositingMode = CompositingMode.SourceOver;
                                    graphics.CompositingQuality = CompositingQuality.HighQuality;
                                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                                    graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                    graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                                    System.Drawing.Rectangle destRect = new System.Drawing.Rectangle( 0, 0, pixelWidth, pixelHeight );
                                    // The whole metafile, from (0,0) to its Width and Height, is
                                    // stretched over the bitmap; SrcRect does not crop this path.
                                    graphics.DrawImage( meta, destRect, 0, 0, meta.Width, meta.Height, GraphicsUnit.Pixel );
                                    using( MemoryStream stream = new MemoryStream() )
                                    {
                                        // SetResolution only records 300 dpi in the PNG; the size
                                        // on the page comes from the AddImage matrix.
                                        bitmap.SetResolution( 300f, 300f );
                                        bitmap.Save( stream, ImageFormat.Png );
                                        iTextSharp.text.Image pdfImage = iTextSharp.text.Image.GetInstance( stream.ToArray() );
                                        pdfImage.SetAbsolutePosition( 0, 0 );
                                        // The raster fills the whole w by h template from its
                                        // origin.
                                        metaTemplate.AddImage( pdfImage, w, 0, 0, h, 0, 0 );
                                    }
                                }
                            }
                        }
                    }

                    // Other non-bitmap types, and metafiles that were not rasterized, use the
                    // ordinary template built from the source rectangle.
                    if( !metaRendered )
                        imgTemplate = image.GetImageTemplate( srcRect2 );
                }
                else
                    imgTemplate = image.GetPDFImage( srcRect2 );
            }
            catch( Exception )
            {

            }

            GSObject.Transform( ref x1, ref y1 );
            GSObject.Transform( ref x2, ref y2 );

            float width = x2 - x1;
            float height = Math.Abs( y2 - y1 );

            float x = x1;
            float wx = x1 + width;

            float y = PDF.writer.PageSize.Height - y1;
            float wy = y + height;

            if( PDF.IsInsideFormTag( x, y, wx, wy ) )
                return true;
            float tagX1 = x, tagY1 = y, tagX2 = wx, tagY2 = wy;

            float elWidth = imageTypeId == enImageDataType.ImageDataTypeBitmap ? ( imgTemplate as iTextSharp.text.Image ).Width : 1;
            float elHeight = imageTypeId == enImageDataType.ImageDataTypeBitmap ? ( imgTemplate as iTextSharp.text.Image ).Height : 1;

            Matrix imgTotalMatrix = new Matrix( elWidth, 0, 0, elHeight, 0, -h / 2 ) * new Matrix( 1, 0, 0, -1, 0, 0 ) * new Matrix( 1, 0, 0, 1, 0, h / 2 ) * new Matrix( 1, 0, 0, 1, ix, iy ) *
                GSObject.VCTM * new Matrix( 1, 0, 0, -1, RectanglePositionX, RectanglePositionY + GSObject.PAGEHEIGHT );

            // The second clause begins with false and so never holds; only an exact identity CTM
            // takes the simple placement.
            if( GSObject.CTM.Equals( new Matrix( 1, 0, 0, 1, 0, 0 ) ) || ( false && GSObject.CTM[0] <= 1 && GSObject.CTM[1] == 0 && GSObject.CTM[2] == 0 && GSObject.CTM[3] <= 1 ) )
            {
                if( imageTypeId == enImageDataType.ImageDataTypeBitmap )
                {
                    // The tag corners are passed as (x1, y2, x2, y1), the reverse y order of
                    // WritePDF1.
                    PDF.StartTagAt( x1, y2, x2, y1, false, false );
                    Parent.OW.AddImage( imgTemplate as iTextSharp.text.Image, width, 0, 0, height, x1, y1 - height );
                }
                else
                {
                    float inWidth, inHeight;
                    if( imageTypeId == enImageDataType.ImageDataTypeMetafile )
                    {
                        PDF.StartTagAt( x1, y2, x2, y1, false, false );
                    }
                    else
                    {
                        // For non-metafile templates, the tag y is scaled by height over source
                        // height; height 50, source height 100 and y1 = 400 give a tag running
                        // from 200 to 150.
                        float ym = height / srcRect2.Height;
                        float xm = width / srcRect2.Width;
                        PDF.StartTagAt( x1, ym * y1, x2, ym * y1 - height, false, false );
                    }
                    // A rasterized template is w by h, otherwise the template has the source size;
                    // dividing by that fits either one to width by height.
                    inWidth = metaRendered ? w : srcRect2.Width;
                    inHeight = metaRendered ? h : srcRect2.Height;
                    Parent.OW.AddTemplate( imgTemplate as PdfTemplate, width / inWidth, 0, 0, height / inHeight, x1, y1 - height );
                }
            }
            else
            {
                x = imgTotalMatrix[4] + 0;
                y = imgTotalMatrix[5];

                // When entries 0 and 3 vanish against the translation, as in a quarter turn where
                // the scale sits in entries 1 and 2, the extent is taken from the off-diagonal
                // entries instead.
                if( ( imgTotalMatrix[0] + imgTotalMatrix[4] == imgTotalMatrix[4] ) && ( imgTotalMatrix[5] + imgTotalMatrix[3] == imgTotalMatrix[5] ) )
                {
                    wx = imgTotalMatrix[4] + imgTotalMatrix[2] + 0;
                    wy = imgTotalMatrix[5] + imgTotalMatrix[1];
                }
                else
                {
                    wx = imgTotalMatrix[4] + imgTotalMatrix[0] + 0;
                    wy = imgTotalMatrix[5] + imgTotalMatrix[3];
                }

                tagX1 = x;
                tagY1 = y;
                tagX2 = wx;
                tagY2 = wy;
                // StartTagAt always receives the smaller y first, so a flipped matrix with a
                // negative extent still gives an ordered box.
                if( wy > y )
                    PDF.StartTagAt( tagX1, tagY1, tagX2, tagY2, false, false );
                else
                    PDF.StartTagAt( tagX1, wy, tagX2, y, false, false );
                if( imageTypeId == enImageDataType.ImageDataTypeBitmap )
                {
                    Parent.OW.AddImage( imgTemplate as iTextSharp.text.Image, imgTotalMatrix[0], imgTotalMatrix[1], imgTotalMatrix[2], imgTotalMatrix[3], imgTotalMatrix[4], imgTotalMatrix[5] );
                }
                else
                {
                    Parent.OW.AddTemplate( imgTemplate as PdfTemplate, imgTotalMatrix[0], imgTotalMatrix[1], imgTotalMatrix[2], imgTotalMatrix[3], imgTotalMatrix[4], imgTotalMatrix[5] );
                }
            }
            PDF.EndTag();
            return true;
        }

        /// <summary>
        /// SubEMFProcessing selects the rasterizing variant; both variants return false only when
        /// the image object is missing.
        /// </summary>
        protected override bool WritePDF()
        {
            if( SubEMFProcessing )
                return WritePDF1New();
            else
                return WritePDF1();
        }
    }
}
