/*
 * Reads a length-prefixed fill path and exposes the nested path through Path.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 195
    /// </summary>
    class EmfPlusFillPath : EmBaseObject
    {
        public EmfPlusPath Path
        {
            get { return this["FillPath"] as EmfPlusPath; }            
        }
        
        public EmfPlusFillPath(EMFXmlWriter parent, string name)
            : base(parent, name)
        {            
            int fillLength = GetInt32();
            this["FillLength"] = fillLength;
            // After the nested path is parsed, the position is set to fillLength bytes past the
            // length field, so the next field starts at the declared end.
            int saveStack = this.Position + fillLength;
            this["FillPath"] = new EmfPlusPath(this, "FillPath");
            this.Position = saveStack;
        }
    }
}
