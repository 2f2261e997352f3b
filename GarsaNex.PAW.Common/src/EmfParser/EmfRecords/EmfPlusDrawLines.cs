/*
 * Reads an EMF+ DrawLines record and strokes its points as one PDF path, using the object selected
 * by ObjectID. The constructor stores Count points named PointData0 onward, read as relative,
 * integer or float points according to the P and C flags. WritePDF replays them as a move, then
 * lines, then a close when L is set, then a stroke, all inside a tag.
 */
using System;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EmfPlusDrawLines : EmRecord
    {
        public EmfPlusDrawLines( EMFXmlWriter parent )
            : base( parent )
        {
            bool C = EMFXmlWriter.GetBits3( Flags, 14, 1 ) == 1;
            this["C"] = C;
            bool L = EMFXmlWriter.GetBits3( Flags, 13, 1 ) == 1;
            this["L"] = L;
            bool P = EMFXmlWriter.GetBits3( Flags, 11, 1 ) == 1;
            this["P"] = P;
            this["ObjectID"] = EMFXmlWriter.GetBits3( Flags, 0, 8 );
            uint count = GetUINT32();
            this["Count"] = count;
            for( uint i = 0; i < count; i++ )
            {
                string str = "PointData" + i.ToString();

                if( P )
                    this[str] = new EmfPlusPointR( this, str );
                else if( C )
                    this[str] = new EmfPlusPoint( this, str );
                else
                    this[str] = new EmfPlusPointF( this, str );
            }
        }


        protected override bool WritePDF()
        {
            GSObject.SelectMetaObject( (uint)GetUINT32Attribute( "ObjectID" ), true );

            uint Count = GetUINT32Attribute( "Count" );

            for( uint i = 0; i < Count; i++ )
            {
                string str = "PointData" + i.ToString();
                PointBase point = this[str] as PointBase;

                // Only the first point opens the tag and starts the path; with Count = 0 neither
                // happens, yet Strock and EndTag still run.
                if( i == 0 )
                {
                    TagAt( point.X, point.Y );
                    GSObject.MoveTo( point.X, point.Y );
                }
                else
                    GSObject.LineTo( point.X, point.Y );
            }

            if( GetBoolAttribute( "L" ) )
                GSObject.ClosePath();

            GSObject.Strock();
            EndTag();
            return true;
        }
    }
}
